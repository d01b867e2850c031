using System.Diagnostics;

namespace dalraRa.Common
{
	/// <summary>
	/// Helpers for the host application
	/// </summary>
	public static class Utilities
	{
		/// <summary>
		/// Handle of the host application's main window, the parent of any window that a COM call
		/// opens; 0 when the process has no main window
		/// </summary>
		public static int GetApplicationHWHD()
		{
			return Process.GetCurrentProcess().MainWindowHandle.ToInt32();
		}
	}
}
