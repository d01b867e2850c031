// Stand-in for the host GIS framework's step progressor interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	/// <summary>A progressor that moves from MinRange to MaxRange in steps.</summary>
	public interface IStepProgressor : IProgressor
	{
		int MinRange { get; set; }
		int MaxRange { get; set; }
		int Position { get; set; }
		int StepValue { get; set; }
		void Step();
	}
}
