// Stand-in for the host GIS framework's layer masking interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
	public interface ILayerMasking
	{
		bool UseMasking { get; set; }
		void set_MaskingLayers(ILayer Layer, ISet MaskingLayers);
		ISet get_MaskingLayers(ILayer Layer);
		void ClearMasking(ILayer Layer);
		ISet MaskedLayers { get; }
	}
}
