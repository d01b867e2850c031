// The "build" command: does the hosting application's part for one report through CRReportBuilder.
using System;
using System.IO;
using System.Linq;
using BAInterfaces;
using dalraRa.ReportingRuntime;

namespace ReportHost
{
	internal static class BuildCommand
	{
		/// <summary>
		/// build &lt;template folder&gt; &lt;layer .shp&gt; &lt;report folder&gt; &lt;format&gt; ...
		/// </summary>
		public static int Run(string[] args)
		{
			if (args.Length < 4)
			{
				Console.Error.WriteLine("usage: ReportHost build <template folder> <layer .shp> <report folder> <format> ...");
				return 2;
			}
			var builder = new CRReportBuilder();
			LayerArguments.Init(builder, args[0]);
			builder.CreateReportFolder(Path.GetFullPath(args[2]), "Report.rpt", Path.GetFileNameWithoutExtension(args[1]));
			LayerArguments.FillReportTables(builder, LayerArguments.OpenFeatureClass(args[1]));
			((IReportFormatOptions)builder).ReportFormats = LayerArguments.Formats(args.Skip(3).ToArray());
			builder.BuildReport();
			// The builder lists its folder when it makes it and again with its metadata.
			foreach (string file in Enumerable.Range(0, builder.CreatedFiles.Count).Select(builder.CreatedFiles.get_Element).Distinct())
			{
				Console.WriteLine("wrote " + file);
			}
			return 0;
		}
	}
}
