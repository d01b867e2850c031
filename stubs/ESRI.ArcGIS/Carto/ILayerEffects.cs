// Stand-in for the host GIS framework's layer effects interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface ILayerEffects
	{
		bool SupportsTransparency { get; }
		bool SupportsContrastChange { get; }
		bool SupportsBrightnessChange { get; }
		bool SupportsInteractive { get; set; }
		short Transparency { get; set; }
		short Contrast { get; set; }
		short Brightness { get; set; }
	}
}
