// Stand-in for the host GIS framework's feature of a shapefile (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.DataSourcesFile
{
	internal class FileFeature : FileRow, IFeature
	{
		internal FileFeature(DbfTable table, object[] values)
			: base(table, values)
		{
		}

		/// <summary>The shape, the value of the Shape field.</summary>
		public IGeometry Shape
		{
			get { return Values[1] as IGeometry; }
			set { Values[1] = value; }
		}

		public IGeometry ShapeCopy { get { return Shape == null ? null : (IGeometry)((IClone)Shape).Clone(); } }

		public IObjectClass Class { get { return (IObjectClass)Table; } }
	}
}
