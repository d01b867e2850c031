/*
 * Small generic helpers: finding an item's position in a sequence, chunking a sequence into
 * arrays, copying cloned items into a list, and testing whether a type can hold null.
 */
using System;
using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	public static class ExtensionMethods
	{
		private static Type nullableType = typeof(Nullable<>);

		public static int IndexOf<T>(this IEnumerable<T> collection, T value)
		{
			int index = 0;
			foreach (T item in collection)
			{
				// Uses the type's default equality and returns the zero-based position of the
				// first match, or -1 when nothing matches.
				if (EqualityComparer<T>.Default.Equals(value, item))
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		/// <summary>
		/// Runs lazily. For example, five items with maxCount 2 yield [a,b], then [c,d], then a
		/// last short chunk [e].
		/// </summary>
		public static IEnumerable<T[]> Split<T>(this IEnumerable<T> collection, int maxCount)
		{
			List<T> group = new List<T>(maxCount);
			foreach (T item in collection)
			{
				group.Add(item);
				if (group.Count == maxCount)
				{
					yield return group.ToArray();
					// ToArray copies the buffer, so clearing and reusing the list does not change
					// chunks already yielded.
					group.Clear();
				}
			}
			if (group.Count > 0)
			{
				yield return group.ToArray();
			}
		}

		public static void CopyFrom<T>(this IList<T> target, IEnumerable<T> source) where T : ICloneable
		{
			foreach (T item in source)
			{
				target.Add((T)item.Clone());
			}
		}

		public static bool IsNullable(this Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			// Every reference type counts as nullable, and so does Nullable<T>; all other value
			// types do not.
			return (!type.IsValueType || (type.IsGenericType && type.GetGenericTypeDefinition() == nullableType));
		}
	}
}
