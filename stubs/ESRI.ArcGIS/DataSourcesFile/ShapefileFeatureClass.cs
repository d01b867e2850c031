// Stand-in for the host GIS framework's shapefile feature class (stubs/ESRI.ArcGIS, see README): the
// fields are FID, Shape and the dBase columns; the shapes are the stand-in's geometries (points,
// polygons), the coordinate system that of the .prj file; reads and writes go to the .shp and .dbf
// files through NetTopologySuite.IO.Esri.Shapefile.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;

namespace ESRI.ArcGIS.DataSourcesFile
{
	internal class ShapefileFeatureClass : DbfTable, IFeatureClass, IGeoDataset
	{
		private ISpatialReference m_spatialReference;

		internal ShapefileFeatureClass(ShapefileWorkspace workspace, string path)
			: base(workspace, path)
		{
		}

		/// <summary>The extensions of the shapefile's own files.</summary>
		protected override string[] FileExtensions
		{
			get { return new[] { ".shp", ".shx", ".dbf", ".prj", ".cpg", ".sbn", ".sbx", ".shp.xml" }; }
		}

		/// <summary>
		/// Recycling is ignored in this stub: each row read is a new FileFeature, whereas the
		/// framework's recycling cursor reuses one row object for every fetch.
		/// </summary>
		public IFeatureCursor Search(IQueryFilter filter, bool Recycling)
		{
			return (IFeatureCursor)((ITable)this).Search(filter, Recycling);
		}

		public string ShapeFieldName { get { return Fields.get_Field(1).Name; } }

		public esriGeometryType ShapeType { get { return ToGeometryType(Shapefile.GetShapeType(m_path)); } }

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
			return (IFeature)NewRow();
		}

		public IFeatureBuffer CreateFeatureBuffer()
		{
			return (IFeatureBuffer)NewRow();
		}

		IFeatureCursor IFeatureClass.Insert(bool useBuffering)
		{
			return (IFeatureCursor)Insert(useBuffering);
		}

		/// <summary>The coordinate system of the .prj file; null without one.</summary>
		public ISpatialReference SpatialReference
		{
			// Without a .prj file this stub gives null, whereas the framework gives an unknown
			// coordinate system for a shapefile that has none.
			get
			{
				string prj = Path.ChangeExtension(m_path, ".prj");
				if (m_spatialReference == null && File.Exists(prj))
					m_spatialReference = ToSpatialReference(File.ReadAllText(prj));
				return m_spatialReference;
			}
		}

		/// <summary>The bounds of the shapes, from the file's header.</summary>
		public IEnvelope Extent
		{
			get
			{
				using (var reader = Shapefile.OpenRead(m_path))
					return NtsGeometry.ToEnvelope(reader.BoundingBox, SpatialReference);
			}
		}

		internal override FileRow NewRow()
		{
			return new FileFeature(this, base.NewRow().Values);
		}

		protected override IEnumerable<IField> LeadingFields()
		{
			yield return new FieldClass { Name = "FID", Type = esriFieldType.esriFieldTypeOID };
			yield return new FieldClass
			{
				Name = "Shape",
				Type = esriFieldType.esriFieldTypeGeometry,
				GeometryDef = new GeometryDefClass { GeometryType = ShapeType, SpatialReference = SpatialReference }
			};
		}

		protected override IEnumerable<IRow> ReadRows()
		{
			using (var reader = Shapefile.OpenRead(m_path))
			{
				int oid = 0;
				bool deleted;
				while (reader.Read(out deleted))
				{
					var values = new List<object> { oid++, reader.Geometry == null || reader.Geometry.IsEmpty ? null : NtsGeometry.FromNts(reader.Geometry, SpatialReference) };
					values.AddRange(reader.Fields.Select(ReadValue));
					if (!deleted)
						yield return new FileFeature(this, values.ToArray());
				}
			}
		}

		protected override void Write(IList<object[]> records)
		{
			Write(m_path, Shapefile.GetShapeType(m_path), ToDbfFields(Fields), SpatialReference, records);
		}

		/// <summary>Writes the shapefile: its shapes (value 1) and dBase columns (from value 2), and the .prj.</summary>
		internal static void Write(string path, ShapeType shapeType, NetTopologySuite.IO.Esri.Dbf.Fields.DbfField[] fields, ISpatialReference spatialReference, IList<object[]> records)
		{
			var wellKnownText = spatialReference as SpatialReferenceClass;
			var options = new ShapefileWriterOptions(shapeType, fields) { Encoding = Encoding.UTF8 };
			if (wellKnownText != null && !string.IsNullOrEmpty(wellKnownText.WellKnownText))
				options.Projection = wellKnownText.WellKnownText;
			using (var writer = Shapefile.OpenWrite(path, options))
				foreach (object[] record in records)
				{
					var shape = record[1] as IGeometry;
					writer.Geometry = shape == null ? null : NtsGeometry.ToNts(shape);
					SetValues(writer.Fields, record, 2);
					writer.Write();
				}
		}

		internal static ShapeType ToShapeType(esriGeometryType type)
		{
			switch (type)
			{
				case esriGeometryType.esriGeometryPoint:
					return NetTopologySuite.IO.Esri.ShapeType.Point;
				case esriGeometryType.esriGeometryMultipoint:
					return NetTopologySuite.IO.Esri.ShapeType.MultiPoint;
				case esriGeometryType.esriGeometryPolyline:
					return NetTopologySuite.IO.Esri.ShapeType.PolyLine;
				default:
					return NetTopologySuite.IO.Esri.ShapeType.Polygon;
			}
		}

		private static esriGeometryType ToGeometryType(ShapeType type)
		{
			string name = type.ToString();
			if (name.StartsWith("MultiPoint"))
				return esriGeometryType.esriGeometryMultipoint;
			if (name.StartsWith("Point"))
				return esriGeometryType.esriGeometryPoint;
			if (name.StartsWith("PolyLine"))
				return esriGeometryType.esriGeometryPolyline;
			return name.StartsWith("Polygon") ? esriGeometryType.esriGeometryPolygon : esriGeometryType.esriGeometryNull;
		}

		/// <summary>The coordinate system of a well-known text: its name, and its code when the text has an authority.</summary>
		private static ISpatialReference ToSpatialReference(string wkt)
		{
			Match name = Regex.Match(wkt, "^\\s*\\w+\\[\"([^\"]*)\"");
			MatchCollection codes = Regex.Matches(wkt, "AUTHORITY\\[\"EPSG\",\\s*\"?(\\d+)");
			return new SpatialReferenceClass
			{
				Name = name.Success ? name.Groups[1].Value : "",
				FactoryCode = codes.Count > 0 ? int.Parse(codes[codes.Count - 1].Groups[1].Value) : 0,
				WellKnownText = wkt
			};
		}
	}
}
