using System;
using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Walks the element tree of a template.
	/// </summary>
	public static class TreeHelper
	{
		/// <summary>
		/// The element and all its descendants, parents before their children.
		/// </summary>
		public static IEnumerable<ReportElement> GetTree(ReportElement root)
		{
			var stack = new Stack<ReportElement>();
			stack.Push(root);
			while (stack.Count > 0)
			{
				var element = stack.Pop();
				yield return element;
				var children = new List<ReportElement>(element.GetChildren());
				for (int i = children.Count - 1; i >= 0; i--)
				{
					if (children[i] != null)
					{
						stack.Push(children[i]);
					}
				}
			}
		}

		/// <summary>
		/// The descendants of the root (not the root itself) of the given type.
		/// </summary>
		public static IEnumerable<T> GetChildrenRecursively<T>(ReportElement root) where T : ReportElement
		{
			foreach (var element in GetTree(root))
			{
				if (element != root && element is T)
				{
					yield return (T)element;
				}
			}
		}

		/// <summary>
		/// Replaces every field reference in the tree, of elements and of their triggers, by what
		/// the update function returns for it. Empty references are left as they are.
		/// </summary>
		public static void UpdateFields(ReportElement root, Func<FieldReference, FieldReference> update)
		{
			foreach (var element in GetTree(root))
			{
				UpdateFields(element as IReferenceFields, update);
				UpdateFields(element.Trigger as IReferenceFields, update);
			}
		}

		private static void UpdateFields(IReferenceFields target, Func<FieldReference, FieldReference> update)
		{
			if (target == null)
			{
				return;
			}
			FieldReference[] fields = target.Fields;
			if (fields == null || fields.Length == 0)
			{
				return;
			}
			bool changed = false;
			for (int i = 0; i < fields.Length; i++)
			{
				if (fields[i].IsEmpty)
				{
					continue;
				}
				var field = update(fields[i]);
				if (field != fields[i])
				{
					fields[i] = field;
					changed = true;
				}
			}
			if (changed)
			{
				target.Fields = fields;
			}
		}
	}
}
