// Stand-in for the host GIS framework's layer extensions interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface ILayerExtensions
	{
		int ExtensionCount { get; }
		object get_Extension(int Index);
		void AddExtension(object ext);
		void RemoveExtension(int Index);
	}
}
