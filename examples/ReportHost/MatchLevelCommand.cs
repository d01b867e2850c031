// The "match-level" command: does the hosting application's part for the match-level summary of a
// customer point layer through BAMatchLevelSummaryReportsBuilder.
using System;
using System.IO;
using System.Linq;
using BADatasetsManagerLib;
using dalraRa.Common;
using dalraRa.ReportingRuntime;

namespace ReportHost
{
	internal static class MatchLevelCommand
	{
		/// <summary>
		/// match-level &lt;datasets.xml&gt; &lt;dataset ID&gt; &lt;template folder&gt; &lt;point layer .shp&gt; &lt;output folder&gt; &lt;format&gt; ...
		/// </summary>
		public static int Run(string[] args)
		{
			if (args.Length < 6)
			{
				Console.Error.WriteLine("usage: ReportHost match-level <datasets.xml> <dataset ID> <template folder> <point layer .shp> <output folder> <format> ...");
				return 2;
			}
			Environment.SetEnvironmentVariable(DSManagerClass.SettingsVariable, Path.GetFullPath(args[0]));
			BAPropertiesUtilities.SetCurrDatasetID(args[1]);
			string output = Path.GetFullPath(args[4]);
			var builder = new BAMatchLevelSummaryReportsBuilder
			{
				FeatureLayer = LayerArguments.OpenLayer(args[3]),
				ReportTemplatePath = Path.GetFullPath(args[2]),
				OutputFolder = output,
				ReportTitle = "Match levels of " + Path.GetFileNameWithoutExtension(args[3]),
				ReportFormats = args.Skip(5).ToArray()
			};
			builder.Build();
			foreach (string file in Directory.GetFiles(output))
			{
				Console.WriteLine("wrote " + file);
			}
			return 0;
		}
	}
}
