// Stand-in for the host GIS framework's shapefile workspace (stubs/ESRI.ArcGIS, see README): a
// folder whose shapefiles are feature classes and whose dBase files are tables.
using System;
using System.IO;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
	internal class ShapefileWorkspace : IWorkspace, IFeatureWorkspace
	{
		private readonly string m_path;

		internal ShapefileWorkspace(string path)
		{
			m_path = path;
		}

		public string PathName { get { return m_path; } }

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

		public IEnumDataset get_Datasets(esriDatasetType DatasetType)
		{
			throw new NotImplementedException("Listing datasets comes with the survey data.");
		}

		public ITable CreateTable(string Name, IFields Fields, object CLSID, object EXTCLSID, string ConfigKeyword)
		{
			throw new NotImplementedException("Writing file tables comes with the report builders.");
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
	}
}
