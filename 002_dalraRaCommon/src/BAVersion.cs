using System.Diagnostics;
using System.Reflection;

namespace dalraRa.Common
{
	/// <summary>
	/// Provides version information of the software
	/// </summary>
	public static class BAVersion
	{
		/// <summary>
		/// File version of the executing assembly
		/// </summary>
		public static string SoftVersion
		{
			// Reads the Win32 file version resource, which can differ from the assembly version
			// used by ProjectInfo.
			get { return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion; }
		}
	}
}
