// Stand-in for the host GIS framework's shapefile feature class (stubs/ESRI.ArcGIS, see README): the
// fields are FID, Shape and the dBase columns; a search reads the .shp and .dbf files with
// NetTopologySuite.IO.Esri.Shapefile.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;

namespace ESRI.ArcGIS.DataSourcesFile
{
	internal class ShapefileFeatureClass : DbfTable, IFeatureClass, IObjectClass
	{
		internal ShapefileFeatureClass(ShapefileWorkspace workspace, string path)
			: base(workspace, path)
		{
		}

		public IFeatureCursor Search(IQueryFilter filter, bool Recycling)
		{
			return new FileCursor(Fields, ReadRows().GetEnumerator());
		}

		public string ShapeFieldName { get { return LeadingFields[1]; } }

		public esriGeometryType ShapeType { get { throw new System.NotImplementedException("Shapes of shapefiles come with the report calculators."); } }

		public string AliasName { get { return Name; } }

		public int FeatureClassID { get { return -1; } }

		public int FeatureCount(IQueryFilter QueryFilter)
		{
			return RowCount(QueryFilter);
		}

		public IFeature GetFeature(int ID)
		{
			return (IFeature)GetRow(ID);
		}

		public IFeature CreateFeature()
		{
			throw new System.NotImplementedException("Writing shapefiles comes with the report calculators.");
		}

		public IFeatureBuffer CreateFeatureBuffer()
		{
			throw new System.NotImplementedException("Writing shapefiles comes with the report calculators.");
		}

		IFeatureCursor IFeatureClass.Insert(bool useBuffering)
		{
			throw new System.NotImplementedException("Writing shapefiles comes with the report calculators.");
		}

		protected override string[] LeadingFields { get { return new[] { "FID", "Shape" }; } }

		protected override IEnumerable<IRow> ReadRows()
		{
			using (var reader = Shapefile.OpenRead(m_path))
			{
				int oid = 0;
				bool deleted;
				while (reader.Read(out deleted))
				{
					var values = new List<object> { oid++, reader.Geometry };
					foreach (DbfField column in reader.Fields)
						values.Add(column.Value);
					if (!deleted)
						yield return new FileFeature(this, values.ToArray());
				}
			}
		}
	}
}
