// Stand-in for the host GIS framework's level masking interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface ILevelMasking
	{
		void set_LevelMasking(ILayer maskedLayer, ILayer maskingLayer, string pLevels);
		string get_LevelMasking(ILayer maskedLayer, ILayer maskingLayer);
	}
}
