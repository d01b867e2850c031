using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using dalraRa.ReportingCore;
using dalraRa.ReportingCoreBase;

namespace dalraRa.Tests.Reporting
{
	/// <summary>
	/// Report inputs for the tests: the start's sample, or a report.xml and data rows made by the
	/// test, handed to ReportingWrapper as the host does.
	/// </summary>
	internal static class ReportFiles
	{
		public static string Samples
		{
			get
			{
				var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
				while (!File.Exists(Path.Combine(dir.FullName, "dalraRa.sln")))
				{
					dir = dir.Parent;
				}
				return Path.Combine(dir.FullName, "examples", "ReportHost", "samples");
			}
		}

		public static void AddFolder(string folder, Action<string, byte[]> addFile)
		{
			foreach (var path in Directory.GetFiles(folder))
			{
				addFile(Path.GetFileName(path), File.ReadAllBytes(path));
			}
		}

		public static byte[] RenderSample(string format)
		{
			var wrapper = new ReportingWrapper();
			wrapper.SetCurrentDate("2024-03-31");
			AddFolder(Path.Combine(Samples, "report"), (name, bytes) => wrapper.AddFile(name, bytes, FileType.Static));
			AddFolder(Path.Combine(Samples, "report-data"), (name, bytes) => wrapper.AddFile(name, bytes, FileType.Dynamic));
			return wrapper.CreateReport(format);
		}

		/// <summary>
		/// A report.xml on a 288pt x 216pt page without margins around the given queries and
		/// sections.
		/// </summary>
		public static string Template(string queries, string sections)
		{
			return "<report version=\"10.1\" pagesize=\"288x216\" left=\"0\" top=\"0\" right=\"0\" bottom=\"0\">"
				+ "<queries>" + queries + "</queries><def style=\"font-family:Arial; font-size:9pt\" />" + sections + "</report>";
		}

		/// <summary>
		/// data.xml with one table whose columns take their types from the first values; the
		/// first row holds the column names.
		/// </summary>
		public static byte[] Data(string table, params object[][] rows)
		{
			return Data(Tuple.Create(table, rows));
		}

		public static byte[] Data(params Tuple<string, object[][]>[] tables)
		{
			var data = new ReportDataSource { Title = "Title", Culture = new System.Globalization.CultureInfo("en-US") };
			foreach (var table in tables)
			{
				var rows = table.Item2;
				var dataTable = new ReportDataTable(table.Item1);
				var names = rows[0].Cast<string>().ToArray();
				for (int c = 0; c < names.Length; c++)
				{
					object sample = rows.Skip(1).Select(r => r[c]).FirstOrDefault(v => v != null);
					dataTable.Columns.AddNew(names[c], sample is string || sample == null ? DataType.String : sample is int ? DataType.Integer : DataType.Double);
				}
				foreach (var values in rows.Skip(1))
				{
					var row = dataTable.NewRow();
					for (int c = 0; c < names.Length; c++)
					{
						row.SetValue(names[c], values[c]);
					}
					row.Store();
				}
				data.Tables.Add(dataTable);
			}
			var stream = new MemoryStream();
			data.WriteXml(stream);
			return stream.ToArray();
		}

		public static byte[] RenderBytes(string template, byte[] data, string format)
		{
			var wrapper = new ReportingWrapper();
			wrapper.AddFile("report.xml", Encoding.UTF8.GetBytes(template), FileType.Static);
			wrapper.AddFile("data.xml", data, FileType.Dynamic);
			return wrapper.CreateReport(format);
		}

		public static string Render(string template, byte[] data, string format)
		{
			return Encoding.UTF8.GetString(RenderBytes(template, data, format)).TrimStart('\uFEFF');
		}

		/// <summary>
		/// The pages of console output, each as its lines.
		/// </summary>
		public static string[][] RenderPages(string template, byte[] data)
		{
			return Render(template, data, "console").Split('\f')
				.Select(page => page.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray())
				.ToArray();
		}
	}
}
