
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace dalraRa.Common
{
	/// <summary>
	/// Messages to the user. The product runs here without a window, so each message goes to the
	/// trace log (category Messages) at the level of its icon, and nothing waits for an answer.
	/// </summary>
	public static class MsgUtilities
	{
		public static void ShowErrorDlg(Exception exception)
		{
			Logger.Trace(exception.ToString(), "Messages", TraceLevel.Error);
		}

		public static void ShowErrorMessage(object application, string message)
		{
			Logger.Trace(message, "Messages", TraceLevel.Error);
		}

		public static void ShowMessage(string message, MessageBoxIcon icon)
		{
			TraceLevel level = icon == MessageBoxIcon.Error ? TraceLevel.Error
				: icon == MessageBoxIcon.Warning ? TraceLevel.Warning : TraceLevel.Info;
			Logger.Trace(message, "Messages", level);
		}
	}
}
