
using System;
using dalraRa.Shared;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// The host objects that a layer reference names.
	/// </summary>
	public static class LayerReferenceExtensions
	{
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
				throw new NotImplementedException("Layers named by text come with the report calculators.");
			}
			return layer.FeatureClass ?? (layer.FeatureLayer == null ? null : layer.FeatureLayer.FeatureClass);
		}

		/// <summary>The feature layer; null when the reference names a feature class only.</summary>
		public static IFeatureLayer GetFeatureLayer(this ILayerReference reference)
		{
			var layer = reference as LayerReference;
			if (reference != null && layer == null)
			{
				throw new NotImplementedException("Layers named by text come with the report calculators.");
			}
			return layer == null ? null : layer.FeatureLayer;
		}

		/// <summary>The name of the layer.</summary>
		public static string GetName(this ILayerReference reference)
		{
			return reference == null ? null : reference.Text;
		}
	}
}
