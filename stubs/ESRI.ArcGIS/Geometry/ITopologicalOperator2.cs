// Stand-in for the host GIS framework's topological operator interface, version 2 (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public interface ITopologicalOperator2 : ITopologicalOperator
	{
		new bool IsKnownSimple { get; set; }
	}
}
