// Stand-in for the portal and the online report service (stubs/PortalServer, see README): a report
// (a title, header lines and a table) written as pdf, xlsx, html, csv or zip.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace PortalServer
{
	/// <summary>
	/// Writes only a title, header lines and a plain table of the row values, and takes no layout
	/// from any report template; the online report service instead renders the report as its
	/// template lays it out.
	/// </summary>
	internal class ReportDocument
	{
		public static readonly string[] Formats = { "pdf", "xlsx", "html", "csv", "zip" };

		private const int LineWidth = 95, LinesPerPage = 60;

		public string Title;
		public readonly List<string> Header = new List<string>();
		public readonly List<string> Columns = new List<string>();
		/// <summary>The rows, by column name; a value is a string or a double.</summary>
		public readonly List<Dictionary<string, object>> Rows = new List<Dictionary<string, object>>();

		public void AddRow(Dictionary<string, object> row)
		{
			Columns.AddRange(row.Keys.Where(key => !Columns.Contains(key)).ToList());
			Rows.Add(row);
		}

		public byte[] Write(string format)
		{
			switch (format)
			{
				case "pdf": return Pdf();
				case "xlsx": return Xlsx();
				case "html": return Encoding.UTF8.GetBytes(Html());
				case "csv": return Encoding.UTF8.GetBytes(Csv());
				case "zip": return Zip(new KeyValuePair<string, byte[]>("report.html", Encoding.UTF8.GetBytes(Html())));
				default: throw new PortalException(400, "Report format '" + format + "' is not supported.");
			}
		}

		private static string Text(object value)
		{
			return value is double ? ((double)value).ToString("0.######", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
		}

		private IEnumerable<string[]> Table()
		{
			yield return Columns.ToArray();
			foreach (var row in Rows)
				yield return Columns.Select(column => row.ContainsKey(column) ? Text(row[column]) : "").ToArray();
		}

		private string Csv()
		{
			var csv = new StringBuilder();
			foreach (string[] cells in new[] { Title }.Concat(Header).Select(line => new[] { line }).Concat(Table()))
				csv.Append(string.Join(",", cells.Select(c => c.IndexOfAny(new[] { ',', '"', '\n' }) < 0 ? c : "\"" + c.Replace("\"", "\"\"") + "\""))).Append("\r\n");
			return csv.ToString();
		}

		private string Html()
		{
			var html = new StringBuilder("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(Title) + "</title></head><body>\n");
			html.Append("<h1>").Append(WebUtility.HtmlEncode(Title)).Append("</h1>\n");
			foreach (string line in Header)
				html.Append("<p>").Append(WebUtility.HtmlEncode(line)).Append("</p>\n");
			html.Append("<table border=\"1\">\n");
			string cell = "th";
			foreach (string[] cells in Table())
			{
				html.Append("<tr>").Append(string.Concat(cells.Select(c => "<" + cell + ">" + WebUtility.HtmlEncode(c) + "</" + cell + ">"))).Append("</tr>\n");
				cell = "td";
			}
			return html.Append("</table>\n</body></html>\n").ToString();
		}

		private byte[] Xlsx()
		{
			XNamespace main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
			const string package = "http://schemas.openxmlformats.org/package/2006/", office = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
			var rows = new[] { new object[] { Title } }.Concat(Header.Select(line => new object[] { line })).Concat(new[] { new object[0] })
				.Concat(new[] { Columns.Cast<object>().ToArray() })
				.Concat(Rows.Select(row => Columns.Select(column => row.ContainsKey(column) ? row[column] : null).ToArray()));
			var sheet = new XElement(main + "worksheet", new XElement(main + "sheetData", rows.Select(row => new XElement(main + "row",
				row.Select(value => value is double
					? new XElement(main + "c", new XElement(main + "v", Text(value)))
					: new XElement(main + "c", new XAttribute("t", "inlineStr"), new XElement(main + "is", new XElement(main + "t", Text(value)))))))));
			Func<string, string, string> relationship = (type, target) => "<Relationships xmlns=\"" + package + "relationships\"><Relationship Id=\"rId1\" Type=\"" + office + "/" + type + "\" Target=\"" + target + "\"/></Relationships>";
			return Zip(
				Part("[Content_Types].xml", "<Types xmlns=\"" + package + "content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>"
					+ "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>"
					+ "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>"),
				Part("_rels/.rels", relationship("officeDocument", "xl/workbook.xml")),
				Part("xl/workbook.xml", "<workbook xmlns=\"" + main + "\" xmlns:r=\"" + office + "\"><sheets><sheet name=\"Report\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>"),
				Part("xl/_rels/workbook.xml.rels", relationship("worksheet", "worksheets/sheet1.xml")),
				Part("xl/worksheets/sheet1.xml", sheet.ToString(SaveOptions.DisableFormatting)));
		}

		/// <summary>A PDF of the report's lines in a fixed-width font, 60 lines a page.</summary>
		private byte[] Pdf()
		{
			var table = Table().ToList();
			int[] widths = Columns.Select((c, i) => table.Max(cells => cells[i].Length)).ToArray();
			var lines = new[] { Title }.Concat(Header).Concat(new[] { "" })
				.Concat(table.Select(cells => string.Join("  ", cells.Select((c, i) => c.PadRight(widths[i]))).TrimEnd()))
				.Select(line => line.Length > LineWidth ? line.Substring(0, LineWidth) : line).ToList();
			int pageCount = (lines.Count + LinesPerPage - 1) / LinesPerPage;
			var objects = new List<string>
			{
				"<< /Type /Catalog /Pages 2 0 R >>",
				"<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, pageCount).Select(i => (4 + 2 * i) + " 0 R")) + "] /Count " + pageCount + " >>",
				"<< /Type /Font /Subtype /Type1 /BaseFont /Courier >>",
			};
			for (int page = 0; page < pageCount; page++)
			{
				string stream = "BT /F1 9 Tf 36 806 Td 12 TL\n"
					+ string.Concat(lines.Skip(page * LinesPerPage).Take(LinesPerPage).Select(line => "(" + PdfText(line) + ") Tj T*\n")) + "ET";
				objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * page) + " 0 R >>");
				objects.Add("<< /Length " + stream.Length + " >>\nstream\n" + stream + "\nendstream");
			}
			var pdf = new StringBuilder("%PDF-1.4\n");
			var offsets = new List<int>();
			for (int i = 0; i < objects.Count; i++)
			{
				offsets.Add(pdf.Length);
				pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
			}
			int xref = pdf.Length;
			pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
			foreach (int offset in offsets)
				pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
			pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
			return Encoding.ASCII.GetBytes(pdf.ToString());
		}

		private static string PdfText(string line)
		{
			return new string(line.Select(c => c < 32 || c > 126 ? '?' : c).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
		}

		private static KeyValuePair<string, byte[]> Part(string name, string xml)
		{
			return new KeyValuePair<string, byte[]>(name, Encoding.UTF8.GetBytes(xml));
		}

		private static byte[] Zip(params KeyValuePair<string, byte[]>[] entries)
		{
			using (var buffer = new MemoryStream())
			{
				using (var zip = new ZipArchive(buffer, ZipArchiveMode.Create, true))
					foreach (var entry in entries)
						using (var stream = zip.CreateEntry(entry.Key).Open())
							stream.Write(entry.Value, 0, entry.Value.Length);
				return buffer.ToArray();
			}
		}
	}
}
