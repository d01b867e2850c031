// Stand-in for the host GIS framework's feature workspace interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>Opens the tables, feature classes and feature datasets of a workspace by name.</summary>
	public interface IFeatureWorkspace
	{
		IFeatureClass OpenFeatureClass(string Name);
		ITable OpenTable(string Name);
		IFeatureDataset OpenFeatureDataset(string Name);
	}
}
