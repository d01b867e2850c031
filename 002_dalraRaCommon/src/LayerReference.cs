
using dalraRa.Shared;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// A layer of the desktop: a feature layer, or a feature class when there is no layer.
	/// </summary>
	public class LayerReference : ILayerReference
	{
		private string m_text;

		public IFeatureLayer FeatureLayer { get; set; }

		public IFeatureClass FeatureClass { get; set; }

		/// <summary>The layer's name (the feature class's alias without a layer), unless set.</summary>
		public string Text
		{
			get
			{
				if (m_text != null)
				{
					return m_text;
				}
				if (FeatureLayer != null)
				{
					return FeatureLayer.Name;
				}
				return FeatureClass == null ? null : FeatureClass.AliasName;
			}
			set { m_text = value; }
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
