
using System;
using dalraRa.BACommon;

namespace dalraRa.Common
{
	/// <summary>
	/// An error of a geoprocessing tool whose message is meant for the user as it is.
	/// </summary>
	[Serializable]
	public class BAGPUserInfoException : BAGPException
	{
		public BAGPUserInfoException(int code)
			: base(code)
		{
		}

		public BAGPUserInfoException(int code, Exception innerException, string arg)
			: base(code, innerException, arg)
		{
		}

		public BAGPUserInfoException(esriBACommonExceptions error)
			: base(error)
		{
		}
	}
}
