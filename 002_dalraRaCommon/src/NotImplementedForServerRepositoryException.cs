
using System;

namespace dalraRa.Common
{
	/// <summary>
	/// Thrown for an operation that a server repository does not support.
	/// </summary>
	[Serializable]
	public class NotImplementedForServerRepositoryException : NotImplementedException
	{
		public NotImplementedForServerRepositoryException()
			: base("The operation is not implemented for a server repository.")
		{
		}
	}
}
