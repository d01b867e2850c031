// Stand-in for the host GIS framework's geoprocessing utilities (stubs/ESRI.ArcGIS, see README).
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
	public class GPUtilitiesClass : IGPUtilities
	{
		public bool IsDerived(IGPParameter parameter)
		{
			return parameter != null && parameter.ParameterType == esriGPParameterType.esriGPParameterTypeDerived;
		}

		/// <summary>The feature class of a feature layer value; no filter, as the layers here have no definition query.</summary>
		public void DecodeFeatureLayer(IGPValue Value, out IFeatureClass featureClass, out IQueryFilter queryFilter)
		{
			var layer = DecodeLayer(Value) as IFeatureLayer;
			featureClass = layer == null ? null : layer.FeatureClass;
			queryFilter = null;
		}

		/// <summary>
		/// The layer of a feature layer value: the map's layer it holds, or the feature class of its
		/// path opened as a layer (kept in the value, so that it is opened once). Null for other values.
		/// </summary>
		public ILayer DecodeLayer(IGPValue Value)
		{
			var layerValue = Value as GPFeatureLayerClass;
			if (layerValue == null || layerValue.IsEmpty())
				return null;
			if (layerValue.Layer == null)
				layerValue.Layer = OpenLayer(layerValue.CatalogPath);
			return layerValue.Layer;
		}

		/// <summary>Opens the shapefile of the path (folder/name[.shp]) as a layer.</summary>
		private static ILayer OpenLayer(string path)
		{
			var workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(Path.GetDirectoryName(Path.GetFullPath(path)), 0);
			return new FeatureLayerClass { FeatureClass = workspace.OpenFeatureClass(Path.GetFileName(path)) };
		}
	}
}
