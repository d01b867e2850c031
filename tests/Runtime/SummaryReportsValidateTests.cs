/*
 * Checks Validate's message for single parameters of SummaryReportsGPFunction. Each test gets a
 * new instance and so unset parameters, sets one value by name and validates the whole parameter
 * array. The message is then picked at the index of the named parameter, because Validate returns
 * one message per parameter in ParameterInfo order.
 */
using System.IO;
using dalraRa.ReportingRuntime;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	/// <summary>
	/// The rules of the summary-reports tool's Validate, as the geoprocessing framework calls it:
	/// the parameters of ParameterInfo with values set, one message per parameter.
	/// </summary>
	public class SummaryReportsValidateTests
	{
		private readonly SummaryReportsGPFunction m_tool = new SummaryReportsGPFunction();
		private readonly IArray m_parameters;

		public SummaryReportsValidateTests()
		{
			// The same array is kept so that values set on it are the ones Validate sees.
			m_parameters = m_tool.ParameterInfo;
		}

		[Fact]
		public void RepeatedFormatIsBad()
		{
			Set(BaseReportsGPFunction.IN_REPORT_FORMATS, "html;csv;html");

			IGPMessage message = Validate(BaseReportsGPFunction.IN_REPORT_FORMATS);

			Assert.True(message.IsError());
			// 80024 is the code the tool gives a repeated value.
			Assert.Equal(80024, message.ErrorCode);
			Assert.Equal("The value html is given more than once.", message.Description);
		}

		[Fact]
		public void FormatOutsideTheDomainIsBad()
		{
			Set(BaseReportsGPFunction.IN_REPORT_FORMATS, "csv;docx");

			IGPMessage message = Validate(BaseReportsGPFunction.IN_REPORT_FORMATS);

			Assert.Equal(80164, message.ErrorCode);
			Assert.Contains("docx", message.Description);
			Set(BaseReportsGPFunction.IN_REPORT_FORMATS, "csv;xlsx");
			// With the unknown format swapped for xlsx, the list passes.
			Assert.False(Validate(BaseReportsGPFunction.IN_REPORT_FORMATS).IsError());
		}

		[Fact]
		public void MissingBoundaryLayerIsBad()
		{
			// No value is set for the boundary layer, so its required check fails.
			IGPMessage message = Validate(BaseSummReportsGPFunction.IN_BOUNDARY_LAYER);

			Assert.True(message.IsError());
			Assert.Equal("A value is required.", message.Description);
		}

		[Fact]
		public void OutputFolderMustExist()
		{
			// A GUID-named path in the temp folder that does not yet exist.
			string folder = Path.Combine(Path.GetTempPath(), "gp-output-" + System.Guid.NewGuid().ToString("N"));
			Set(BaseSummReportsGPFunction.OUT_FOLDER, folder);
			Assert.Equal("The folder " + folder + " does not exist.", Validate(BaseSummReportsGPFunction.OUT_FOLDER).Description);

			Directory.CreateDirectory(folder);
			try
			{
				Assert.False(Validate(BaseSummReportsGPFunction.OUT_FOLDER).IsError());
			}
			finally
			{
				Directory.Delete(folder);
			}
		}

		private void Set(string name, string text)
		{
			Parameter(name).Value.SetAsText(text);
		}

		private IGPMessage Validate(string name)
		{
			// Each call validates all parameters and takes only the named one's message; an
			// unknown name gives null.
			IGPMessages messages = m_tool.Validate(m_parameters, true, new GPEnvironmentManagerClass());
			for (int i = 0; i < m_parameters.Count; i++)
				if (((IGPParameter)m_parameters.get_Element(i)).Name == name)
					return messages.GetMessage(i);
			return null;
		}

		private IGPParameter Parameter(string name)
		{
			for (int i = 0; i < m_parameters.Count; i++)
				if (((IGPParameter)m_parameters.get_Element(i)).Name == name)
					return (IGPParameter)m_parameters.get_Element(i);
			return null;
		}
	}
}
