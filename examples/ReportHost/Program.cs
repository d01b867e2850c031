// The start: one command per hosted entry point. Each creates the project's real classes as the
// hosting application would, calls them with the files named on the command line and prints where
// it wrote its output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ReportHost
{
	internal static class Program
	{
		private static readonly Dictionary<string, Func<string[], int>> Commands = new Dictionary<string, Func<string[], int>>(StringComparer.OrdinalIgnoreCase)
		{
			{ "query", QueryCommand.Run },
			{ "render", RenderCommand.Run },
			{ "stitch", StitchCommand.Run },
			{ "preview", PreviewCommand.Run },
			{ "build", BuildCommand.Run },
			{ "online", OnlineCommand.Run },
			{ "stitch-build", StitchBuildCommand.Run },
			{ "batch", BatchCommand.Run },
			{ "match-level", MatchLevelCommand.Run },
			{ "fusion", FusionCommand.Run },
			{ "gp-summary", GpSummaryCommand.Run },
		};

		private static int Main(string[] args)
		{
			Func<string[], int> command;
			if (args.Length == 0 || !Commands.TryGetValue(args[0], out command))
			{
				Console.Error.WriteLine("usage: ReportHost <" + string.Join("|", Commands.Keys) + "> [arguments]");
				return 2;
			}
			try
			{
				return command(args.Skip(1).ToArray());
			}
			catch (Exception e)
			{
				// What the host would show its user: the error, not a stack trace.
				Console.Error.WriteLine(args[0] + " failed: " + e.GetType().Name + ": " + e.Message);
				return 1;
			}
		}
	}
}
