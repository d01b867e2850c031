// Stand-in for the host GIS framework's raster output settings interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Display
{
	public interface IOutputRasterSettings
	{
		/// <summary>How many output pixels one raster pixel covers (1: full quality).</summary>
		int ResampleRatio { get; set; }
	}
}
