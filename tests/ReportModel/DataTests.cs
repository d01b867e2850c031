/*
 * Tests the report data model in three ways. First, data loaded from a hand-written data.xml is
 * queried with a sample template's join, grouping and sorting. Second, hand-built queries join
 * rows by position, sort as numbers or as text, cap the row count and meet missing tables. Third,
 * a data source is saved to a folder and loaded back. Each test instance works in its own
 * temporary folder, which Dispose deletes if it was created.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using dalraRa.ReportingCoreBase;
using Xunit;

namespace dalraRa.Tests.ReportModel
{
	public class DataTests : IDisposable
	{
		private readonly string folder = Path.Combine(Path.GetTempPath(), "rd-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			if (Directory.Exists(folder)) Directory.Delete(folder, true);
		}

		/// <summary>
		/// data.xml as the runtime's ReportDataXmlWriter writes it: report info, then the DataSet
		/// with its schema inline.
		/// </summary>
		private FileBasedFileContainer WriteDataFolder()
		{
			var data = new DataSet("ReportData");
			var areas = data.Tables.Add("areas");
			areas.Columns.Add("AREA_ID", typeof(string));
			areas.Columns.Add("NAME", typeof(string));
			areas.Columns.Add("REGION", typeof(string));
			areas.Columns.Add("POP", typeof(int));
			areas.Rows.Add("1", "Alton", "North", 900);
			areas.Rows.Add("2", "Brent", "South", 1500);
			areas.Rows.Add("3", "Crewe", "North", 2500);
			areas.Rows.Add("4", "Derby", "South", 700);
			areas.Rows.Add("5", "Epsom", "North", 1200);
			var stats = data.Tables.Add("stats");
			stats.Columns.Add("AREA_ID", typeof(string));
			stats.Columns.Add("INCOME", typeof(double));
			stats.Columns.Add("HH", typeof(int));
			// Stats rows come in another order than the areas, and area 4 has none, so incomes
			// only line up with names if the join matches AREA_ID values.
			stats.Rows.Add("3", 51000.5, 1000);
			stats.Rows.Add("1", 42000.25, 400);
			stats.Rows.Add("2", 38000.0, 600);
			stats.Rows.Add("5", 47000.0, 500);

			Directory.CreateDirectory(folder);
			var settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true, NewLineOnAttributes = true };
			using (var w = XmlWriter.Create(Path.Combine(folder, "data.xml"), settings))
			{
				w.WriteStartElement("Report");
				w.WriteStartElement("ReportInfo");
				// ReportTitle ends up as the data's Subtitle and ReportName as its Title, as the
				// first test asserts.
				w.WriteElementString("ReportTitle", "Site 12");
				w.WriteElementString("ReportName", "Population Summary");
				w.WriteElementString("TemplateName", "pop");
				w.WriteElementString("DataPath", "areas");
				w.WriteElementString("ReportType", "Standard");
				w.WriteElementString("ReportTitle2", "Rings");
				w.WriteElementString("ChartImageFormat", "jpg");
				w.WriteElementString("ChartImageDpi", "150");
				// SITE_NAME is given as a text object and as a report variable with different
				// text; the data's Variables must take the ReportVariables value, Main Street.
				w.WriteStartElement("TextObjects");
				w.WriteStartElement("TextObject");
				w.WriteAttributeString("name", "SITE_NAME");
				w.WriteAttributeString("progName", "SITE_NAME");
				w.WriteAttributeString("text", "from template");
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteStartElement("ReportVariables");
				w.WriteStartElement("ReportVariable");
				w.WriteAttributeString("name", "SITE_NAME");
				w.WriteAttributeString("progName", "SITE_NAME");
				w.WriteAttributeString("text", "Main Street");
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteStartElement("ReportData");
				// The schema is written inline so column types survive the reload; POP must come
				// back as DataType.Integer.
				data.WriteXml(w, XmlWriteMode.WriteSchema);
				w.WriteEndElement();
				w.WriteEndElement();
			}
			return new FileBasedFileContainer(folder);
		}

		[Fact]
		public void DataReadFromDataXmlIsQueriedWithTheTemplatesJoinGroupAndSort()
		{
			// The sample template's first query supplies the join, grouping and sort that the
			// records below are checked against.
			var template = new ReportTemplateInfo { TemplateDirectory = TemplateTests.SampleTemplate(folder) }.GetTemplate();
			var data = new ReportTemplateInfo { DataDirectory = WriteDataFolder() }.GetData();

			Assert.Equal("Population Summary", data.Title);
			Assert.Equal("Site 12", data.Subtitle);
			Assert.Equal("Rings", data.Subtitle2);
			Assert.Equal(150, data.ChartImageDpi);
			Assert.Equal("Main Street", data.Variables["SITE_NAME"]);
			Assert.Equal(DataType.Integer, data.Tables["areas"].Columns["POP"].Type);

			// Grouped by region (North first, as it comes first), each region sorted by population
			// descending; Derby has no stats row and keeps its record.
			var records = data.QueryData(template.Queries[0]).ToArray();
			Assert.Equal(new[] { "Crewe", "Epsom", "Alton", "Brent", "Derby" },
				records.Select(r => r.GetValue(new FieldReference("NAME"))));
			Assert.Equal(new object[] { 51000.5, 47000.0, 42000.25, 38000.0, null },
				records.Select(r => r.GetValue(new FieldReference("stats", "INCOME"))));
			// HH is not qualified by a table, yet it is found in the joined stats table, since
			// areas has no such column.
			Assert.Equal("stats", records[0].GetColumn(new FieldReference("HH")).Table.Name);
			// Derby has no stats row, so the joined column is absent for it rather than present
			// with a null value.
			Assert.False(records[4].HasColumn(new FieldReference("stats", "HH")));
		}

		[Fact]
		public void QueryJoinsByPositionWithoutKeysAndHonoursLimitAndSortDataType()
		{
			var data = new ReportDataSource();
			var codes = new ReportDataTable("codes");
			codes.Columns.AddNew("CODE", DataType.String);
			foreach (var code in new[] { "10", "9", "100" })
			{
				var row = codes.NewRow();
				row.SetValue("CODE", code);
				row.Store();
			}
			var names = new ReportDataTable("names");
			names.Columns.AddNew("NAME", DataType.String);
			foreach (var name in new[] { "ten", "nine" })
			{
				var row = names.NewRow();
				row.SetValue("NAME", name);
				row.Store();
			}
			data.Tables.Add(codes.Name, codes);
			data.Tables.Add(names.Name, names);

			var query = new ReportDataQuery { Table = "codes" };
			// No keys are given, so rows pair by position: 10 with ten, 9 with nine, and 100 with
			// nothing.
			query.Joins.Add(new DataJoin { Table = "names" });
			// A join to a table that does not exist does not stop the query, as the assertions
			// below show.
			query.Joins.Add(new DataJoin { Table = "missing" });
			query.Sortings.Add(new Sorting { Field = new FieldReference("CODE"), DataType = "number" });
			Func<string[]> codesInOrder = () => data.QueryData(query).Select(r => (string)r.GetValue(new FieldReference("CODE"))).ToArray();

			Assert.Equal(new[] { "9", "10", "100" }, codesInOrder());
			// The pairing is made before sorting: after the numeric sort, 9 still carries nine and
			// 100 has no name.
			Assert.Equal(new object[] { "nine", "ten", null }, data.QueryData(query).Select(r => r.GetValue(new FieldReference("names", "NAME"))));
			query.Sortings[0].DataType = "text";
			// As text, the strings compare character by character, so 100 sorts before 9.
			Assert.Equal(new[] { "10", "100", "9" }, codesInOrder());
			query.MaxRowCount = 2;
			// The cap applies after sorting, keeping the first two of 10, 100 and 9.
			Assert.Equal(new[] { "10", "100" }, codesInOrder());
			query.Table = "unknown";
			// An unknown main table gives no records rather than an exception.
			Assert.Empty(data.QueryData(query));
		}

		[Fact]
		public void SavedDataLoadsBackWithFilesCultureAndTextInNumericColumns()
		{
			var image = FileSource.Create("map.png", new byte[] { 1, 2, 3 });
			var data = new ReportDataSource { Title = "T", Culture = new CultureInfo("de-DE") };
			// Save writes into this folder, and Load reads the same folder back through a new
			// container.
			data.Directory = new FileBasedFileContainer(folder);
			data.Variables["V"] = "x";
			var table = new ReportDataTable("maps");
			table.Columns.AddNew("ID", DataType.Numeric);
			table.Columns.AddNew("IMAGE", DataType.File);
			table.Columns.AddNew("SIZE", DataType.Double);
			var row = table.NewRow();
			// Text in a Numeric column must come back as the same string, not be converted or
			// dropped.
			row.SetValue("ID", "Main Street 1");
			row.SetValue("IMAGE", image);
			row.SetValue("SIZE", 2.5);
			row.Store();
			data.Tables.Add(table.Name, table);
			data.Save();

			var loaded = ReportDataSource.Load(new FileBasedFileContainer(folder));
			Assert.Equal("T", loaded.Title);
			Assert.Equal("de-DE", loaded.Culture.Name);
			Assert.Equal("x", loaded.Variables["V"]);
			var loadedRow = loaded.Tables["maps"].Rows.Single();
			Assert.Equal("Main Street 1", loadedRow.GetValue("ID"));
			Assert.Equal(2.5, loadedRow.GetValue("SIZE"));
			var file = (FileSource)loadedRow.GetValue("IMAGE");
			// The file's bytes are compared after the reload, not just its presence in the row.
			Assert.Equal(new byte[] { 1, 2, 3 }, file.ReadAllBytes());
			Assert.Equal(DataType.File, loaded.Tables["maps"].Columns["IMAGE"].Type);
		}
	}
}
