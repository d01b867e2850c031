// The "stitch-build" command: does the hosting application's part for a stitched report through
// CRStitchReportBuilder over several CRReportBuilders, with an optional table of contents.
using System;
using System.Collections.Generic;
using System.IO;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using ESRI.ArcGIS.esriSystem;

namespace ReportHost
{
	internal static class StitchBuildCommand
	{
		/// <summary>
		/// stitch-build &lt;folder&gt; &lt;file name&gt; &lt;format&gt;[,&lt;format&gt;...] [--toc &lt;template folder&gt;]
		///              &lt;template folder&gt; &lt;layer .shp&gt; [&lt;template folder&gt; &lt;layer .shp&gt; ...]
		/// </summary>
		public static int Run(string[] args)
		{
			int first = args.Length > 4 && args[3] == "--toc" ? 5 : 3;
			if (args.Length < first + 2 || (args.Length - first) % 2 != 0)
			{
				Console.Error.WriteLine("usage: ReportHost stitch-build <folder> <file name> <format>[,<format>...] [--toc <template folder>] <template folder> <layer .shp> ...");
				return 2;
			}
			string folder = Path.GetFullPath(args[0]);
			IStringArray formats = LayerArguments.Formats(args[2].Split(','));
			var stitch = new CRStitchReportBuilder();
			if (first == 5)
			{
				// The contents: a builder on the template without a report folder of its own.
				IReportBuilder toc = stitch.Reports.CreateItem();
				LayerArguments.Init(toc, args[4]);
				stitch.Reports.Add(toc);
			}
			// Every template is read before any report folder is made.
			var builders = new List<IReportBuilder>();
			for (int i = first; i < args.Length; i += 2)
			{
				IReportBuilder builder = stitch.Reports.CreateItem();
				LayerArguments.Init(builder, args[i]);
				builders.Add(builder);
			}
			for (int i = first; i < args.Length; i += 2)
			{
				IReportBuilder builder = builders[(i - first) / 2];
				string layer = Path.GetFileNameWithoutExtension(args[i + 1]);
				string name = Path.GetFileName(Path.GetFullPath(args[i]).TrimEnd(Path.DirectorySeparatorChar)) + " - " + layer;
				builder.CreateReportFolder(IOUtilities.GetFreeFilename(folder, name), "Report.rpt", layer);
				LayerArguments.FillReportTables(builder, LayerArguments.OpenFeatureClass(args[i + 1]));
				((IReportFormatOptions)builder).ReportFormats = formats;
				stitch.Reports.Add(builder);
			}
			stitch.ReportFormats = formats;
			stitch.BuildReport(folder, args[1]);
			foreach (string format in args[2].Split(','))
			{
				Console.WriteLine("wrote " + Path.Combine(folder, Path.GetFileNameWithoutExtension(args[1]) + ReportFormatDescriptions.GetFormatByName(format).FileExtenstion));
			}
			return 0;
		}
	}
}
