
using System;
using dalraRa.BACommon;

namespace dalraRa.Common
{
	/// <summary>
	/// An error of a geoprocessing tool, by its message code; the message is the code's text in
	/// the message table (MessageManager) with the arguments put in.
	/// </summary>
	[Serializable]
	public class BAGPException : BAException
	{
		public BAGPException(int code)
			: this(code, null)
		{
		}

		public BAGPException(int code, Exception innerException)
			: this(code, innerException, new string[0])
		{
		}

		public BAGPException(int code, Exception innerException, params string[] args)
			: base(MessageManager.GetMessage(code, args), innerException)
		{
			ErrorCode = code;
		}

		public BAGPException(esriBACommonExceptions error)
			: this(error, null, null)
		{
		}

		public BAGPException(esriBACommonExceptions error, Exception innerException, string arg)
			: base(MessageManager.GetMessage(error, arg), innerException)
		{
			ErrorCode = (int)error;
		}

		/// <summary>The message code.</summary>
		public int ErrorCode { get; private set; }
	}
}
