// Stand-in for the product's native common interfaces library (stubs/BALibraries, see README).
using ESRI.ArcGIS.esriSystem;

namespace BACommonInterfacesLib
{
	/// <summary>An analysis of the product.</summary>
	public interface IBABusinessObject
	{
		/// <summary>Runs the analysis and writes its output feature class.</summary>
		void Start(ITrackCancel trackCancel);
	}
}
