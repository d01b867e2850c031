
using System;
using System.Diagnostics;

namespace dalraRa.Common
{
	/// <summary>
	/// Trace log of the product. Entries go to the System.Diagnostics trace listeners under their
	/// category, when the "dalraRa" trace switch lets their level through; with no switch configured
	/// only errors pass. Indent and Unindent nest the entries that follow.
	/// </summary>
	public static class Logger
	{
		private static readonly TraceSwitch s_switch = new TraceSwitch("dalraRa", "Level of the dalraRa trace log", "Error");

		/// <summary>
		/// Logs a detail (Verbose level, no category)
		/// </summary>
		public static void Trace(string message)
		{
			Trace(message, null, TraceLevel.Verbose);
		}

		/// <summary>
		/// Logs a message with the time of day before it
		/// </summary>
		public static void Trace(string message, string category, TraceLevel level)
		{
			Trace(message, category, true, level);
		}

		/// <summary>
		/// Logs a message, with the time of day before it when withTime is set
		/// </summary>
		public static void Trace(string message, string category, bool withTime, TraceLevel level)
		{
			if (level == TraceLevel.Off || level > s_switch.Level)
			{
				return;
			}
			Write(message, category, withTime);
		}

		/// <summary>
		/// Logs a message whatever the level of the switch
		/// </summary>
		public static void TraceUnconditionally(string message)
		{
			Write(message, null, true);
		}

		public static void Indent()
		{
			System.Diagnostics.Trace.Indent();
		}

		public static void Unindent()
		{
			System.Diagnostics.Trace.Unindent();
		}

		private static void Write(string message, string category, bool withTime)
		{
			if (withTime)
			{
				message = DateTime.Now.ToString("HH:mm:ss.fff") + " " + message;
			}
			System.Diagnostics.Trace.WriteLine(message, category);
		}
	}
}
