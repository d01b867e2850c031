// Stand-in for the host GIS framework's layer images interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface ILayerInfo
	{
		int SmallImage { get; }
		int SmallSelectedImage { get; }
		int LargeImage { get; }
		int LargeSelectedImage { get; }
	}
}
