// Stand-in for the host GIS framework's cancel tracker interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	/// <summary>Lets a long operation show its progress and learn that the user cancelled it.</summary>
	public interface ITrackCancel
	{
		/// <summary>False once the operation is cancelled.</summary>
		bool Continue();
		void Cancel();
		IProgressor Progressor { get; set; }
	}
}
