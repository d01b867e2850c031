
using System.Web.Script.Serialization;

namespace dalraRa.BAOClient
{
	/// <summary>JSON of the online services, through the framework's JavaScriptSerializer (names match without regard to case).</summary>
	public static class Json
	{
		private static readonly JavaScriptSerializer s_serializer = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

		public static T Deserialize<T>(string json)
		{
			return s_serializer.Deserialize<T>(json);
		}

		public static string Serialize(object value)
		{
			return s_serializer.Serialize(value);
		}
	}
}
