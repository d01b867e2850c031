// Stand-in for the host GIS framework's composite layer interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface ICompositeLayer
	{
		int Count { get; }
		ILayer get_Layer(int Index);
	}
}
