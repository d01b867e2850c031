// Stand-in for the product's native business-objects library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
	public interface IBAWorkspaceFactoryProvider
	{
		IWorkspaceFactory GetWorkspaceFactory(esriBAWorkspaceFactoryTypes type);
	}
}
