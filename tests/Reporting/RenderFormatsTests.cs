/*
 * Renders the sample report in each output format through ReportingWrapper and checks the result.
 * The tests cover CSV lines, HTML cells and styles, the zip's entries, console pages, the raw and
 * simplified XML, stitched reports behind a table of contents, refused formats and inputs, and
 * rendering through RendererProxy. Most tests take their bytes from ReportFiles.RenderSample, and
 * FileOutput lets the renderer write straight to a file.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using dalraRa.ReportingCore;
using dalraRa.ReportingCoreBase;
using Xunit;

namespace dalraRa.Tests.Reporting
{
	/// <summary>
	/// The start's sample report in each format of the layout renderer, through ReportingWrapper.
	/// </summary>
	public class RenderFormatsTests
	{
		private static string Text(byte[] bytes)
		{
			// UTF-8 decoding keeps a byte order mark as U+FEFF, so it is trimmed before comparing.
			return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		}

		[Fact]
		public void CsvHasARowPerTableRowWithFieldsFormattedAndTriggersApplied()
		{
			// Both line-ending styles are split, and empty entries are kept so line positions stay
			// fixed.
			var lines = Text(ReportFiles.RenderSample("csv")).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

			// Each table row becomes one line of quoted cells, each followed by a comma.
			Assert.Equal("\"Store Sales\",\"2024-03-31\",", lines[0]);
			Assert.Contains("\"Store sales by region, first quarter\",\"Total $699,507\",", lines);
			Assert.Contains("\"Region: North (4 stores)\",", lines);
			Assert.Contains("\"Castle Square\",\"$97,310.25\",\"unchanged\",", lines);
			Assert.Contains("\"Elm Park\",\"$61,045.75\",\"-0.8%\",", lines);
			Assert.Contains("\"Region total\",\"$304,830.00\",\"\",", lines);
			// The column heading repeats on each of the sample's two pages.
			Assert.Equal(2, lines.Count(l => l == "\"Store\",\"Sales\",\"Change\","));
			Assert.Contains("\"Page 2\",", lines);
		}

		[Fact]
		public void HtmlShowsTheTablesWithTheStylesTriggersSet()
		{
			var html = XDocument.Parse(Text(ReportFiles.RenderSample("html")));
			var cells = html.Descendants("td").ToList();

			var change = cells.Single(td => td.Value == "-3.1%");
			Assert.Contains("color:#CC0000", (string)change.Attribute("style"));
			Assert.Equal("right", (string)change.Attribute("align"));
			// A value that no trigger case styles gets no style attribute at all.
			Assert.Null((string)cells.Single(td => td.Value == "11.4%").Attribute("style"));
			// every second details row takes the alternating style
			var rows = html.Descendants("table").Where(t => t.Descendants("td").First().Value == "Elm Park" || t.Descendants("td").First().Value == "Harbor Street").ToList();
			Assert.Contains("background-color:#F2F2F2", (string)rows[0].Attribute("style"));
			Assert.DoesNotContain("background-color", (string)rows[1].Attribute("style"));
			// The plain html output carries no images, while the zip output below does.
			Assert.Empty(html.Descendants("img"));
		}

		[Fact]
		public void ZipPacksThePageWithItsImages()
		{
			using (var zip = new ZipArchive(new MemoryStream(ReportFiles.RenderSample("zip"))))
			{
				Assert.Equal(new[] { "chart1.jpg", "chart2.jpg", "logo.png", "main.html" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n));
				string html;
				using (var reader = new StreamReader(zip.GetEntry("main.html").Open()))
				{
					html = reader.ReadToEnd();
				}
				// The logo is referenced twice, once per page header, though the zip holds it only
				// once.
				Assert.Equal(2, XDocument.Parse(html.TrimStart('\uFEFF')).Descendants("img").Count(i => (string)i.Attribute("src") == "logo.png"));
			}
		}

		[Fact]
		public void ConsoleLaysTheTextOutInColumnsPageByPage()
		{
			// Pages are separated by form feeds.
			var pages = Text(ReportFiles.RenderSample("console")).Split('\f');

			Assert.Equal(2, pages.Length);
			var lines = pages[0].Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
			// Columns are laid out by padding with spaces, so the exact gaps are part of the
			// expected text.
			Assert.Equal("Store Sales" + new string(' ', 67) + "2024-03-31", lines[0]);
			Assert.Contains("Harbor Street" + new string(' ', 45) + "$125,400.50" + new string(' ', 16) + "5.2%", lines);
			Assert.Equal(new string(' ', 83) + "Page 1", lines.Last());
			Assert.EndsWith("Page 2", pages[1].TrimEnd());
		}

		[Fact]
		public void XmlIsTheDataFileAsItCame()
		{
			var data = File.ReadAllBytes(Path.Combine(ReportFiles.Samples, "report-data", "data.xml"));
			// The xml output is the data file byte for byte.
			Assert.Equal(data, ReportFiles.RenderSample("xml"));
		}

		[Fact]
		public void SimplifiedXmlListsTheRecordsOfTheFirstQuery()
		{
			var xml = XDocument.Parse(Text(ReportFiles.RenderSample("s.xml")));

			Assert.Equal("Store Sales", xml.Root.Element("ReportInfo").Element("ReportName").Value);
			var areas = xml.Root.Element("Areas").Elements("Area").ToList();
			// There is one Area element per record of the first query.
			Assert.Equal(7, areas.Count);
			// sorted by region, then store
			Assert.Equal("Castle Square", (string)areas[0].Elements("ReportItem").Single(i => (string)i.Attribute("name") == "STORE_NAME").Attribute("value"));
			Assert.Equal("88250", (string)areas[5].Elements("ReportItem").Single(i => (string)i.Attribute("name") == "SALES").Attribute("value"));
		}

		[Fact]
		public void StitchedReportsFollowATableOfContentsWithTheirFirstPages()
		{
			var wrapper = new ReportingWrapperEx();
			wrapper.SetCurrentDate("2024-03-31");
			foreach (var title in new[] { "Stores A", "Stores B" })
			{
				int index = wrapper.AddReport();
				// Each report gets its own copy of the template and data folders, under the index
				// AddReport returned.
				ReportFiles.AddFolder(Path.Combine(ReportFiles.Samples, "report"), (name, bytes) => wrapper.AddFileAt(index, name, bytes, FileType.Static));
				ReportFiles.AddFolder(Path.Combine(ReportFiles.Samples, "report-data"), (name, bytes) => wrapper.AddFileAt(index, name, bytes, FileType.Dynamic));
				wrapper.AddTitleAt(index, title);
			}
			wrapper.AddTOC(Path.Combine(ReportFiles.Samples, "toc"));

			var pages = Text(wrapper.CreateReport("csv")).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

			Assert.Equal("\"Contents\",", pages[0]);
			// The contents list each title with its first page: the contents take page 1, and each
			// report takes two pages.
			Assert.Equal("\"Stores A\",\"2\",", pages[2]);
			Assert.Equal("\"Stores B\",\"4\",", pages[3]);
			// page numbers run on through the stitched reports
			Assert.Equal(new[] { "\"Page 2\",", "\"Page 3\",", "\"Page 4\",", "\"Page 5\"," }, pages.Where(l => l.StartsWith("\"Page ")));
			// A second CreateReport on the same wrapper yields null.
			Assert.Null(wrapper.CreateReport("csv"));
		}

		[Fact]
		public void UnknownFormatsAndStitchedRawFormatsAreRefused()
		{
			var e = Assert.Throws<NotSupportedException>(() => ReportFiles.RenderSample("doc"));
			Assert.Equal("The output of type \"doc\" is not supported", e.Message);

			var sample = new ReportTemplateInfo
			{
				TemplateDirectory = new FileBasedFileContainer(Path.Combine(ReportFiles.Samples, "report")),
				DataDirectory = new FileBasedFileContainer(Path.Combine(ReportFiles.Samples, "report-data")),
			};
			// A raw format like s.xml cannot be joined across templates, so two templates with an
			// s.xml output are refused.
			e = Assert.Throws<NotSupportedException>(() => Renderer.CreateReport(new[] { sample, sample }, new IReportOutput[] { new FileOutput("s.xml", Path.GetTempFileName()) }));
			Assert.Equal("Cannot stitch multiple 's.xml' reports", e.Message);
		}

		[Fact]
		public void AnEmptyTemplateListIsRefused()
		{
			// An empty template list fails with an ArgumentOutOfRangeException that names the
			// parameter. A wrapper with no reports returns null instead of throwing.
			var e = Assert.Throws<ArgumentOutOfRangeException>(() => Renderer.CreateReport(new ReportTemplateInfo[0], new IReportOutput[] { new FileOutput("csv", Path.GetTempFileName()) }));
			Assert.Equal("templates", e.ParamName);
			Assert.Null(new ReportingWrapperEx().CreateReport("csv"));
		}

		[Fact]
		public void TheRendererProxyRendersInItsOwnApplicationDomain()
		{
			var sample = new ReportTemplateInfo
			{
				TemplateDirectory = new FileBasedFileContainer(Path.Combine(ReportFiles.Samples, "report")),
				DataDirectory = new FileBasedFileContainer(Path.Combine(ReportFiles.Samples, "report-data")),
			};
			string path = Path.GetTempFileName();
			try
			{
				// The output is serialized into the proxy's domain, which is why FileOutput is
				// serializable. The file is then read back here.
				RendererProxy.Create().CreateReport(new[] { sample }, new IReportOutput[] { new FileOutput("csv", path) });
				Assert.Contains("\"Castle Square\",\"$97,310.25\",\"unchanged\",", File.ReadAllText(path));
			}
			finally
			{
				File.Delete(path);
			}
		}

		/// <summary>
		/// An output to a file; serializable, so that it crosses into the renderer's domain.
		/// </summary>
		[Serializable]
		private class FileOutput : IReportOutput
		{
			/// <summary>
			/// Only the path crosses the domain boundary, and the stream is opened where Open is
			/// called.
			/// </summary>
			private readonly string path;

			public FileOutput(string format, string path)
			{
				Format = format;
				this.path = path;
			}

			public string Format { get; private set; }

			public Stream Open()
			{
				// File.Create creates or truncates the file, so the temporary file made by
				// GetTempFileName is overwritten.
				return File.Create(path);
			}
		}
	}
}
