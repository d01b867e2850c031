// Stand-in for the host GIS framework's data layer interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
	public interface IDataLayer
	{
		IName DataSourceName { get; set; }
		bool get_DataSourceSupported(IName Name);
		bool Connect(IName pOptRepairName);
		string RelativeBase { get; set; }
	}
}
