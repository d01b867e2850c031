
using System;

namespace dalraRa.Common
{
	/// <summary>
	/// An error whose message is meant for the user as it is.
	/// </summary>
	[Serializable]
	public class BAUserInfoException : BAException
	{
		public BAUserInfoException(string message)
			: base(message)
		{
		}

		public BAUserInfoException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
