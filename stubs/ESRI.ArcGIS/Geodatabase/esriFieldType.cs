// Stand-in for the host GIS framework's field type enumeration (stubs/ESRI.ArcGIS, see README),
// with the framework's values.
namespace ESRI.ArcGIS.Geodatabase
{
	public enum esriFieldType
	{
		esriFieldTypeSmallInteger = 0,
		esriFieldTypeInteger = 1,
		esriFieldTypeSingle = 2,
		esriFieldTypeDouble = 3,
		esriFieldTypeString = 4,
		esriFieldTypeDate = 5,
		esriFieldTypeOID = 6,
		esriFieldTypeGeometry = 7,
		esriFieldTypeBlob = 8
	}
}
