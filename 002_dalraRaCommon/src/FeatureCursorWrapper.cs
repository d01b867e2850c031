
using System.Collections;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// The features of a cursor as an enumerable; it can be walked once.
	/// </summary>
	public class FeatureCursorWrapper : IEnumerable<IFeature>
	{
		private readonly IFeatureCursor m_cursor;

		public FeatureCursorWrapper(IFeatureCursor cursor)
		{
			m_cursor = cursor;
		}

		public IEnumerator<IFeature> GetEnumerator()
		{
			for (IFeature feature = m_cursor.NextFeature(); feature != null; feature = m_cursor.NextFeature())
			{
				yield return feature;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
