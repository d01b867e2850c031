// Stand-in for the host GIS framework's cancel tracker (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public class CancelTrackerClass : ITrackCancel
	{
		private bool m_cancelled;

		public bool Continue()
		{
			return !m_cancelled;
		}

		public void Cancel()
		{
			m_cancelled = true;
		}

		public IProgressor Progressor { get; set; }
	}
}
