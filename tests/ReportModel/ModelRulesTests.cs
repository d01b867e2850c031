/*
 * Checks the report model's rules in memory: how triggers choose a case for a record, how values
 * pass down the template tree while styles stay on their own element, how overlapping merges and
 * ring counts shape a table, and how one call rewrites the field references of a whole tree. The
 * Record helper builds the single-row data that the trigger tests read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using dalraRa.ReportingCoreBase;
using Xunit;

namespace dalraRa.Tests.ReportModel
{
	public class ModelRulesTests
	{
		/// <summary>
		/// Builds a one-row record from name/value pairs at even and odd positions, so the array
		/// needs an even length. Every column is typed Double, and Store runs before the row is
		/// wrapped.
		/// </summary>
		private static DataRecord Record(params object[] nameValues)
		{
			var table = new ReportDataTable("t");
			var row = table.NewRow();
			for (int i = 0; i < nameValues.Length; i += 2)
			{
				table.Columns.AddNew((string)nameValues[i], DataType.Double);
				row.SetValue((string)nameValues[i], nameValues[i + 1]);
			}
			row.Store();
			return new IndependentTableRow(row);
		}

		[Fact]
		public void TriggersPickTheFirstMatchingCaseElseTheDefault()
		{
			var red = new Setter(StyledElement.ForeColorProperty, Color.Red);
			var one = new OneFieldTrigger(new[]
			{
				new KeyValuePair<string, IEnumerable<Setter>>("=0", new[] { new Setter(FieldObject.ValueProperty, "zero") }),
				new KeyValuePair<string, IEnumerable<Setter>>("[10;20)", new[] { new Setter(FieldObject.ValueProperty, "teen") }),
				new KeyValuePair<string, IEnumerable<Setter>>("<=-5", new[] { red }),
			}) { Field = new FieldReference("V") };
			one.AddDefaultSetter(FieldObject.ValueProperty, new Setter(FieldObject.ValueProperty, "other"));

			// Select returns the chosen case. Its Key is null when only the default applies.
			Func<object, string> key = v => one.Select(Record("V", v)).Key;
			Assert.Equal("=0", key(0.0));
			Assert.Equal("[10;20)", key(10));
			// The interval is half-open, so 20 falls outside [10;20) and no case matches.
			Assert.Null(key(20));
			// The string "-5" still matches "<=-5", since the value is read into the Double
			// column.
			Assert.Equal("<=-5", key("-5"));
			Assert.Null(key(null));

			var field = new FieldObject();
			one.Apply(field, Record("V", 19.5));
			Assert.Equal("teen", field.Value);
			// 3 matches no case, so Apply falls back to the default setter and overwrites the
			// earlier "teen".
			one.Apply(field, Record("V", 3));
			Assert.Equal("other", field.Value);

			var two = Trigger.Create(TriggerType.TwoFields);
			two.Fields = new[] { new FieldReference("A"), new FieldReference("B") };
			two.AddSetter("GL", red);
			// The two-field case keyed "GL" matches A=1, B=-2 but not A=0, B=-2.
			Assert.Equal("GL", two.Select(Record("A", 1, "B", -2)).Key);
			Assert.Null(two.Select(Record("A", 0, "B", -2)).Key);
			// A key outside each trigger type's syntax makes ReadInterval throw FormatException.
			Assert.Throws<FormatException>(() => two.ReadInterval("GX"));
			Assert.Throws<FormatException>(() => one.ReadInterval("~5"));
		}

		[Fact]
		public void ValuesInheritThroughParentsWhileStylesStayLocal()
		{
			var template = new ReportTemplate();
			StyledElement.SetStyle(template, new Style("font-family:'Times New Roman'; font-size:16px; border-top:2pt solid; color:rgb(0,0,255)"));
			var section = new Section();
			template.Sections.Add(section);
			var outer = new Table { ColumnCount = 1, RowCount = 1 };
			section.Table = outer;
			var subtable = new SubtableObject { DataTable = "stats", Subtable = new Table { ColumnCount = 1, RowCount = 1 } };
			outer[0, 0].Content = subtable;
			var cell = subtable.Subtable[0, 0];
			var field = new FieldObject { Field = new FieldReference("HH") };
			cell.Content = field;

			// The field names only HH, yet it reads as stats.HH: the table comes from the
			// enclosing subtable's DataTable, while the field's own DataTable stays unset.
			Assert.Equal("stats.HH", field.Field.ToString());
			Assert.Same(ReportProperty.UnsetValue, field.GetLocalValue(FieldObject.DataTableProperty));
			Assert.Equal("Times New Roman", cell.FontFamily);
			// This value comes from the template style: 16px at 0.75pt per pixel gives 12pt.
			Assert.Equal(12f, cell.FontSize);
			Assert.Equal(Color.Blue.ToArgb(), cell.ForeColor.ToArgb());
			// The template's top border is not inherited, so the cell has no border and no style
			// of its own.
			Assert.Equal(new Thick(0), cell.Border);
			Assert.True(StyledElement.GetStyle(cell).IsEmpty);
			Assert.Same(template, subtable.Subtable.Section.ReportTemplate);
			// Reading the style back normalizes it: quotes are dropped, px becomes pt, rgb()
			// becomes hex, and the properties come out in a fixed order.
			Assert.Equal("font-family:Times New Roman; font-size:12pt; color:#0000FF; border-top:2pt solid", StyledElement.GetStyle(template).ToString());

			// Clone copies deeply. Renaming the copied field leaves the original as HH, and the
			// copy still takes its table from the copied subtable.
			var copy = (Section)section.Clone();
			var copiedField = (FieldObject)((SubtableObject)copy.Table[0, 0].Content).Subtable[0, 0].Content;
			copiedField.Field = new FieldReference("INCOME");
			Assert.Equal("HH", field.Field.Name);
			Assert.Equal("stats", copiedField.Field.Table);
		}

		[Fact]
		public void MergingOverAnEarlierMergeUndoesItAndRingsSizeTheColumns()
		{
			var table = new Table { ColumnCount = 3, RowCount = 3 };
			table.MergeCells(0, 0, 2, 2);
			// The second merge overlaps the first, so the first is undone and (0,0) goes back to a
			// single cell.
			table.MergeCells(1, 1, 2, 2);
			Assert.Equal(MergeState.None, table.GetMergeState(0, 0));
			Assert.Equal(1, table[0, 0].ColumnSpan);
			Assert.Equal(MergeState.Owner, table.GetMergeState(1, 1));
			Assert.Equal(MergeState.Dependent, table.GetMergeState(2, 2));
			// Asking for more columns than remain from column 2 leaves the cell's span at 1.
			table.MergeCells(2, 0, 5, 1);
			Assert.Equal(1, table[2, 0].ColumnSpan);

			var clone = (Table)table.Clone();
			// Unmerging in the clone leaves the original table's merge as it was.
			clone.Unmerge(clone[2, 2]);
			Assert.Equal(MergeState.Dependent, table.GetMergeState(2, 2));
			Assert.Equal(MergeState.None, clone.GetMergeState(1, 1));

			var rings = new Table { Type = TableType.MultiRing, FixedColumnCount = 2, DynamicColumnCount = 3 };
			// The column count follows from the ring count: 2 fixed columns plus 3 dynamic columns
			// per ring times 4 rings gives 14.
			rings.RingCount = 4;
			Assert.Equal(14, rings.ColumnCount);
		}

		[Fact]
		public void UpdateFieldsRewritesEveryFieldOfTheTree()
		{
			var section = new Section { Table = new Table { ColumnCount = 2, RowCount = 1 } };
			var field = new FieldObject { Field = new FieldReference("a", "X") };
			// Setting EqualToZeroString gives the field a one-field trigger on its own field,
			// which the last assertion checks after the rewrite.
			field.EqualToZeroString = "-";
			field.Script = "[a.X] + [Y]";
			section.Table[0, 0].Content = field;
			var chart = new ChartObject();
			chart.Series.Add(new ChartSeries { CaptionField = new FieldReference("a", "NAME") });
			chart.Series[0].Points.Add(new ChartPoint { Field = new FieldReference("b", "POP") });
			section.Table[1, 0].Content = chart;

			// The mapping receives each reference and returns its replacement. Here every table
			// becomes "new" and the names stay.
			TreeHelper.UpdateFields(section, f => new FieldReference("new", f.Name));

			// References inside scripts are rewritten too, including the unqualified [Y].
			Assert.Equal("[new.X] + [new.Y]", field.Script);
			Assert.Equal(new[] { "new.NAME", "new.POP" }, chart.GetUsedFields().Select(f => f.ToString()).OrderBy(s => s));
			Assert.Equal("new.X", ((OneFieldTrigger)field.Trigger).Field.ToString());
		}
	}
}
