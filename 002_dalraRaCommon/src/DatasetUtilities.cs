using System;
using System.Collections.Generic;
using System.IO;
using BACommonInterfacesLib;
using BADatasetsManagerLib;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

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

		/// <summary>
		/// ID of the dataset the application works with, or null when none is chosen
		/// </summary>
		public static string CurrentDatasetID
		{
			get { return BAPropertiesUtilities.GetCurrDatasetID() as string; }
		}

		/// <summary>
		/// The dataset the application works with; null when none is chosen or the catalogue does
		/// not hold it
		/// </summary>
		public static IDSDataset CurrentDataset
		{
			get
			{
				string id = CurrentDatasetID;
				return string.IsNullOrEmpty(id) ? null : GetDSManager().Datasets.FindDatasetByID(id);
			}
		}

		/// <summary>
		/// True when the application works with a dataset that the catalogue holds
		/// </summary>
		public static bool IsDatasetAvailable
		{
			get { return CurrentDataset != null; }
		}

		/// <summary>
		/// The data folders of the current dataset
		/// </summary>
		public static IEnumerable<string> DemographyDataDirs
		{
			get { return GetDemographyDataDirs(CurrentDatasetID); }
		}

		/// <summary>
		/// The standard-geography task of the current dataset, or null
		/// </summary>
		public static IDSTask GetStandardGeographyTask()
		{
			IDSDataset dataset = CurrentDataset;
			return dataset == null ? null : dataset.Tasks.FindTaskByID("StandardGeography");
		}

		/// <summary>
		/// True when the layer or feature class has features (the selected ones only, when asked)
		/// inside the extent; a null extent holds every feature. featureCount is their number.
		/// </summary>
		public static bool CheckBoundariesInExtent(IDataset dataset, bool useSelectedFeatures, IGeometry extent, out int featureCount)
		{
			IQueryFilter filter = new QueryFilterClass();
			if (extent != null && !extent.IsEmpty)
			{
				IFeatureClass featureClass = dataset is IFeatureLayer ? ((IFeatureLayer)dataset).FeatureClass : (IFeatureClass)dataset;
				filter = new SpatialFilterClass { Geometry = extent, GeometryField = featureClass.ShapeFieldName, SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects };
			}
			featureCount = 0;
			IFeatureCursor cursor = Utilities.GetFeatureCursor(dataset, useSelectedFeatures, filter);
			while (cursor.NextFeature() != null)
			{
				featureCount++;
			}
			return featureCount > 0;
		}

		/// <summary>
		/// True when the layer or feature class has features inside the environment's extent (when
		/// useAnalysisExtent is set) or at all.
		/// </summary>
		public static bool CheckBoundariesInExtent(IDataset dataset, bool useSelectedFeatures, IGPEnvironmentManager envMgr, bool useAnalysisExtent, out int featureCount)
		{
			IGeometry extent = useAnalysisExtent && envMgr != null ? envMgr.Extent : null;
			return CheckBoundariesInExtent(dataset, useSelectedFeatures, extent, out featureCount);
		}

		public static bool CheckBoundariesInExtent(IDataset dataset, bool useSelectedFeatures, IGPEnvironmentManager envMgr, bool useAnalysisExtent)
		{
			int featureCount;
			return CheckBoundariesInExtent(dataset, useSelectedFeatures, envMgr, useAnalysisExtent, out featureCount);
		}
	}
}
