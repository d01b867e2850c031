// Stand-in for the portal and the online report service (stubs/PortalServer, see README): runs the
// loopback server until Enter is pressed or the process ends.
using System;
using System.Threading;

namespace PortalServer
{
	internal static class Program
	{
		/// <summary>PortalServer &lt;standard templates folder&gt; [port]</summary>
		private static int Main(string[] args)
		{
			if (args.Length < 1 || args.Length > 2)
			{
				Console.Error.WriteLine("usage: PortalServer <standard templates folder> [port]");
				return 2;
			}
			using (var server = new Server(args[0], args.Length > 1 ? int.Parse(args[1]) : 0))
			{
				Console.WriteLine(server.Url);
				if (Console.ReadLine() == null)
					Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
