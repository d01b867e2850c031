// The "preview" command: the template editor's preview of a template, with sample data in place of
// real calculations, through DesktopPreviewService.
using System;
using System.IO;
using BADatasetsManagerLib;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime;
using dalraRa.ReportTemplates;

namespace ReportHost
{
	internal static class PreviewCommand
	{
		/// <summary>
		/// preview &lt;template folder&gt; &lt;format&gt; &lt;output file&gt; [--dataset &lt;datasets.xml&gt; &lt;dataset ID&gt;]
		/// </summary>
		public static int Run(string[] args)
		{
			if (args.Length != 3 && !(args.Length == 6 && args[3] == "--dataset"))
			{
				Console.Error.WriteLine("usage: ReportHost preview <template folder> <format> <output file> [--dataset <datasets.xml> <dataset ID>]");
				return 2;
			}
			if (args.Length == 6)
			{
				// The dataset whose BDSs the template's BDS parameters name.
				Environment.SetEnvironmentVariable(DSManagerClass.SettingsVariable, Path.GetFullPath(args[4]));
				BAPropertiesUtilities.SetCurrDatasetID(args[5]);
			}
			var template = new ReportTemplateEx();
			template.Load(new FileBasedFileContainer(Path.GetFullPath(args[0])), new DesktopBdsService());
			new DesktopPreviewService().CreatePreview(template, new FileReportOutput(args[1], args[2]));
			Console.WriteLine("wrote " + Path.GetFullPath(args[2]));
			return 0;
		}

		/// <summary>
		/// The output file of the preview, in the format given.
		/// </summary>
		private class FileReportOutput : IReportOutput
		{
			private readonly string m_path;

			public FileReportOutput(string format, string path)
			{
				Format = format;
				m_path = path;
			}

			public string Format { get; private set; }

			public Stream Open()
			{
				return File.Create(m_path);
			}
		}
	}
}
