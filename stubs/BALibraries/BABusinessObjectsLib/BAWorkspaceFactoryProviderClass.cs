// Stand-in for the product's native workspace factory provider (stubs/BALibraries, see README): it
// hands out the host GIS framework's factory of each kind.
using System;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
	public class BAWorkspaceFactoryProviderClass : IBAWorkspaceFactoryProvider
	{
		public IWorkspaceFactory GetWorkspaceFactory(esriBAWorkspaceFactoryTypes type)
		{
			switch (type)
			{
				case esriBAWorkspaceFactoryTypes.esriBAShapefileWorkspaceFactory:
					return new ShapefileWorkspaceFactoryClass();
				case esriBAWorkspaceFactoryTypes.esriBASDCWorkspaceFactory:
					return new SDCWorkspaceFactoryClass();
				case esriBAWorkspaceFactoryTypes.esriBAAccessWorkspaceFactory:
					return new AccessWorkspaceFactoryClass();
				case esriBAWorkspaceFactoryTypes.esriBAFileGDBWorkspaceFactory:
					return new FileGDBWorkspaceFactoryClass();
				default:
					throw new ArgumentOutOfRangeException("type", type, "Unknown workspace factory type.");
			}
		}
	}
}
