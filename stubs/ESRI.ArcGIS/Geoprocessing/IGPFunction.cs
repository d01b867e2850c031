// Stand-in for the host GIS framework's geoprocessing tool interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
	/// <summary>A tool that the geoprocessing framework loads and runs.</summary>
	public interface IGPFunction
	{
		string Name { get; }
		string DisplayName { get; }
		/// <summary>The tool's parameters, with their default values.</summary>
		IArray ParameterInfo { get; }
		/// <summary>Checks the parameters given; the messages have one slot per parameter.</summary>
		IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr);
		/// <summary>Runs the tool with the parameters given; errors go into the messages.</summary>
		void Execute(IArray paramvalues, ITrackCancel trackcancel, IGPEnvironmentManager envMgr, IGPMessages message);
	}
}
