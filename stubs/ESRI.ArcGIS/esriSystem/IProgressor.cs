// Stand-in for the host GIS framework's progressor interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	/// <summary>Shows the progress of an operation.</summary>
	public interface IProgressor
	{
		string Message { get; set; }
	}
}
