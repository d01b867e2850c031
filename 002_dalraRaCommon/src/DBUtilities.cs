using System;
using System.IO;
using BDSLib;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// Access to the data files of the product
	/// </summary>
	public static class DBUtilities
	{
		/// <summary>
		/// The kinds of workspace that report tables are kept in: a folder of dBase files, a
		/// personal geodatabase (.mdb) or a file geodatabase (.gdb). The folders spell them two ways.
		/// </summary>
		public enum WorkspaceType
		{
			FileSystem,
			PersonalGeodatabase,
			FileGeodatabase,
			esriFileSystemWorkspace = FileSystem,
			esriLocalDatabaseWorkspace = PersonalGeodatabase,
			esriFileGDBWorkspace = FileGeodatabase
		}

		/// <summary>
		/// Opens a .bds data file as a feature class, or as a table when openTable is set. Its folder is
		/// opened as a workspace of the BDS engine, which may open windows of its own under hWnd.
		/// </summary>
		public static IDataset OpenBDSDataset(string path, bool openTable, int hWnd)
		{
			IPropertySet properties = new PropertySetClass();
			properties.SetProperty("DATABASE", Path.GetDirectoryName(path));
			IFeatureWorkspace workspace = (IFeatureWorkspace)new BDSWorkspaceFactoryClass().Open(properties, hWnd);
			if (openTable)
			{
				return workspace.OpenTable(Path.GetFileName(path)) as IDataset;
			}
			return workspace.OpenFeatureClass(Path.GetFileName(path)) as IDataset;
		}

		/// <summary>
		/// Creates the workspace (the folder; a geodatabase of the path with its extension added) and
		/// opens it.
		/// </summary>
		public static IWorkspace CreateWorkspace(string path, WorkspaceType type)
		{
			if (type == WorkspaceType.FileSystem)
			{
				Directory.CreateDirectory(path);
			}
			return OpenWorkspace(type == WorkspaceType.FileSystem ? path : path + Extension(type), type);
		}

		/// <summary>Opens the workspace, creating a missing folder first.</summary>
		public static IWorkspace CreateWorkspaceBase(string path, WorkspaceType type)
		{
			if (type == WorkspaceType.FileSystem)
			{
				Directory.CreateDirectory(path);
			}
			return OpenWorkspace(path, type);
		}

		public static IWorkspace OpenWorkspace(string path, WorkspaceType type)
		{
			return GetFactory(type).OpenFromFile(path, 0);
		}

		/// <summary>Opens the table of the path: the table of its name in the workspace of its folder.</summary>
		public static IDataset OpenDataset(string path)
		{
			string folder = Path.GetDirectoryName(path);
			WorkspaceType type = folder.EndsWith(".mdb", StringComparison.OrdinalIgnoreCase) ? WorkspaceType.PersonalGeodatabase
				: folder.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase) ? WorkspaceType.FileGeodatabase : WorkspaceType.FileSystem;
			return (IDataset)((IFeatureWorkspace)OpenWorkspace(folder, type)).OpenTable(Path.GetFileNameWithoutExtension(path));
		}

		/// <summary>The path of the dataset's data: its name in the folder of its workspace.</summary>
		public static string GetDatasetFilePath(IDataset dataset)
		{
			return Path.Combine(dataset.Workspace.PathName, dataset.Name);
		}

		/// <summary>
		/// The .NET type of the values of a field: string, int, short, float, double, byte[] for a
		/// blob; null for a type that has no value of its own (OID, geometry).
		/// </summary>
		public static Type EsriFieldTypeToSystemType(esriFieldType fieldType, int length)
		{
			switch (fieldType)
			{
				case esriFieldType.esriFieldTypeString:
					return typeof(string);
				case esriFieldType.esriFieldTypeInteger:
					return typeof(int);
				case esriFieldType.esriFieldTypeSmallInteger:
					return typeof(short);
				case esriFieldType.esriFieldTypeSingle:
					return typeof(float);
				case esriFieldType.esriFieldTypeDouble:
					return typeof(double);
				case esriFieldType.esriFieldTypeBlob:
					return typeof(byte[]);
				default:
					return null;
			}
		}

		private static string Extension(WorkspaceType type)
		{
			return type == WorkspaceType.PersonalGeodatabase ? ".mdb" : ".gdb";
		}

		private static IWorkspaceFactory GetFactory(WorkspaceType type)
		{
			switch (type)
			{
				case WorkspaceType.PersonalGeodatabase:
					return new AccessWorkspaceFactoryClass();
				case WorkspaceType.FileGeodatabase:
					return new FileGDBWorkspaceFactoryClass();
				default:
					return new ShapefileWorkspaceFactoryClass();
			}
		}
	}
}
