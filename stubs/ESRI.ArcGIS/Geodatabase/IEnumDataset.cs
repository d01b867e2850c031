// Stand-in for the host GIS framework's dataset enumerator interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IEnumDataset
	{
		/// <summary>The next dataset, or null after the last.</summary>
		IDataset Next();
		void Reset();
	}
}
