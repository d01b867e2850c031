
using System;
using System.IO;
using System.Runtime.CompilerServices;
using dalraRa.Shared;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// The host objects that a layer reference names. A reference known only by its text (as a
	/// template names its layers) names a shapefile by its path, else a layer of the current
	/// dataset by its ID; it gets one feature layer over that feature class, kept for as long as
	/// the reference lives.
	/// </summary>
	public static class LayerReferenceExtensions
	{
		private static readonly ConditionalWeakTable<ILayerReference, IFeatureLayer> s_layers = new ConditionalWeakTable<ILayerReference, IFeatureLayer>();

		/// <summary>The feature class of the layer; null for no reference.</summary>
		public static IFeatureClass GetFeatureClass(this ILayerReference reference)
		{
			if (reference == null)
			{
				return null;
			}
			var layer = reference as LayerReference;
			if (layer == null)
			{
				return reference.GetFeatureLayer().FeatureClass;
			}
			return layer.FeatureClass ?? (layer.FeatureLayer == null ? null : layer.FeatureLayer.FeatureClass);
		}

		/// <summary>The feature layer; null when the reference names a feature class only.</summary>
		public static IFeatureLayer GetFeatureLayer(this ILayerReference reference)
		{
			var layer = reference as LayerReference;
			if (reference != null && layer == null)
			{
				return s_layers.GetValue(reference, r => new FeatureLayerClass { FeatureClass = OpenByText(r.Text), Name = r.Text });
			}
			return layer == null ? null : layer.FeatureLayer;
		}

		/// <summary>The name of the layer.</summary>
		public static string GetName(this ILayerReference reference)
		{
			return reference == null ? null : reference.Text;
		}

		/// <summary>The shapefile of the path (with or without .shp), else the current dataset's layer of the ID.</summary>
		private static IFeatureClass OpenByText(string text)
		{
			string shapefile = string.IsNullOrEmpty(text) ? null : Path.ChangeExtension(Path.GetFullPath(text), ".shp");
			if (shapefile != null && File.Exists(shapefile))
			{
				var workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(Path.GetDirectoryName(shapefile), 0);
				return workspace.OpenFeatureClass(Path.GetFileNameWithoutExtension(shapefile));
			}
			IFeatureClass featureClass = string.IsNullOrEmpty(text) || !DatasetUtilities.IsDatasetAvailable ? null
				: DatasetUtilities.GetBADataQuery().get_FeatureClass(text, DatasetUtilities.CurrentDatasetID);
			if (featureClass == null)
			{
				throw new ArgumentException("No layer \"" + text + "\": it is neither a shapefile nor a layer of the current dataset (" + DatasetUtilities.CurrentDatasetID + ").");
			}
			return featureClass;
		}
	}
}
