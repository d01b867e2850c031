// Stand-in for the host GIS framework's feature class container interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IFeatureClassContainer
	{
		IFeatureClass get_Class(int Index);
		IFeatureClass get_ClassByName(string Name);
	}
}
