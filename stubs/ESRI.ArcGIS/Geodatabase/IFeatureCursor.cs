// Stand-in for the host GIS framework's feature cursor interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IFeatureCursor
	{
		IFields Fields { get; }
		int FindField(string Name);
		/// <summary>The next feature, or null after the last.</summary>
		IFeature NextFeature();
	}
}
