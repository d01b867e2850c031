// Stand-in for the portal and the online report service (stubs/PortalServer, see README): an error
// that the server answers with {"error":{"code":...,"message":...}}, as the portal does.
using System;

namespace PortalServer
{
	internal class PortalException : Exception
	{
		public PortalException(int code, string message)
			: base(message)
		{
			Code = code;
		}

		public int Code { get; private set; }
	}
}
