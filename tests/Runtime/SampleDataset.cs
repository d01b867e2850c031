using System;
using System.IO;
using BADatasetsManagerLib;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;
using dalraRa.Tests.Reporting;

namespace dalraRa.Tests.Runtime
{
	/// <summary>
	/// The start's sample catalogue (examples/ReportHost/samples/datasets.xml) made the host's, with
	/// its dataset SAMPLE the current one, for the time of a test class.
	/// </summary>
	public class SampleDataset : IDisposable
	{
		public SampleDataset()
		{
			Environment.SetEnvironmentVariable(DSManagerClass.SettingsVariable, Path.Combine(ReportFiles.Samples, "datasets.xml"));
			BAPropertiesUtilities.SetCurrDatasetID("SAMPLE");
		}

		/// <summary>A template folder of the samples, loaded as the template editor loads it.</summary>
		public static ReportTemplateEx Template(string folder)
		{
			var template = new ReportTemplateEx();
			template.Load(new FileBasedFileContainer(Path.Combine(ReportFiles.Samples, folder)), new DesktopBdsService());
			return template;
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable(DSManagerClass.SettingsVariable, null);
			BAPropertiesUtilities.SetCurrDatasetID(null);
		}
	}
}
