// Stand-in for the host GIS framework's feature interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>A row of a feature class.</summary>
	public interface IFeature : IRow
	{
	}
}
