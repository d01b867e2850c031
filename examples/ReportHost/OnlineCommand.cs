// The "online" command: the online reports of a boundary layer through the batch report builder, as
// the hosting application runs them, against the loopback portal and report service (stubs/PortalServer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.Reports.ReportTemplates.PortalReports;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime;
using dalraRa.ReportTemplates;
using ESRI.ArcGIS.esriSystem;

namespace ReportHost
{
	internal static class OnlineCommand
	{
		/// <summary>
		/// online &lt;boundary layer .shp&gt; &lt;ID field&gt; &lt;output folder&gt; &lt;format&gt;[,&lt;format&gt;...] &lt;template&gt; ...
		/// [--portal address] [--style name]. A template is the online name of a standard template,
		/// *(country)report ID, or of a portal template, *(item ID)owner_title; a template folder is
		/// shared on the portal first. Without --portal the loopback server is started with the sample
		/// standard templates (samples/online). The portal's address and the user (PortalUserName, else
		/// the user's name) go into a settings file of this run only.
		/// </summary>
		public static int Run(string[] args)
		{
			var options = new Dictionary<string, string>();
			var rest = new List<string>();
			for (int i = 0; i < args.Length; i++)
			{
				if ((args[i] == "--portal" || args[i] == "--style") && i + 1 < args.Length)
					options[args[i]] = args[++i];
				else
					rest.Add(args[i]);
			}
			if (rest.Count < 5)
			{
				Console.Error.WriteLine("usage: ReportHost online <boundary layer .shp> <ID field> <output folder> <format>[,<format>...] <template> ... [--portal address] [--style name]");
				return 2;
			}
			string settings = Environment.GetEnvironmentVariable(GlobalProperties.SettingsVariable);
			string runSettings = Path.Combine(Path.GetTempPath(), "dalraRa-online-" + Guid.NewGuid().ToString("N") + ".xml");
			if (File.Exists(GlobalProperties.SettingsFile))
				File.Copy(GlobalProperties.SettingsFile, runSettings);
			PortalServer.Server server = options.ContainsKey("--portal") ? null : new PortalServer.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "online"));
			Environment.SetEnvironmentVariable(GlobalProperties.SettingsVariable, runSettings);
			try
			{
				GlobalProperties.Set("Portal", server == null ? options["--portal"] : server.Url);
				if (string.IsNullOrEmpty(AGOUtilities.AGOUserName))
					GlobalProperties.Set("PortalUserName", GlobalProperties.UserName);
				Console.WriteLine("portal " + AGOUtilities.Portal + ", signed in as " + AGOUtilities.AGOUserName);

				IStringArray templates = new StrArrayClass();
				foreach (string template in rest.Skip(4))
				{
					string folder = Path.GetFullPath(template).TrimEnd(Path.DirectorySeparatorChar);
					if (!Directory.Exists(folder))
					{
						templates.Add(template);
						continue;
					}
					// The template editor's "share": the template becomes a portal item of the organization.
					string id = new PortalSharingService(null, null).ShareTemplateAsync(new DirectContainerHandle(new FileBasedFileContainer(folder)),
						Path.GetFileName(folder), new ShareParameters { IsSharingRequired = true, WithOrganization = true }).Result;
					templates.Add(OnlineReportsBuilder.GetFullOnlineTemplateName(new PortalTemplatesConnection().GetSharedReportTemplatesAsync().Result.First(x => x.id == id)));
					Console.WriteLine("shared " + folder + " as " + templates.get_Element(templates.Count - 1));
				}
				var boundaries = new BoundaryInfoCollection();
				boundaries.Add(new BoundaryInfo { Layer = LayerArguments.OpenLayer(rest[0]), AreaIDField = rest[1], SummarizationOptions = esriBAReportSummarizationOptions.esriSummarizeEachFeature });
				var builder = new BABatchReportsBuilder
				{
					BoundaryInfos = boundaries,
					ReportTemplates = templates,
					ReportFormats = rest[3].Split(','),
					ReportStyle = options.ContainsKey("--style") ? options["--style"] : null,
					OutputFolder = Directory.CreateDirectory(rest[2]).FullName,
				};
				builder.Build();
				foreach (OnlineReportsBuilder.ReportExecutionInfo report in builder.GetOnlineResults())
				{
					if (report.Error == null)
						Console.WriteLine("wrote " + report.Result);
					else
						Console.Error.WriteLine(report.ReportName + " failed: " + report.Error.Message);
				}
				return builder.GetOnlineResults().All(r => r.Error == null) ? 0 : 1;
			}
			finally
			{
				Environment.SetEnvironmentVariable(GlobalProperties.SettingsVariable, settings);
				File.Delete(runSettings);
				if (server != null)
					server.Dispose();
			}
		}
	}
}
