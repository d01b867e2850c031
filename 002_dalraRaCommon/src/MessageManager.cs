
using dalraRa.BACommon;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.Common
{
	/// <summary>
	/// The message table of the geoprocessing tools: the text of a numeric message code is the
	/// resource MSG_&lt;code&gt; of this assembly, with {0}, {1}, ... for its arguments.
	/// </summary>
	public static class MessageManager
	{
		/// <summary>The text of the code with the arguments put in.</summary>
		public static string GetMessage(int code, params string[] args)
		{
			return Format(RMW.GetStr("MSG_" + code, typeof(MessageManager)), args);
		}

		/// <summary>The text of the error with the argument put in.</summary>
		public static string GetMessage(esriBACommonExceptions error, string arg)
		{
			return Format(RMW.GetStr(error.ToString(), typeof(MessageManager)), arg == null ? new string[0] : new[] { arg });
		}

		/// <summary>Puts the message of the code into the slot of the parameter.</summary>
		public static void SetMessage(esriGPMessageType type, int code, int paramIndex, IGPMessages messages)
		{
			messages.Replace(paramIndex, new GPMessageClass { Type = type, ErrorCode = code, Description = GetMessage(code) });
		}

		private static string Format(string text, string[] args)
		{
			return args == null || args.Length == 0 ? text : string.Format(text, args);
		}
	}
}
