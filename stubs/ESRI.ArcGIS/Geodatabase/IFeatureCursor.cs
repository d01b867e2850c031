// Stand-in for the host GIS framework's feature cursor interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IFeatureCursor
	{
		/// <summary>The next feature, or null after the last.</summary>
		IFeature NextFeature();
	}
}
