// Stand-in for the host GIS framework's feature selection interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
	/// <summary>The features selected in a layer.</summary>
	public interface IFeatureSelection
	{
		ISelectionSet SelectionSet { get; set; }
	}
}
