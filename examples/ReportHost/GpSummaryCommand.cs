// The "gp-summary" command: the geoprocessing framework's part for the summary-reports tool. It
// creates the tool, reads its parameters, sets their values from the command line, validates them
// and prints the messages, runs the tool and prints where the reports went.
using System;
using System.IO;
using BADatasetsManagerLib;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace ReportHost
{
	internal static class GpSummaryCommand
	{
		/// <summary>
		/// gp-summary &lt;datasets.xml&gt; &lt;dataset ID&gt; &lt;templates folder&gt; &lt;boundary layer .shp&gt; &lt;ID field&gt;
		/// &lt;data layer .shp&gt; &lt;template;...&gt; &lt;output folder&gt; [format;...]
		/// </summary>
		public static int Run(string[] args)
		{
			if (args.Length != 8 && args.Length != 9)
			{
				Console.Error.WriteLine("usage: ReportHost gp-summary <datasets.xml> <dataset ID> <templates folder> <boundary layer .shp> <ID field> <data layer .shp> <template;...> <output folder> [format;...]");
				return 2;
			}
			// The product's settings: the dataset it works with and the folder of its report templates,
			// which goes into a settings file of this run only.
			Environment.SetEnvironmentVariable(DSManagerClass.SettingsVariable, Path.GetFullPath(args[0]));
			BAPropertiesUtilities.SetCurrDatasetID(args[1]);
			string settings = Environment.GetEnvironmentVariable(GlobalProperties.SettingsVariable);
			string runSettings = Path.Combine(Path.GetTempPath(), "dalraRa-gp-summary-" + Guid.NewGuid().ToString("N") + ".xml");
			if (File.Exists(GlobalProperties.SettingsFile))
				File.Copy(GlobalProperties.SettingsFile, runSettings);
			Environment.SetEnvironmentVariable(GlobalProperties.SettingsVariable, runSettings);
			try
			{
				GlobalProperties.Set("ReportTemplatesFolder", Path.GetFullPath(args[2]));
				IGPFunction tool = new SummaryReportsGPFunction();
				IArray parameters = tool.ParameterInfo;
				// The values the user gives; the list of the report files goes beside the reports.
				string output = Path.GetFullPath(args[7]);
				string list = IOUtilities.GetFreeFilename(output, BaseSummReportsGPFunction.REPORT_LIST_DEFAULT_FILENAME);
				string[] names = { BaseSummReportsGPFunction.IN_BOUNDARY_LAYER, BaseSummReportsGPFunction.IN_AREAID_FIELD, SummaryReportsGPFunction.IN_DATA_LAYER,
					BaseSummReportsGPFunction.IN_REPORT_TEMPLATES, BaseSummReportsGPFunction.OUT_FOLDER, BaseSummReportsGPFunction.OUT_REPORTS_LIST, BaseReportsGPFunction.IN_REPORT_FORMATS };
				string[] values = { args[3], args[4], args[5], args[6], output, list, args.Length > 8 ? args[8] : "" };
				for (int i = 0; i < parameters.Count; i++)
				{
					var parameter = (IGPParameter)parameters.get_Element(i);
					int index = Array.IndexOf(names, parameter.Name);
					if (index >= 0)
						parameter.Value.SetAsText(values[index]);
				}

				IGPEnvironmentManager environment = new GPEnvironmentManagerClass();
				IGPMessages messages = tool.Validate(parameters, true, environment);
				bool valid = true;
				for (int i = 0; i < messages.Count; i++)
				{
					IGPMessage message = messages.GetMessage(i);
					if (message.Type != esriGPMessageType.esriGPMessageTypeEmpty)
						Console.WriteLine(((IGPParameter)parameters.get_Element(i)).DisplayName + ": " + message.Description);
					valid &= !message.IsError();
				}
				if (!valid)
					return 1;

				IGPMessages runMessages = new GPMessagesClass();
				tool.Execute(parameters, new CancelTrackerClass(), environment, runMessages);
				for (int i = 0; i < runMessages.Count; i++)
					Console.WriteLine(runMessages.GetMessage(i).Description);
				if (runMessages.MaxSeverity)
					return 1;
				foreach (string folder in ((SummaryReportsGPFunction)tool).ResultReports)
					Console.WriteLine("report " + folder);
				foreach (string file in File.ReadAllLines(list))
					Console.WriteLine("wrote " + file);
				Console.WriteLine("list  " + list);
				return 0;
			}
			finally
			{
				Environment.SetEnvironmentVariable(GlobalProperties.SettingsVariable, settings);
				File.Delete(runSettings);
			}
		}
	}
}
