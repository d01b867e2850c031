
using System;

namespace dalraRa.Common
{
	/// <summary>
	/// Error of the product; the error that caused it is kept as the inner exception
	/// </summary>
	[Serializable]
	public class BAException : Exception
	{
		public BAException(string message)
			: base(message)
		{
		}

		public BAException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
