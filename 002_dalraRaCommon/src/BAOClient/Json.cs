
using System;

namespace dalraRa.BAOClient
{
	/// <summary>JSON of the online services.</summary>
	public static class Json
	{
		public static T Deserialize<T>(string json) { throw new NotImplementedException("Online reports come with their issue."); }
	}
}
