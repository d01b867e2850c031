/*
 * Builds small report templates as XML strings, renders them with the ReportFiles helpers and
 * checks the text that comes out. Row and Section write the markup, and ReportFiles.Template
 * places it on a 288pt x 216pt page with no margins. ReportFiles.Data builds the records, with the
 * first row naming the columns. RenderPages splits console output into pages at form feeds and
 * into trimmed, non-empty lines. Squeeze collapses the padding between columns, so comparisons do
 * not depend on column positions.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace dalraRa.Tests.Reporting
{
	/// <summary>
	/// The rules the layout rests on, each shown on a small template rendered through
	/// ReportingWrapper (console output: a page per form feed, a line per table row).
	/// </summary>
	public class LayoutRulesTests
	{
		/// <summary>
		/// Tests that need grouping add a groupBy attribute by replacing the closing " /&gt;" of
		/// this element.
		/// </summary>
		private const string Query = "<query name=\"default\" table=\"t\" />";
		/// <summary>
		/// Every page ends with "P" plus the page number, which lets the assertions tell pages
		/// apart. The footer's 12pt come off the 216pt page.
		/// </summary>
		private const string PageFooter = "<section type=\"PageFooter\"><table width=\"288\" widths=\"288\"><tr height=\"12\"><td>P<currPage /></td></tr></table></section>";

		/// <summary>
		/// Cell strings go in unescaped, so a cell can hold markup such as &lt;d f="N" /&gt;.
		/// </summary>
		private static string Row(string height, params string[] cells)
		{
			return "<tr height=\"" + height + "\">" + string.Concat(cells.Select(c => "<td>" + c + "</td>")) + "</tr>";
		}

		/// <summary>
		/// The attributes argument must begin with a space, as in " level=\"1\"". The widths are
		/// separated by semicolons and add up to the 288pt table width.
		/// </summary>
		private static string Section(string type, string attributes, string widths, params string[] rows)
		{
			return "<section type=\"" + type + "\" query=\"default\"" + attributes + "><table width=\"288\" widths=\"" + widths + "\">" + string.Concat(rows) + "</table></section>";
		}

		[Fact]
		public void PageBreaksBeforeAndAfterSectionsStartNewPages()
		{
			// Records A, A, B make two groups. The group header's pageBreak comes before its
			// table, and the group footer's comes after its table.
			string template = ReportFiles.Template(Query.Replace(" />", " groupBy=\"t.G\" />"),
				Section("ReportHeader", "", "288", Row("12", "Start"))
				+ "<section type=\"GroupHeader\" level=\"1\" query=\"default\"><pageBreak /><table width=\"288\" widths=\"288\">" + Row("12", "Group <d f=\"G\" />") + "</table></section>"
				+ Section("Details", "", "288", Row("12", "<d f=\"N\" />"))
				+ "<section type=\"GroupFooter\" level=\"1\" query=\"default\"><table width=\"288\" widths=\"288\">" + Row("12", "Sum <d f=\"N\" summary=\"sum\" />") + "</table><pageBreak /></section>"
				+ Section("ReportFooter", "", "288", Row("12", "End"))
				+ PageFooter);
			var data = ReportFiles.Data("t", new object[] { "G", "N" }, new object[] { "A", 1 }, new object[] { "A", 2 }, new object[] { "B", 3 });

			var pages = ReportFiles.RenderPages(template, data);

			// The break before group A's header leaves the report header alone on page 1.
			Assert.Equal(new[] { "Start", "P1" }, pages[0]);
			// The footer sums its group's N values: 1 + 2 = 3.
			Assert.Equal(new[] { "Group A", "1", "2", "Sum 3", "P2" }, pages[1]);
			// the break after A's footer and the one before B's header make one break
			Assert.Equal(new[] { "Group B", "3", "Sum 3", "P3" }, pages[2]);
			// The break after B's footer moves the report footer to page 4.
			Assert.Equal(new[] { "End", "P4" }, pages[3]);
			Assert.Equal(4, pages.Length);
		}

		[Fact]
		public void GroupsNestOneLevelPerGroupFieldAcrossQueries()
		{
			// The records are sorted by N before they are grouped by A and then by B. The notes
			// query groups table u by A.
			string queries = "<query name=\"default\" table=\"t\" groupBy=\"t.A,t.B\"><sort><field name=\"t.N\" /></sort></query>"
				+ "<query name=\"notes\" table=\"u\" groupBy=\"u.A\" />";
			// The level-1 "Group" section reads the notes query and shows only the u records whose
			// A matches the current group.
			string template = ReportFiles.Template(queries,
				Section("GroupHeader", " level=\"1\"", "288", Row("12", "A <d f=\"A\" />: <groupCount />"))
				+ "<section type=\"Group\" level=\"1\" query=\"notes\"><table width=\"288\" widths=\"288\">" + Row("12", "note <d f=\"u.TEXT\" />") + "</table></section>"
				+ Section("GroupHeader", " level=\"2\"", "288", Row("12", "B <d f=\"B\" />"))
				+ Section("Details", "", "288", Row("12", "<d f=\"N\" />"))
				+ Section("GroupFooter", " level=\"1\"", "288", Row("12", "total <d f=\"N\" summary=\"sum\" />")));
			var data = ReportFiles.Data(
				Tuple.Create("t", new[] { new object[] { "A", "B", "N" }, new object[] { "x", "p", 4 }, new object[] { "y", "q", 1 }, new object[] { "x", "q", 2 }, new object[] { "x", "p", 3 } }),
				Tuple.Create("u", new[] { new object[] { "A", "TEXT" }, new object[] { "y", "why" }, new object[] { "x", "ex" } }));

			var lines = ReportFiles.RenderPages(template, data).Single();

			// Sorted by N, the order is y1, x2, x3, x4, so group y comes before x. Inside x, q (N
			// = 2) comes before p (N = 3 and 4). Group x counts 3 records and totals 2 + 3 + 4 =
			// 9.
			Assert.Equal(new[]
			{
				"A y: 1", "note why", "B q", "1", "total 1",
				"A x: 3", "note ex", "B q", "2", "B p", "3", "4", "total 9",
			}, lines);
		}

		[Fact]
		public void SuppressedSectionsRowsAndCellsWithoutAValueAreLeftOut()
		{
			// Suppression is set on the table, on the note row and on the second cell of the count
			// row.
			string template = ReportFiles.Template(Query,
				"<section type=\"Details\" query=\"default\"><table width=\"288\" widths=\"144;144\" suppress=\"1\">"
				+ Row("12", "<d f=\"NAME\" />", "<d f=\"Q\" />")
				+ "<tr height=\"12\" suppress=\"1\"><td>note</td><td><d f=\"NOTE\" /></td></tr>"
				+ "<tr height=\"12\"><td>count</td><td suppress=\"1\">x<d f=\"Q\" /></td></tr>"
				+ "</table></section>");
			// Record two has Q = 0 and no NOTE. In the expected lines, its note row and its "x0"
			// cell are gone, so under suppress a 0 counts as no value, as null does.
			var data = ReportFiles.Data("t", new object[] { "NAME", "Q", "NOTE" },
				new object[] { "one", 5, "fine" },
				new object[] { "two", 0, null },
				new object[] { null, 0, null });

			// Splitting each line at spaces turns the two-column lines into separate cell values.
			var lines = ReportFiles.RenderPages(template, data).Single();

			// the third record has no value at all, so its section is left out
			Assert.Equal(new[] { "one", "5", "note", "fine", "count", "x5", "two", "0", "count" },
				lines.SelectMany(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
		}

		[Fact]
		public void FieldsTakeTheirFormatStringsScriptsAndTriggerTexts()
		{
			// All seven fields sit in one cell, separated by "|", so each record becomes a single
			// quoted CSV value.
			string template = ReportFiles.Template(Query, Section("Details", "", "288",
				Row("12", "<d f=\"V\" m=\"#,##0.0\" />|<d f=\"V\" decimals=\"2\" thousands=\"false\" />|<d f=\"V\" decimals=\"0\" symbol=\"currency\" />"
					+ "|<d f=\"R\" decimals=\"1\" symbol=\"percent\" />|<d f=\"R\" m=\"0.0%\" />|<d f=\"V\" lessThanZero=\"neg\" equalToZero=\"zero\" />"
					+ "|<d f=\"V\" decimals=\"2\" thousands=\"false\"><script>[V] / [R]</script></d>")));
			// Each record is (V, R). The script field divides V by R.
			var data = ReportFiles.Data("t", new object[] { "V", "R" }, new object[] { 12345.678, 0.26 }, new object[] { -2.0, 4.0 }, new object[] { 0.0, 1.0 });

			var lines = ReportFiles.Render(template, data, "csv").Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

			// 12345.678 / 0.26 = 47483.38. With symbol="percent", 0.26 shows as 0.3%, while the
			// mask "0.0%" multiplies it to 26.0%. V is neither negative nor zero, so the trigger
			// field shows the raw value.
			Assert.Equal("\"12,345.7|12345.68|$12,346|0.3%|26.0%|12345.678|47483.38\",", lines[0]);
			// -2 / 4 = -0.50. A negative V takes the lessThanZero text.
			Assert.Equal("\"-2.0|-2.00|-$2|4.0%|400.0%|neg|-0.50\",", lines[1]);
			// A field with both trigger texts keeps each one.
			Assert.Equal("\"0.0|0.00|$0|1.0%|100.0%|zero|0.00\",", lines[2]);
		}

		[Fact]
		public void TheDetailsHeaderRepeatsOnEveryPageItsRowsReach()
		{
			string template = ReportFiles.Template(Query,
				"<section type=\"PageHeader\"><table width=\"288\" widths=\"288\">" + Row("12", "Head") + "</table></section>"
				+ Section("ReportHeader", "", "288", Row("12", "Title"))
				+ Section("DetailsHeader", "", "288", Row("12", "Number"))
				+ Section("Details", "", "288", Row("20", "<d f=\"N\" />"))
				+ Section("ReportFooter", "", "288", Row("12", "End"))
				+ PageFooter);
			// The first row names the single column N, and records 1 to 20 follow.
			var rows = new[] { new object[] { "N" } }.Concat(Enumerable.Range(1, 20).Select(i => new object[] { i })).ToArray();

			var pages = ReportFiles.RenderPages(template, ReportFiles.Data("t", rows));

			// 216pt less the 12pt footer: 8 rows of 20pt under the headers on the first page, 9 on the next
			Assert.Equal(new[] { "Head", "Title", "Number" }.Concat(Enumerable.Range(1, 8).Select(i => i.ToString())).Concat(new[] { "P1" }), pages[0]);
			Assert.Equal(new[] { "Head", "Number" }.Concat(Enumerable.Range(9, 9).Select(i => i.ToString())).Concat(new[] { "P2" }), pages[1]);
			// Page 3 holds records 18 to 20 (60pt) under the 24pt of headers, then the report
			// footer.
			Assert.Equal(new[] { "Head", "Number", "18", "19", "20", "End", "P3" }, pages[2]);
		}

		[Fact]
		public void ASubtableSectionIsCutBetweenRowsOverPages()
		{
			// The subtable draws one 30pt row per record of the default query, between a 12pt
			// heading and a 12pt total. A 1pt rule sits above and below it.
			string template = ReportFiles.Template(Query,
				"<section type=\"ReportHeader\" query=\"default\"><hr height=\"1\" /><table width=\"288\" widths=\"144;144\" subtable=\"1\" source=\"default\">"
				+ Row("12", "Name", "Value") + Row("30", "<d f=\"NAME\" />", "<d f=\"V\" />") + Row("12", "Total", "<d f=\"V\" summary=\"sum\" />")
				+ "</table><hr height=\"1\" /></section>"
				+ PageFooter);
			// There are eight records, n1 to n8, with V = 1 to 8.
			var rows = new[] { new object[] { "NAME", "V" } }.Concat(Enumerable.Range(1, 8).Select(i => new object[] { "n" + i, i })).ToArray();

			var pages = ReportFiles.RenderPages(template, ReportFiles.Data("t", rows));

			// In console output, the rule shows as 48 dashes.
			string line = new string('-', 48);
			// On page 1, 1pt + 12pt + 6 × 30pt = 193pt fit into 204pt. A seventh row would need
			// 223pt.
			Assert.Equal(new[] { line, "Name Value" }.Concat(Enumerable.Range(1, 6).Select(i => "n" + i + " " + i)).Concat(new[] { "P1" }),
				pages[0].Select(Squeeze));
			// The heading row is not repeated on page 2. The total is 1 + 2 + ... + 8 = 36.
			Assert.Equal(new[] { "n7 7", "n8 8", "Total 36", line, "P2" }, pages[1].Select(Squeeze));
		}

		[Fact]
		public void AMultiRingTableShowsOneRecordPerRing()
		{
			// The first 72pt column is fixed, and each of the three dynamic columns takes one
			// record.
			string template = ReportFiles.Template(Query,
				"<section type=\"ReportHeader\" query=\"default\"><table width=\"288\" widths=\"72;72;72;72\" fixedColumns=\"1\" dynamicColumns=\"1\">"
				+ Row("12", "Ring", "<d f=\"RING\" />", "<d f=\"RING\" />", "<d f=\"RING\" />")
				+ Row("12", "Pop <d f=\"POP\" summary=\"sum\" />", "<d f=\"POP\" />", "<d f=\"POP\" />", "<d f=\"POP\" />")
				+ "</table></section>");
			var data = ReportFiles.Data("t", new object[] { "RING", "POP" },
				new object[] { "1 mile", 10 }, new object[] { "3 miles", 30 }, new object[] { "5 miles", 50 }, new object[] { "7 miles", 70 });

			// The assertion compares squeezed lines, since the table's columns are padded.
			var lines = ReportFiles.RenderPages(template, data).Single();

			// the fourth record goes into a second copy of the table, whose other rings stay empty
			Assert.Equal(new[] { "Ring 1 mile 3 miles 5 miles", "Pop 90 10 30 50", "Ring 7 miles", "Pop 70 70" }, lines.Select(Squeeze));
		}

		[Fact]
		public void AutoSizedRowsGrowToTheirText()
		{
			// The text is 30 repetitions of "words", far wider than the 72pt column.
			string text = string.Join(" ", Enumerable.Repeat("words", 30));
			string template = ReportFiles.Template(Query,
				"<section type=\"Details\" query=\"default\"><table width=\"288\" widths=\"72;216\" autoSizeRows=\"1\">"
				+ Row("12", "<d f=\"T\" />", "short") + "</table></section>");
			var data = ReportFiles.Data("t", new object[] { "T" }, new object[] { text }, new object[] { "x" });

			string html;
			// The zip format is unpacked to read row heights from its main.html.
			using (var zip = new ZipArchive(new MemoryStream(ReportFiles.RenderBytes(template, data, "zip"))))
			using (var reader = new StreamReader(zip.GetEntry("main.html").Open()))
			{
				// A leading byte order mark is stripped before the text is parsed as XML.
				html = reader.ReadToEnd().TrimStart('\uFEFF');
			}
			// This expects each tr's style to hold only a height, such as "height:12pt". Splitting
			// at ':' and 'p' gives "height", "12" and "t", so index 1 is the number.
			var heights = XDocument.Parse(html).Descendants("tr")
				.Select(tr => double.Parse(((string)tr.Attribute("style")).Split(':', 'p')[1], System.Globalization.CultureInfo.InvariantCulture)).ToArray();

			Assert.True(heights[0] > 60, "the long text needs several lines: " + heights[0]);
			// The short record keeps the row's declared 12pt.
			Assert.Equal(12, heights[1]);
		}

		private static string Squeeze(string line)
		{
			// Runs of spaces become one space, and spaces at either end are dropped.
			return string.Join(" ", line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
		}
	}
}
