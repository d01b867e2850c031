// Stand-in for the host GIS framework's dataset type enumeration (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public enum esriDatasetType
	{
		esriDTAny = 1,
		esriDTFeatureDataset = 4,
		esriDTFeatureClass = 5,
		esriDTTable = 10
	}
}
