/*
 * Runs SummaryReportsGPFunction end to end on the sample data, as the geoprocessing framework
 * would. xUnit builds a new instance for each test. The SampleDataset base constructor sets the
 * dataset first, then this constructor points the product settings at a file of the instance's
 * own, names the templates folder, creates the output folder and fills the tool's parameters by
 * name. Each test can change parameters before calling Run, which validates and executes and fails
 * on any error or message. It then checks the files written. Dispose undoes the setup in reverse
 * order.
 */
using System;
using System.IO;
using System.Linq;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using dalraRa.Tests.Reporting;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	/// <summary>
	/// The summary-reports tool run as the geoprocessing framework runs it, on the sample dataset:
	/// the trade areas of samples/data as boundaries, its businesses as data layer, the template
	/// samples/templates/Business Summary; the product's settings name the templates folder.
	/// </summary>
	[Collection(Templates.TemplateFolder.Collection)]
	public class SummaryReportsRunTests : SampleDataset, IDisposable
	{
		/// <summary>
		/// The GUID makes the output folder unique to each instance, and the settings file is named
		/// after it so that Dispose can find both.
		/// </summary>
		private readonly string m_output = Path.Combine(Path.GetTempPath(), "gp-summary-" + Guid.NewGuid().ToString("N"));
		private readonly string m_settings;
		private readonly SummaryReportsGPFunction m_tool = new SummaryReportsGPFunction();
		private readonly IArray m_parameters;

		public SummaryReportsRunTests()
		{
			// The old settings path is kept so that Dispose can put it back.
			m_settings = Environment.GetEnvironmentVariable(GlobalProperties.SettingsVariable);
			Environment.SetEnvironmentVariable(GlobalProperties.SettingsVariable, m_output + ".settings.xml");
			GlobalProperties.Set("ReportTemplatesFolder", Path.Combine(ReportFiles.Samples, "templates"));
			Directory.CreateDirectory(m_output);
			// The one parameter array that Set fills and that Validate and Execute receive, so
			// values set on its elements reach the run.
			m_parameters = m_tool.ParameterInfo;
			Set(BaseSummReportsGPFunction.IN_BOUNDARY_LAYER, Path.Combine(ReportFiles.Samples, "data", "tradeareas.shp"));
			Set(BaseSummReportsGPFunction.IN_AREAID_FIELD, "AREA_ID");
			Set(SummaryReportsGPFunction.IN_DATA_LAYER, Path.Combine(ReportFiles.Samples, "data", "businesses.shp"));
			Set(BaseSummReportsGPFunction.IN_REPORT_TEMPLATES, "Business Summary");
			Set(BaseSummReportsGPFunction.OUT_FOLDER, m_output);
			Set(BaseSummReportsGPFunction.OUT_REPORTS_LIST, Path.Combine(m_output, "list.txt"));
			Set(BaseReportsGPFunction.IN_REPORT_FORMATS, "csv");
		}

		[Fact]
		public void ToolWritesTheReportOfEachTemplateWithTheBusinessesOfEveryBoundary()
		{
			Run();

			string folder = Path.Combine(m_output, "Business Summary - tradeareas");
			string csv = Path.Combine(folder, "Business Summary - tradeareas (Screen).csv");
			// ResultReports lists the folder of each report, named after the template and the
			// boundary layer, while list.txt lists the written CSV files.
			Assert.Equal(new[] { folder }, m_tool.ResultReports);
			Assert.Equal(new[] { csv }, File.ReadAllLines(Path.Combine(m_output, "list.txt")));
			string text = File.ReadAllText(csv);
			// Carriage returns are removed so that the multi-line expectation holds whatever line
			// endings the CSV writer uses.
			Assert.Contains("\"S2_1, 0 - 1 mile\",\"Employees 50\",\n\"Garage\",\"Service\",\"20\",\n\"Grocer\",\"Food\",\"30\",", text.Replace("\r", ""));
			Assert.Contains("\"S1_2, 0 - 2 miles\",\"Employees 49\",", text);
		}

		[Fact]
		public void SingleReportStitchesTheReportsAndAddsTheWholeLayer()
		{
			// The global default formats are saved and then set to csv for the single report; the
			// finally block restores them even if Run fails.
			object formats = BARegistryUtilities.GetGlobalProperty("DefaultReportFormats");
			ReportFormatDescriptions.DefaultReportFormats = new[] { "csv" };
			try
			{
				Set(BaseSummReportsGPFunction.OUTPUT_REPORT_TYPE, BaseSummReportsGPFunction.SINGLE_REPORT);
				Set(BaseSummReportsGPFunction.SUMMARIZATION_OPTIONS, BaseSummReportsGPFunction.BOTH_FEATURES_AND_LAYER);

				Run();
			}
			finally
			{
				BARegistryUtilities.SetGlobalProperty("DefaultReportFormats", (string)formats);
			}

			// A single report goes into a folder named after the boundary layer, as Report.csv,
			// and the per-template folder stays nested inside it.
			string folder = Path.Combine(m_output, "tradeareas");
			Assert.Equal(new[] { folder }, m_tool.ResultReports);
			string text = File.ReadAllText(Path.Combine(folder, "Report.csv"));
			// the whole layer holds each business once
			Assert.Contains("\"Whole Layer, Whole Layer (tradeareas)\",\"Employees 94\",", text);
			Assert.True(File.Exists(Path.Combine(folder, "Business Summary - tradeareas", "data.xml")));
		}

		/// <summary>
		/// `new` hides the base Dispose. Because the class lists IDisposable again, the interface
		/// maps to this method, which ends by calling the base to clear the dataset settings.
		/// </summary>
		public new void Dispose()
		{
			Environment.SetEnvironmentVariable(GlobalProperties.SettingsVariable, m_settings);
			File.Delete(m_output + ".settings.xml");
			Directory.Delete(m_output, true);
			base.Dispose();
		}

		private void Run()
		{
			IGPEnvironmentManager environment = new GPEnvironmentManagerClass();
			IGPMessages validation = m_tool.Validate(m_parameters, true, environment);
			// Only error messages fail validation here; warnings pass.
			Assert.DoesNotContain(Enumerable.Range(0, validation.Count), i => validation.GetMessage(i).IsError());
			IGPMessages messages = new GPMessagesClass();
			m_tool.Execute(m_parameters, new CancelTrackerClass(), environment, messages);
			// All message texts are joined and compared with "", so any message at all fails the
			// run and shows its text.
			Assert.Equal("", string.Join("; ", Enumerable.Range(0, messages.Count).Select(i => messages.GetMessage(i).Description)));
		}

		/// <summary>
		/// Sets the text value of each parameter with this name; a name that matches none is
		/// silently ignored.
		/// </summary>
		private void Set(string name, string text)
		{
			for (int i = 0; i < m_parameters.Count; i++)
				if (((IGPParameter)m_parameters.get_Element(i)).Name == name)
					((IGPParameter)m_parameters.get_Element(i)).Value.SetAsText(text);
		}
	}
}
