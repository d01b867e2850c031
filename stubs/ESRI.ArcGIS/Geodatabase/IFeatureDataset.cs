// Stand-in for the host GIS framework's feature dataset interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>A group of feature classes; its classes are reached through IFeatureClassContainer.</summary>
	public interface IFeatureDataset
	{
	}
}
