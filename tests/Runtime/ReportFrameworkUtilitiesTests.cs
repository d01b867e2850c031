/*
 * Tests ReportFrameworkUtilities on reports made by CreateReport: renaming and deleting them in
 * the active project's reports folder, exporting their data to dBASE, and finding the templates
 * whose fields a layer can fill. CreateReport builds a two-row Population Summary report with csv
 * output and returns its metadata, which the export test passes on.
 */
using System.IO;
using System.Linq;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	[Collection(RuntimeFolder.Collection)]
	public class ReportFrameworkUtilitiesTests : IClassFixture<RuntimeFolder>
	{
		private readonly RuntimeFolder m_folder;

		public ReportFrameworkUtilitiesTests(RuntimeFolder folder)
		{
			m_folder = folder;
		}

		/// <summary>
		/// Rows go in as North then South; the returned metadata is what ExportReportData reads.
		/// </summary>
		private IReportMetadata CreateReport(string folder)
		{
			var builder = new CRReportBuilder();
			builder.Init(RuntimeFolder.Template("Population Summary"));
			builder.CreateReportFolder(folder, "Report.rpt", "Areas");
			RuntimeFolder.AddAreas(builder, "North", 1200.0, "South", 560.0);
			((IReportFormatOptions)builder).ReportFormats = RuntimeFolder.Strings("csv");
			builder.BuildReport();
			return builder.ReportMetadata;
		}

		[Fact]
		public void ReportsOfTheActiveProjectAreRenamedAndDeleted()
		{
			// The reports folder is derived from RepositoryFolder as Default/Default
			// Project/Reports.
			GlobalProperties.Set("RepositoryFolder", m_folder.Path("repository"));
			string reports = m_folder.Path("repository/Default/Default Project/Reports");
			CreateReport(Path.Combine(reports, "Areas"));

			Assert.Equal(reports, ReportFrameworkUtilities.GetReportFolderPath());
			// Moves Areas to Areas 2024 and writes the new title into its metadata.xml.
			ReportFrameworkUtilities.RenameReport("Areas", "Areas 2024", "Areas in 2024", null, "Default Project");
			Assert.False(Directory.Exists(Path.Combine(reports, "Areas")));
			Assert.Equal("Areas in 2024", ReportMetadata.DeserializeFromFile(Path.Combine(reports, "Areas 2024", "metadata.xml")).Report.Title);
			// False once no report of that name is left; true when Areas 2024 is removed.
			Assert.False(ReportFrameworkUtilities.DeleteReports(new[] { "Areas" }, null));
			Assert.True(ReportFrameworkUtilities.DeleteReports(new[] { "Areas 2024" }, null));
			Assert.Empty(Directory.GetDirectories(reports));

			// With a workspace that doesn't exist there is no reports folder: the path is empty
			// and deleting a name still gives true.
			GlobalProperties.Set("RepositoryWorkspace", "Missing");
			Assert.True(ReportFrameworkUtilities.DeleteReports(new[] { "Areas" }, null));
			Assert.Equal("", ReportFrameworkUtilities.GetReportFolderPath());
			GlobalProperties.Set("RepositoryWorkspace", null);
		}

		[Fact]
		public void ReportDataIsExportedToDBaseUnderTheReportName()
		{
			string folder = m_folder.Path("Site A");
			IReportMetadata meta = CreateReport(folder);

			// Writes the report's table to the export folder as the report folder's name plus
			// _data, here Site A_data.
			ReportFrameworkUtilities.ExportReportData(meta, folder, ReportDataExportFormats.DBase, m_folder.Path("export"));

			var workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(m_folder.Path("export"), 0);
			ITable table = workspace.OpenTable("Site A_data");
			// Both rows added by CreateReport, with North first.
			Assert.Equal(2, table.RowCount(null));
			Assert.Equal("North", table.Search(null, false).NextRow().get_Value(table.FindField("NAME")));
			// Only the table's files, not the report's data.xml beside it.
			Assert.Empty(Directory.GetFiles(m_folder.Path("export"), "*.xml"));
		}

		[Fact]
		public void TemplatesOfADataLayerAreThoseWhoseFieldsItsBdsHolds()
		{
			// Templates are looked up in the folder that holds the sample templates.
			GlobalProperties.Set("ReportTemplatesFolder", Path.GetDirectoryName(RuntimeFolder.Template("Population Summary")));
			string[] templates = ReportFrameworkUtilities.GetReportTemplates((IDataset)RuntimeFolder.OpenSample("usa"));

			// usa holds the fields of these two templates; counties holds those of none.
			Assert.Equal(new[] { "Demographic Summary", "Housing Summary" }, templates.OrderBy(t => t));
			Assert.Empty(ReportFrameworkUtilities.GetReportTemplates((IDataset)RuntimeFolder.OpenSample("counties")));
		}
	}
}
