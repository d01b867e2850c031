// Stand-in for the host GIS framework's shapefile workspace (stubs/ESRI.ArcGIS, see README): a
// folder whose shapefiles are feature classes and whose dBase files are tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
	internal class ShapefileWorkspace : IWorkspace, IFeatureWorkspace, IDataset
	{
		private readonly string m_path;

		internal ShapefileWorkspace(string path)
		{
			m_path = path;
		}

		public string PathName { get { return m_path; } }

		public string Name { get { return Path.GetFileName(m_path); } }

		public IWorkspace Workspace { get { return this; } }

		/// <summary>The workspace's name: its folder.</summary>
		public IName FullName { get { return new WorkspaceNameClass { PathName = m_path }; } }

		public IDataset Copy(string copyName, IWorkspace copyWorkspace)
		{
			throw new NotSupportedException("A folder workspace is not copied.");
		}

		public void Delete()
		{
			throw new NotSupportedException("A folder workspace is not deleted.");
		}

		/// <summary>Opens "name" or "name.shp".</summary>
		public IFeatureClass OpenFeatureClass(string Name)
		{
			return new ShapefileFeatureClass(this, FindFile(Name, ".shp"));
		}

		/// <summary>A shapefile opens as its feature class, which is a table too; else the dBase file of the name.</summary>
		public ITable OpenTable(string Name)
		{
			if (File.Exists(FilePath(Name, ".shp")))
				return new ShapefileFeatureClass(this, FilePath(Name, ".shp"));
			return new DbfTable(this, FindFile(Name, ".dbf"));
		}

		public IFeatureDataset OpenFeatureDataset(string Name)
		{
			throw new NotSupportedException("A shapefile workspace holds no feature datasets (asked for " + Name + ").");
		}

		/// <summary>The feature classes (shapefiles) and tables (dBase files without a shapefile) of the folder, by name.</summary>
		public IEnumDataset get_Datasets(esriDatasetType DatasetType)
		{
			var datasets = new List<IDataset>();
			bool any = DatasetType == esriDatasetType.esriDTAny;
			foreach (string file in Directory.GetFiles(m_path).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
			{
				string extension = Path.GetExtension(file).ToLowerInvariant();
				if (extension == ".shp" && (any || DatasetType == esriDatasetType.esriDTFeatureClass))
					datasets.Add(new ShapefileFeatureClass(this, file));
				else if (extension == ".dbf" && !File.Exists(Path.ChangeExtension(file, ".shp")) && (any || DatasetType == esriDatasetType.esriDTTable))
					datasets.Add(new DbfTable(this, file));
			}
			return new EnumDataset(datasets);
		}

		/// <summary>A new dBase file with the fields given (the object ID is implied).</summary>
		public ITable CreateTable(string Name, IFields Fields, object CLSID, object EXTCLSID, string ConfigKeyword)
		{
			string path = FilePath(Name, ".dbf");
			DbfTable.Create(path, Fields);
			return new DbfTable(this, path);
		}

		/// <summary>A new shapefile with the fields given; the shape field's GeometryDef gives its shape type and .prj.</summary>
		public IFeatureClass CreateFeatureClass(string Name, IFields Fields, object CLSID, object EXTCLSID, esriFeatureType FeatureType, string ShapeFieldName, string ConfigKeyword)
		{
			string path = FilePath(Name, ".shp");
			int shape = Fields.FindField(ShapeFieldName);
			IGeometryDef geometryDef = shape < 0 ? null : Fields.get_Field(shape).GeometryDef;
			if (geometryDef == null)
				throw new ArgumentException("The shape field " + ShapeFieldName + " has no geometry definition.");
			ShapefileFeatureClass.Write(path, ShapefileFeatureClass.ToShapeType(geometryDef.GeometryType),
				DbfTable.ToDbfFields(Fields), geometryDef.SpatialReference, new object[0][]);
			return new ShapefileFeatureClass(this, path);
		}

		private string FilePath(string name, string extension)
		{
			return Path.ChangeExtension(Path.Combine(m_path, name), extension);
		}

		private string FindFile(string name, string extension)
		{
			string path = FilePath(name, extension);
			if (!File.Exists(path))
				throw new FileNotFoundException("The workspace " + m_path + " has no " + Path.GetFileName(path) + ".", path);
			return path;
		}

		private class EnumDataset : IEnumDataset
		{
			private readonly List<IDataset> m_datasets;
			private int m_next;

			internal EnumDataset(List<IDataset> datasets)
			{
				m_datasets = datasets;
			}

			public IDataset Next()
			{
				return m_next < m_datasets.Count ? m_datasets[m_next++] : null;
			}

			public void Reset()
			{
				m_next = 0;
			}
		}
	}
}
