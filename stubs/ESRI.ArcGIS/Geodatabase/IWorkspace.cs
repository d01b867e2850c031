// Stand-in for the host GIS framework's workspace interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>A store of datasets: a folder, a geodatabase or a connection.</summary>
	public interface IWorkspace
	{
		/// <summary>The folder or file of the workspace.</summary>
		string PathName { get; }
		IEnumDataset get_Datasets(esriDatasetType DatasetType);
	}
}
