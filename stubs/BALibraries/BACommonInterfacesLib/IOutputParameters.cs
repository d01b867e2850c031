// Stand-in for the product's native common interfaces library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace BACommonInterfacesLib
{
	/// <summary>Where an analysis writes its output.</summary>
	public interface IOutputParameters
	{
		IWorkspace AnalysisWS { get; set; }
		string AnalysisFCName { get; set; }
		/// <summary>The layer of the output feature class, after Start.</summary>
		IFeatureLayer AnalysisFL { get; }
	}
}
