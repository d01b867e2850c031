using System;
using System.IO;
using BADatasetsManagerLib;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// Access to the installed datasets: the dataset manager, the data folders of a dataset and the
	/// files of its layers
	/// </summary>
	public static class DatasetUtilities
	{
		/// <summary>
		/// The manager of the installed datasets. Each call makes a new manager, which reads the
		/// catalogue as it is at that moment.
		/// </summary>
		public static IDSManager GetDSManager()
		{
			return new DSManagerClass();
		}

		/// <summary>
		/// The data folders of the dataset in the order they are searched: its DataDirs setting,
		/// separated by ';'. None for an unknown dataset.
		/// </summary>
		public static string[] GetDemographyDataDirs(string datasetID)
		{
			IDSDataset dataset = GetDSManager().Datasets.FindDatasetByID(datasetID);
			if (dataset == null)
			{
				return new string[0];
			}
			return dataset.SimpleProperties.GetValueByName("DataDirs").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// True when the folder holds the file, or a folder of that name (a file geodatabase). False
		/// when no folder is given.
		/// </summary>
		public static bool CheckFilePath(string filePath, string fileNameExt)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				return false;
			}
			string path = Path.Combine(filePath, fileNameExt);
			return File.Exists(path) || Directory.Exists(path);
		}

		/// <summary>
		/// Full path of the layer's file, as the data query finds it
		/// </summary>
		public static string GetFullPath(string layerID, string datasetID)
		{
			return GetBADataQuery().get_FullPath(layerID, datasetID);
		}

		/// <summary>
		/// A new data query: the COM class dalraRa.DSManager.DataQuery, created by its name because
		/// dalraRa.DSManager is built on this assembly
		/// </summary>
		public static IDataQuery GetBADataQuery()
		{
			return (IDataQuery)Activator.CreateInstance(Type.GetType("dalraRa.DSManager.DataQuery, dalraRa.DSManager", true));
		}

		/// <summary>
		/// Folder of the workspace that holds a feature layer's data; null for other layers
		/// </summary>
		public static string GetParentFolder(ILayer layer)
		{
			IFeatureLayer featureLayer = layer as IFeatureLayer;
			IDataset dataset = featureLayer == null ? null : featureLayer.FeatureClass as IDataset;
			return dataset == null ? null : dataset.Workspace.PathName;
		}
	}
}
