// The "fusion" command: the host's part for a fusion report through FusionReportBuilder: the
// template's calculators run over the layers that its parameters name (layers of the current
// dataset, or shapefiles), and the report is written in each format into the output folder.
using System;
using System.IO;
using System.Linq;
using BADatasetsManagerLib;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime;
using dalraRa.ReportTemplates;

namespace ReportHost
{
	internal static class FusionCommand
	{
		/// <summary>
		/// fusion &lt;template folder&gt; &lt;output folder&gt; &lt;format&gt;... [--dataset &lt;datasets.xml&gt; &lt;dataset ID&gt;]
		/// </summary>
		public static int Run(string[] args)
		{
			int dataset = Array.IndexOf(args, "--dataset");
			if (args.Length < 3 || dataset >= 0 && (dataset < 3 || dataset + 3 != args.Length))
			{
				Console.Error.WriteLine("usage: ReportHost fusion <template folder> <output folder> <format>... [--dataset <datasets.xml> <dataset ID>]");
				return 2;
			}
			if (dataset >= 0)
			{
				// The dataset whose layers and BDSs the template's parameters name.
				Environment.SetEnvironmentVariable(DSManagerClass.SettingsVariable, Path.GetFullPath(args[dataset + 1]));
				BAPropertiesUtilities.SetCurrDatasetID(args[dataset + 2]);
			}
			var template = new ReportTemplateEx();
			template.Load(new FileBasedFileContainer(Path.GetFullPath(args[0])), new DesktopBdsService());
			string output = Path.GetFullPath(args[1]);
			Directory.CreateDirectory(output);
			var builder = new FusionReportBuilder(template.Meta)
			{
				OutputFolder = output,
				Formats = args.Skip(2).Take((dataset < 0 ? args.Length : dataset) - 2).ToArray()
			};
			builder.Run();
			foreach (string file in builder.CreatedFiles)
				Console.WriteLine("wrote " + file);
			return 0;
		}
	}
}
