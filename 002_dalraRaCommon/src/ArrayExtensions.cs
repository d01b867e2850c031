
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
	/// <summary>
	/// Enumeration of the host framework's arrays.
	/// </summary>
	public static class ArrayExtensions
	{
		/// <summary>The elements of the array, cast to T.</summary>
		public static IEnumerable<T> ToEnumerable<T>(this IArray array)
		{
			for (int i = 0; i < array.Count; i++)
			{
				yield return (T)array.get_Element(i);
			}
		}
	}
}
