/*
 * Builds reports from the sample Population Summary template with CRReportBuilder and
 * CRStitchReportBuilder, then checks the csv output and metadata.xml each writes. A builder is
 * used in order: Init with a template, CreateReportFolder, rows into its data table, formats, then
 * BuildReport. The tests share the class's RuntimeFolder and run in the Product settings
 * collection, apart from tests that run in parallel.
 */
using System.IO;
using System.Linq;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	[Collection(RuntimeFolder.Collection)]
	public class ReportBuilderTests : IClassFixture<RuntimeFolder>
	{
		private readonly RuntimeFolder m_folder;

		public ReportBuilderTests(RuntimeFolder folder)
		{
			m_folder = folder;
		}

		[Fact]
		public void BuilderCreatesReportFolderFromTemplateAndRendersFilledTables()
		{
			string folder = m_folder.Path("Areas");
			var builder = new CRReportBuilder();
			builder.Init(RuntimeFolder.Template("Population Summary"));
			builder.CreateReportFolder(folder, "Report.rpt", "Two areas");
			// South goes in first, yet the csv below lists North first, so the rendered order
			// comes from the report, not from insertion.
			RuntimeFolder.AddAreas(builder, "South", 560.0, "North", 1200.0);
			((IReportFormatOptions)builder).ReportFormats = RuntimeFolder.Strings("csv");
			builder.BuildReport();

			// The csv is named after the report folder with (Screen) appended.
			string csv = File.ReadAllText(Path.Combine(folder, "Areas (Screen).csv"));
			// The title given to CreateReportFolder, and the total 560 + 1200 = 1,760 written with
			// a thousands separator.
			Assert.Contains("\"Two areas\",\"Total 1,760\"", csv);
			Assert.True(csv.IndexOf("\"North\",\"1,200\"") < csv.IndexOf("\"South\",\"560\""));
			ReportMetadata meta = ReportMetadata.DeserializeFromFile(Path.Combine(folder, "metadata.xml"));
			Assert.Equal("Population Summary", meta.Report.TemplateName);
			Assert.Equal("data.dbf", meta.Tables[0].FileName);
			Assert.Equal("csv", meta.ExportedReports.Single().Format);
			Assert.True(builder.IsReportCreated);

			// A report that fails in a folder that was there before leaves the folder's files.
			string existing = m_folder.Path("Existing");
			// A directory standing where metadata.xml would go makes CreateReportFolder throw.
			Directory.CreateDirectory(Path.Combine(existing, "metadata.xml"));
			File.WriteAllText(Path.Combine(existing, "notes.txt"), "mine");
			var failing = new CRReportBuilder();
			failing.Init(RuntimeFolder.Template("Population Summary"));
			Assert.ThrowsAny<System.Exception>(() => failing.CreateReportFolder(existing, "Report.rpt", "Areas"));
			Assert.True(File.Exists(Path.Combine(existing, "notes.txt")));
		}

		[Fact]
		public void StitchBuilderJoinsReportsAfterItsTableOfContents()
		{
			var stitch = new CRStitchReportBuilder();
			// The first item holds the Table of Contents template and gets no folder or rows of
			// its own.
			IReportBuilder toc = stitch.Reports.CreateItem();
			toc.Init(RuntimeFolder.Template("Table of Contents"));
			stitch.Reports.Add(toc);
			foreach (string title in new[] { "First", "Second" })
			{
				IReportBuilder builder = stitch.Reports.CreateItem();
				builder.Init(RuntimeFolder.Template("Population Summary"));
				builder.CreateReportFolder(m_folder.Path("Stitched/" + title), "Report.rpt", title);
				RuntimeFolder.AddAreas(builder, title + " area", 10.0);
				((IReportFormatOptions)builder).ReportFormats = RuntimeFolder.Strings("csv");
				stitch.Reports.Add(builder);
			}
			// Formats of the joined report, set apart from each part's own formats.
			stitch.ReportFormats = RuntimeFolder.Strings("csv");
			stitch.BuildReport(m_folder.Path("Stitched"), "All.rpt");

			string csv = File.ReadAllText(m_folder.Path("Stitched/All.csv"));
			// The table of contents lists First at 2 and Second at 3, after itself.
			Assert.Contains("\"First\",\"2\"", csv);
			Assert.Contains("\"Second\",\"3\"", csv);
			Assert.True(csv.IndexOf("\"First area\"") < csv.IndexOf("\"Second area\""));
			ReportMetadata meta = ReportMetadata.DeserializeFromFile(m_folder.Path("Stitched/metadata.xml"));
			Assert.True(meta.Report.Stitched);
			// The stitched metadata takes its title from the output folder's name, not from
			// All.rpt.
			Assert.Equal("Stitched", meta.Report.Title);
		}
	}
}
