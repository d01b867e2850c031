// Stand-in for the host GIS framework's map interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
	/// <summary>A map: its layers and its coordinate system.</summary>
	public interface IMap
	{
		string Name { get; set; }
		int LayerCount { get; }
		ILayer get_Layer(int Index);
		void AddLayer(ILayer Layer);
		void DeleteLayer(ILayer Layer);
		ISpatialReference SpatialReference { get; set; }
		esriUnits DistanceUnits { get; set; }
	}
}
