// Stand-in for the product's native business-objects library (stubs/BALibraries, see README).
namespace BABusinessObjectsLib
{
	public enum esriBAWorkspaceFactoryTypes
	{
		esriBAShapefileWorkspaceFactory,
		esriBASDCWorkspaceFactory,
		esriBAAccessWorkspaceFactory,
		esriBAFileGDBWorkspaceFactory,
		esriBAWorkspaceFactoryTypesAccessWorkspace = esriBAAccessWorkspaceFactory,
		esriBAWorkspaceFactoryTypesFileGDBWorkspace = esriBAFileGDBWorkspaceFactory
	}
}
