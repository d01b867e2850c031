/*
 * Reads, writes and rereads HTMLext report templates. A sample folder is built under a temporary
 * folder for each test, read into a ReportTemplate, written back by HTMLextWriter and loaded
 * again. Describe turns each model into text, so two models compare as strings. Further tests feed
 * small XML documents through an in-memory container to check which input the reader refuses,
 * which it skips, and the default query it builds for files without queries.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using dalraRa.ReportingCoreBase;
using Xunit;

namespace dalraRa.Tests.ReportModel
{
	public class TemplateTests : IDisposable
	{
		/// <summary>
		/// The name is fresh for each instance. xUnit creates one instance per test, so tests do
		/// not share files, and Dispose removes the folder with everything below it.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), "rm-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			if (Directory.Exists(folder)) Directory.Delete(folder, true);
		}

		/// <summary>
		/// The sample template folder: report.xml from tests/data and the image it shows.
		/// </summary>
		internal static FileBasedFileContainer SampleTemplate(string folder)
		{
			// The source is looked up beside the test assembly, so the data file must be copied to
			// the output folder.
			var source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "reportmodel", "report.xml");
			var container = new FileBasedFileContainer(Path.Combine(folder, "template"));
			container.Copy(source, "report.xml");
			// The writer is later checked to carry this file over by name.
			container.WriteAllBytes("logo.png", new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' });
			return container;
		}

		[Fact]
		public void TemplateWrittenBackByTheWriterReadsAsTheSameModel()
		{
			// Loading goes through ReportTemplateInfo, which is given only the template folder.
			var original = new ReportTemplateInfo { TemplateDirectory = SampleTemplate(folder) }.GetTemplate();

			var details = original.Sections.Single(s => s.Type == SectionType.Details);
			var table = details.Table;
			// The sample's top-left cell owns a merge that covers (0,1) and (3,0).
			Assert.Equal(MergeState.Owner, table.GetMergeState(0, 0));
			Assert.Equal(MergeState.Dependent, table.GetMergeState(0, 1));
			Assert.Equal(MergeState.Dependent, table.GetMergeState(3, 0));
			Assert.Equal(new System.Drawing.Size(2000, 600), table[0, 0].Size);
			var subtable = (SubtableObject)original.Sections.Last().Table[0, 0].Content;
			Assert.Equal("stats.HH", ((FieldObject)subtable.Subtable[0, 0].Content).Field.ToString());
			Assert.Equal("n/a", ((FieldObject)table[1, 0].Content).LessThanZeroString);

			var copy = new FileBasedFileContainer(Path.Combine(folder, "copy"));
			// A second, separately loaded template is written, so the original model stays as it
			// was read for the comparison below.
			new HTMLextWriter(copy).Write(new ReportTemplateInfo { TemplateDirectory = SampleTemplate(folder) }.GetTemplate());
			var written = File.ReadAllText(Path.Combine(copy.Directory, "report.xml"));
			Assert.Contains("type=\"Details\"", written);
			// Files beside report.xml, like the logo, are copied along.
			Assert.True(copy.Contains("logo.png"));

			var reread = new ReportTemplate();
			reread.Load(copy);
			// Equal descriptions mean the round trip lost nothing that Describe prints.
			Assert.Equal(Describe(original), Describe(reread));
		}

		[Theory]
		[InlineData("<HTMLextReport version=\"ten\"/>")]
		[InlineData("<HTMLextReport version=\"10.1\"><section type=\"Details\"><table width=\"10\" widths=\"10\"><tr height=\"5\">"
			+ "<td><trigger type=\"Colour\"/>x</td></tr></table></section></HTMLextReport>")]
		public void ReaderRejectsABadVersionAndAnUnknownTriggerType(string xml)
		{
			// ThrowsAny also accepts subclasses of ArgumentException, so a more specific exception
			// from either input passes.
			Assert.ThrowsAny<ArgumentException>(() => Read(xml));
		}

		[Fact]
		public void ReaderSkipsUnknownElementsAndBuildsTheDefaultQueryOfOldFiles()
		{
			// blink, marquee and foo are unknown elements, which the reader passes over at
			// template, cell and section level.
			var template = Read("<HTMLextReport version=\"10.0\" mainTable=\"areas\" sort=\"POP\" group=\"REGION\"><blink/>"
				+ "<section type=\"Details\"><table width=\"10\" widths=\"10\"><tr height=\"5\"><td><marquee/>x</td></tr></table><foo/></section>"
				+ "</HTMLextReport>");

			var cell = template.Sections.Single().Table[0, 0];
			Assert.Equal("x", ((TextObject)cell.Content).Text);
			// A file without queries gets one query named default, built from mainTable. Sort and
			// group are qualified with that table, and the query gets a join to images.
			var query = template.Queries.Single();
			Assert.Equal("default", query.Name);
			Assert.Equal("areas.REGION", query.GroupBy.Single().ToString());
			Assert.Equal("areas.POP", query.Sortings.Single().Field.ToString());
			Assert.Equal("images", query.Joins.Single().Table);

			// Without sort and group the default query has neither; a cell holding only a trigger
			// leaves the next cell its own text.
			var old = Read("<HTMLextReport version=\"10.0\" mainTable=\"areas\"><section type=\"Details\"><table width=\"20\" widths=\"10;10\"><tr height=\"5\">"
				+ "<td><trigger type=\"OneField\" field=\"areas.POP\"><default><setter property=\"ForeColor\" value=\"#000000\"/></default></trigger></td><td>y</td></tr></table></section></HTMLextReport>");
			Assert.Empty(old.Queries.Single().GroupBy);
			Assert.Equal("y", ((TextObject)old.Sections.Single().Table[1, 0].Content).Text);
		}

		private static ReportTemplate Read(string xml)
		{
			// The file lives only in memory, so these reads touch no disk.
			var directory = new InMemoryFileContainer();
			directory.AddFile("report.xml", Encoding.UTF8.GetBytes(xml));
			var template = new ReportTemplate();
			template.Load(directory);
			return template;
		}

		/// <summary>
		/// A text form of everything the model holds, for comparing two models.
		/// </summary>
		internal static string Describe(ReportTemplate t)
		{
			// Each part of the model becomes one line of its settings, in model order, so any
			// difference in value or order shows as a differing string.
			var s = new StringBuilder();
			var p = t.PageSetup;
			s.AppendLine($"template {t.Version} {t.MainTable} {t.Compatibility} {p.Size} {p.Width}x{p.Height} {p.Landscape} {p.Margin} {t.LineSpacing} {StyledElement.GetStyle(t)} {t.GetValue(TableCell.AlignProperty)}");
			foreach (var q in t.Queries)
			{
				// Joins print as table:key=to, with multi-field keys joined by plus signs.
				s.AppendLine($"query {q.Name} {q.Table} {string.Join(",", q.GroupBy)} {q.MaxRowCount} "
					+ string.Join(",", q.Sortings.Select(o => o.Field + " " + o.Order)) + " "
					+ string.Join(",", q.Joins.Select(j => j.Table + ":" + string.Join("+", j.Key) + "=" + string.Join("+", j.To))));
			}
			foreach (var section in t.Sections)
			{
				s.AppendLine($"section {section.Type} {section.Level} {section.Query} {section.Height} {section.PageBreakBefore} {section.PageBreakAfter} {section.Suppress} "
					+ $"{section.TopLine} {section.TopLineThickness} {section.TopLineColor.ToArgb()} {section.BottomLine}");
				// A section may have no table, and its free objects follow either way.
				if (section.Table != null) DescribeTable(s, section.Table);
				foreach (var obj in section.Objects) DescribeContent(s, obj);
			}
			return s.ToString();
		}

		private static void DescribeTable(StringBuilder s, Table table)
		{
			// Column widths and row heights end the line; a suppressed row's height is followed by
			// s.
			s.AppendLine($"table {table.Type} {table.Left} {table.Top} {table.AutoSizeRows} {table.AlternatingStyle} {table.Orientation} {StyledElement.GetStyle(table)} "
				+ string.Join(";", table.Columns.Select(c => c.Width)) + " " + string.Join(";", table.Rows.Select(r => r.Height + (r.IsSuppressed ? "s" : ""))));
			for (int r = 0; r < table.RowCount; r++)
			{
				for (int c = 0; c < table.ColumnCount; c++)
				{
					var cell = table[c, r];
					// Local values are read, not effective ones, so a value inherited from a
					// parent is not counted again on every cell.
					s.AppendLine($"cell {c},{r} {table.GetMergeState(c, r)} {cell.ColumnSpan}x{cell.RowSpan} {cell.GetLocalValue(TableCell.AlignProperty)} {cell.GetLocalValue(TableCell.VAlignProperty)} "
						+ $"{cell.Indent} {cell.Name} {cell.AutoSuppress} {cell.LocalStyle}");
					DescribeTrigger(s, cell.Trigger);
					DescribeContent(s, cell.Content);
				}
			}
		}

		private static void DescribeTrigger(StringBuilder s, Trigger trigger)
		{
			if (trigger == null) return;
			// The default case is appended after the switch's own cases, so its setters are
			// compared too.
			s.AppendLine($"trigger {trigger.Type} {string.Join(",", trigger.Fields)} "
				+ string.Join(" ", trigger.Switch.Concat(new[] { trigger.Switch.Default })
					.Select(c => c.Key + ":" + string.Join(",", c.Setters.Select(x => x.Property.Name + "=" + Value(x.Value))))));
		}

		private static string Value(object value)
		{
			// Colours go through Style.ColorToString so they print the same way in both models.
			// Other values use Convert.ToString.
			return value is System.Drawing.Color ? Style.ColorToString((System.Drawing.Color)value) : Convert.ToString(value);
		}

		private static void DescribeContent(StringBuilder s, ReportElement content)
		{
			if (content == null) return;
			// Every content line starts with its runtime type name. A type that no case below
			// handles prints only that name.
			s.Append(content.GetType().Name).Append(' ');
			switch (content)
			{
				case FieldObject f:
					s.Append($"{f.Field} {f.Format} {f.SummaryType} {f.Script} {f.LessThanZeroString}");
					// The field's line is ended first. A null trigger adds nothing more.
					DescribeTrigger(s.AppendLine(), f.Trigger);
					return;
				case ExternalObject e:
					s.Append($"{e.Source?.FileName} {e.Left} {e.Top} {e.Width} {e.Height} {e.GetLocalValue(MapImageObject.DataTableProperty)}");
					break;
				case SubtableObject o:
					// Cases that return have already ended their line or handed it to a nested
					// description. The others break to the final AppendLine.
					s.AppendLine(o.DataTable);
					DescribeTable(s, o.Subtable);
					return;
				case TextObject text:
					s.AppendLine();
					foreach (var inline in text.Inlines) DescribeContent(s, inline);
					return;
				case TextInline inline:
					s.Append($"{inline.GetPlainText()} {inline.GetLocalValue(StyledElement.IsBoldProperty)} {inline.GetLocalValue(StyledElement.IsItalicProperty)} {inline.GetLocalValue(StyledElement.IsUnderlinedProperty)}");
					if (inline is HyperlinkObject h) s.Append($" {h.UrlSource} {h.Url} {h.UrlVariable} {h.UrlField}");
					// A TextInline that is also a HyperlinkObject or InlineContainer adds its link
					// settings or its nested content here.
					if (inline is InlineContainer ic) DescribeContent(s.AppendLine(), ic.Content);
					break;
				case CurrentDateObject d:
					s.Append(d.Format);
					break;
				case ReportVariableReference v:
					s.Append(v.VariableName);
					break;
				case ChartObject c:
					// Chart colours use the chart's own ColorToString.
					s.Append($"{c.Type} {c.Name} {c.Width} {c.Height} {ChartObject.ColorToString(c.BackColor)} {c.BarBorders} {c.DataLabels} {c.Transpose} {c.View3D} "
						+ $"{c.ChartTitle.Text} {c.ChartTitle.Align} {c.ChartTitle.LocalStyle} {c.Legend.HasBorder} {c.Legend.LegendPlacement} {c.Legend.PlacementOffset} "
						+ $"{c.XAxis.LabelsAngle} {c.XAxis.Placement} {c.XAxis.Ticks} {c.XAxis.Gridlines} {c.XAxis.Title.Text} {c.YAxis.Title.Text} ");
					foreach (var series in c.Series)
					{
						s.Append($"[{series.Text} {series.CaptionField} {ChartObject.ColorToString(series.Color)} {series.Thickness}: "
							+ string.Join(",", series.Points.Select(x => x.Text + "=" + x.Field + " " + ChartObject.ColorToString(x.Color))) + "]");
					}
					break;
			}
			s.AppendLine();
		}
	}
}
