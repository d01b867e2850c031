
using dalraRa.BACommon;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.Common
{
	/// <summary>
	/// The message table of the geoprocessing tools (res/messages.resx): the text of a numeric
	/// message code is the resource MSG_&lt;code&gt;, that of an error of esriBACommonExceptions the
	/// resource of its name, with {0}, {1}, ... for the arguments.
	/// </summary>
	public static class MessageManager
	{
		/// <summary>The text of the code with the arguments put in.</summary>
		public static string GetMessage(int code, params string[] args)
		{
			return GetMessage("MSG_" + code, args);
		}

		/// <summary>The text of the error with the argument put in.</summary>
		public static string GetMessage(esriBACommonExceptions error, string arg)
		{
			return GetMessage(error.ToString(), arg);
		}

		/// <summary>The text of the message table's key with the arguments put in.</summary>
		public static string GetMessage(string key, params string[] args)
		{
			string text = RMW.GetStr(key, typeof(MessageManager));
			return args == null || args.Length == 0 ? text : string.Format(text, args);
		}

		/// <summary>Puts the message of the code into the slot of the parameter.</summary>
		public static void SetMessage(esriGPMessageType type, int code, int paramIndex, IGPMessages messages)
		{
			messages.Replace(paramIndex, new GPMessageClass { Type = type, ErrorCode = code, Description = GetMessage(code) });
		}
	}
}
