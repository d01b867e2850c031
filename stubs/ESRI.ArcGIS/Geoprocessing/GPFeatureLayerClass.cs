// Stand-in for the host GIS framework's geoprocessing feature layer value (stubs/ESRI.ArcGIS, see README):
// a layer of a map, or the path of a feature class that GPUtilitiesClass opens as a layer.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
	public class GPFeatureLayerClass : IGPValue
	{
		private string m_path;

		/// <summary>The layer: one of a map that the host gives, or the one opened from the path.</summary>
		public ILayer Layer { get; set; }

		/// <summary>The path of the feature class (for a shapefile, its folder and file name); null for a layer of a map.</summary>
		public string CatalogPath { get { return m_path; } }

		public string GetAsText()
		{
			return m_path ?? (Layer == null ? "" : Layer.Name);
		}

		/// <summary>Names the feature class by its path; the layer is opened again when decoded.</summary>
		public IGPMessage SetAsText(string text)
		{
			m_path = string.IsNullOrEmpty(text) ? null : text;
			Layer = null;
			return new GPMessageClass();
		}

		public bool IsEmpty()
		{
			return m_path == null && Layer == null;
		}

		public void Empty()
		{
			SetAsText(null);
		}
	}
}
