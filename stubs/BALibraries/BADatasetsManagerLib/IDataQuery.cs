// Stand-in for the product's native dataset-manager library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Geodatabase;

namespace BADatasetsManagerLib
{
	/// <summary>Opens a layer of a dataset by layer ID and dataset ID.</summary>
	public interface IDataQuery
	{
		IFeatureClass get_FeatureClass(string pLayerID, string pDataSetID);
		string get_FullPath(string pLayerID, string pDataSetID);
		ITable get_Table(string pLayerID, string pDataSetID);
	}
}
