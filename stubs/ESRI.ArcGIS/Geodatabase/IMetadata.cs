// Stand-in for the host GIS framework's metadata interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
	public interface IMetadata
	{
		IPropertySet Metadata { get; set; }
		void Synchronize(esriMetadataSyncAction action, int interval);
	}
}
