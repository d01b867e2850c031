/*
 * Holds the tables, variables and report information of a report, and moves them to and from
 * data.xml. ReadXml maps ReportInfo entries to properties and Variables, then reads the first
 * element under ReportData as a DataSet. Each DataSet table becomes a ReportDataTable. String
 * values marked as files become FileSources in Directory. WriteXml reverses this through
 * CreateDataSet, which picks each column's stored type and copies files from other containers into
 * Directory. QueryData builds the records for a query by joining, sorting, grouping and
 * truncating. CompareValues is the one comparison rule used by join keys, sorting and group keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The data of one report: named tables, report variables and the report information
	/// (titles, culture, chart settings). It is kept as data.xml: a Report element holding
	/// ReportInfo and, in ReportData, a DataSet with its schema inline.
	/// </summary>
	public class ReportDataSource
	{
		public const string DataFileName = "data.xml";

		/// <summary>
		/// Marks a string column of the saved DataSet whose values are names of files beside
		/// data.xml.
		/// </summary>
		private const string FileColumnProperty = "DataType";

		public ReportDataSource()
		{
			Tables = new ReportDataTableCollection();
			// Variable names ignore case, so "Title" and "title" overwrite each other.
			Variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			ChartImageFormat = "png";
			ChartImageDpi = 96;
		}

		public ReportDataTableCollection Tables { get; private set; }

		/// <summary>
		/// Report variables and text objects by name.
		/// </summary>
		public IDictionary<string, string> Variables { get; private set; }

		/// <summary>
		/// Where the data is saved; file values are read from and copied to it.
		/// </summary>
		public FileContainer Directory { get; set; }

		public CultureInfo Culture { get; set; }

		public string CurrencyFormat { get; set; }

		public string Title { get; set; }

		public string Subtitle { get; set; }

		public string Subtitle2 { get; set; }

		public string TemplateName { get; set; }

		public string ReportType { get; set; }

		public string ChartImageFormat { get; set; }

		public int ChartImageDpi { get; set; }

		/// <summary>
		/// Reads data.xml from the directory.
		/// </summary>
		public static ReportDataSource Load(FileContainer directory)
		{
			var data = new ReportDataSource();
			data.Directory = directory;
			// Directory is set before ReadXml so that AddTable can turn file-column values into
			// FileSources in this container.
			using (var stream = directory.OpenRead(DataFileName))
			{
				data.ReadXml(stream);
			}
			return data;
		}

		/// <summary>
		/// Writes data.xml into Directory.
		/// </summary>
		public virtual void Save()
		{
			if (Directory == null)
			{
				throw new InvalidOperationException("The data source has no directory to be saved to");
			}
			using (var stream = Directory.Create(DataFileName))
			{
				WriteXml(stream);
			}
		}

		/// <summary>
		/// Adds the report information and the tables of a data.xml document.
		/// </summary>
		public void ReadXml(Stream stream)
		{
			var document = new XmlDocument();
			document.XmlResolver = null;
			// DTDs are prohibited and neither the reader nor the document has a resolver, so
			// loading fetches no external entity or file.
			using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
			{
				document.Load(reader);
			}
			var root = document.DocumentElement;
			if (root.Name != "Report")
			{
				throw new FormatException("The root element of report data must be Report, not " + root.Name);
			}
			var info = root["ReportInfo"];
			if (info != null)
			{
				ReadInfo(info);
			}
			var data = root["ReportData"];
			// Only the first child element of ReportData is read. With XmlReadMode.Auto, the
			// inline schema that WriteXml writes is used when present; otherwise the schema is
			// inferred.
			var dataSetElement = data != null ? data.ChildNodes.OfType<XmlElement>().FirstOrDefault() : null;
			if (dataSetElement != null)
			{
				using (var dataSet = new DataSet())
				{
					dataSet.Locale = CultureInfo.InvariantCulture;
					dataSet.ReadXml(new XmlNodeReader(dataSetElement), XmlReadMode.Auto);
					foreach (DataTable table in dataSet.Tables)
					{
						AddTable(table);
					}
				}
			}
		}

		private void ReadInfo(XmlElement info)
		{
			foreach (XmlElement element in info.ChildNodes.OfType<XmlElement>())
			{
				string text = element.InnerText;
				switch (element.Name)
				{
					case "ReportTitle":
						// ReportTitle is stored as Subtitle and ReportName as Title. WriteXml
						// writes them back under the same element names, so the mapping survives a
						// round trip.
						Subtitle = text;
						break;
					case "ReportName":
						Title = text;
						break;
					case "ReportTitle2":
						Subtitle2 = text;
						break;
					case "TemplateName":
						TemplateName = text;
						break;
					case "ReportType":
						ReportType = text;
						break;
					case "ChartImageFormat":
						ChartImageFormat = text;
						break;
					case "ChartImageDpi":
						int dpi;
						// A value that is not an invariant integer leaves ChartImageDpi unchanged,
						// which is 96 on a new instance.
						if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out dpi)) ChartImageDpi = dpi;
						break;
					case "Culture":
						// An empty element clears Culture. An unknown culture name makes the
						// CultureInfo constructor throw.
						Culture = text.Length != 0 ? new CultureInfo(text) : null;
						break;
					case "CurrencyFormat":
						CurrencyFormat = text;
						break;
					case "TextObjects":
					case "ReportVariables":
						// Report variables follow the text objects and win over those of the
						// same name.
						foreach (XmlElement item in element.ChildNodes.OfType<XmlElement>())
						{
							string name = item.GetAttribute("name");
							// GetAttribute gives "" for a missing attribute, so unnamed entries
							// are skipped and a missing text attribute stores "".
							if (name.Length != 0)
							{
								Variables[name] = item.GetAttribute("text");
							}
						}
						break;
				}
			}
		}

		private void AddTable(DataTable dataTable)
		{
			var table = new ReportDataTable(dataTable.TableName);
			foreach (DataColumn column in dataTable.Columns)
			{
				// Every DataColumn becomes a column, even when all its values are null.
				table.Columns.AddNew(column.ColumnName, GetDataType(column));
			}
			foreach (DataRow dataRow in dataTable.Rows)
			{
				var row = table.NewRow();
				foreach (DataColumn column in dataTable.Columns)
				{
					object value = dataRow[column];
					if (value is DBNull)
					{
						// DBNull cells stay unset, so ReportDataRow.GetValue later returns null
						// for them, not DBNull.
						continue;
					}
					// With no Directory, a file column keeps its plain file-name string while its
					// column type is still File.
					if (IsFileColumn(column) && Directory != null)
					{
						value = FileSource.Create(Directory, (string)value);
					}
					row.SetValue(column.ColumnName, value);
				}
				row.Store();
			}
			Tables[table.Name] = table;
		}

		private static bool IsFileColumn(DataColumn column)
		{
			// The marker is written by CreateDataSet and saved in the inline schema by
			// WriteSchema, so file columns survive a round trip.
			return column.DataType == typeof(string) && (column.ExtendedProperties[FileColumnProperty] as string) == "File";
		}

		private static DataType GetDataType(DataColumn column)
		{
			if (IsFileColumn(column))
			{
				return DataType.File;
			}
			// For example, a decimal column maps to Double, a long column to Integer, and a
			// DateTime column to Date. Any other type, bool included, maps to String unless it is
			// byte[].
			switch (Type.GetTypeCode(column.DataType))
			{
				case TypeCode.Double:
				case TypeCode.Single:
				case TypeCode.Decimal:
					return DataType.Double;
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
					return DataType.Integer;
				case TypeCode.DateTime:
					return DataType.Date;
			}
			return column.DataType == typeof(byte[]) ? DataType.Blob : DataType.String;
		}

		/// <summary>
		/// Writes the report information and the tables as data.xml. Files of file columns are
		/// copied into Directory when they are elsewhere.
		/// </summary>
		public void WriteXml(Stream stream)
		{
			// CloseOutput = false leaves the caller's stream open; Save closes its own stream.
			var settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true, CloseOutput = false };
			using (var writer = XmlWriter.Create(stream, settings))
			using (var dataSet = CreateDataSet())
			{
				writer.WriteStartElement("Report");
				writer.WriteStartElement("ReportInfo");
				writer.WriteElementString("ReportTitle", Subtitle ?? "");
				writer.WriteElementString("ReportName", Title ?? "");
				writer.WriteElementString("TemplateName", TemplateName ?? "");
				if (Tables.Count > 0)
				{
					// DataPath names the first key that Tables.Keys yields.
					writer.WriteElementString("DataPath", Tables.Keys.First());
				}
				if (ReportType != null)
				{
					writer.WriteElementString("ReportType", ReportType);
				}
				writer.WriteElementString("ReportTitle2", Subtitle2 ?? "");
				writer.WriteElementString("ChartImageFormat", ChartImageFormat ?? "");
				writer.WriteElementString("ChartImageDpi", ChartImageDpi.ToString(CultureInfo.InvariantCulture));
				if (Culture != null)
				{
					writer.WriteElementString("Culture", Culture.Name);
				}
				if (CurrencyFormat != null)
				{
					writer.WriteElementString("CurrencyFormat", CurrencyFormat);
				}
				// Variables are written only under ReportVariables, with both name and progName
				// set to the key, and none under TextObjects.
				writer.WriteStartElement("ReportVariables");
				foreach (var variable in Variables)
				{
					writer.WriteStartElement("ReportVariable");
					writer.WriteAttributeString("name", variable.Key);
					writer.WriteAttributeString("progName", variable.Key);
					writer.WriteAttributeString("text", variable.Value ?? "");
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteStartElement("ReportData");
				dataSet.WriteXml(writer, XmlWriteMode.WriteSchema);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		private DataSet CreateDataSet()
		{
			var dataSet = new DataSet("ReportData");
			dataSet.Locale = CultureInfo.InvariantCulture;
			foreach (var table in Tables.Values)
			{
				var dataTable = dataSet.Tables.Add(table.Name);
				var columns = new List<DataColumn>();
				foreach (var column in table.Columns)
				{
					var dataColumn = dataTable.Columns.Add(column.Name, GetSystemType(table, column));
					if (column.Type == DataType.File)
					{
						dataColumn.ExtendedProperties[FileColumnProperty] = "File";
					}
					columns.Add(dataColumn);
				}
				foreach (var row in table.Rows)
				{
					var dataRow = dataTable.NewRow();
					foreach (var dataColumn in columns)
					{
						object value = row.GetValue(dataColumn.ColumnName);
						// A FileSource is replaced by its file name after SaveFile has copied it
						// in, so the stored string names a file beside data.xml.
						if (value is FileSource)
						{
							value = SaveFile((FileSource)value);
						}
						// Null becomes DBNull. Other values are converted with the invariant
						// culture; for example, int 3 in a double column becomes 3.0.
						dataRow[dataColumn] = value == null ? DBNull.Value : Convert.ChangeType(value, dataColumn.DataType, CultureInfo.InvariantCulture);
					}
					dataTable.Rows.Add(dataRow);
				}
			}
			return dataSet;
		}

		/// <summary>
		/// The column's own type when every value converts to it, else string (the runtime puts
		/// text into numeric columns at times).
		/// </summary>
		private static Type GetSystemType(ReportDataTable table, ReportDataColumn column)
		{
			Type type;
			switch (column.Type)
			{
				case DataType.Double:
					type = typeof(double);
					break;
				case DataType.Integer:
					type = typeof(int);
					break;
				case DataType.Date:
					type = typeof(DateTime);
					break;
				// Only Double, Integer and Date keep a typed column. File, String and NULL columns
				// are written as strings.
				default:
					return typeof(string);
			}
			// Each non-null value is probed. For example, an Integer column holding 1, 2 and "n/a"
			// fails on "n/a" and is written as string, so the text is not lost.
			foreach (var row in table.Rows)
			{
				object value = row.GetValue(column.Name);
				if (value == null)
				{
					continue;
				}
				try
				{
					Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
				}
				catch (Exception e)
				{
					// Only conversion failures cause the fallback to string; any other exception
					// propagates.
					if (e is FormatException || e is InvalidCastException || e is OverflowException)
					{
						return typeof(string);
					}
					throw;
				}
			}
			return type;
		}

		private string SaveFile(FileSource file)
		{
			// A file whose container is Directory keeps its name and is not copied. Otherwise it
			// is copied under the same name.
			if (file.Directory != Directory)
			{
				Directory.Copy(file.Directory, file.FileName, file.FileName);
			}
			return file.FileName;
		}

		/// <summary>
		/// The records of the query: each row of its table with the rows of the joined tables (a
		/// row without a match keeps the record; several matches give a record each), sorted by
		/// the sortings, with the records of each group (GroupBy values) brought together in the
		/// order the groups first appear, and cut to MaxRowCount. A missing table gives no
		/// records; a missing joined table is left out.
		/// </summary>
		public IEnumerable<DataRecord> QueryData(ReportDataQuery query)
		{
			ReportDataTable main;
			if (string.IsNullOrEmpty(query.Table))
			{
				// With no table name, the first table that Tables.Values yields is used.
				main = Tables.Values.FirstOrDefault();
			}
			else
			{
				Tables.TryGetValue(query.Table, out main);
			}
			if (main == null)
			{
				return new DataRecord[0];
			}
			// Each record starts as a one-row array, and each applied join appends one slot. So
			// rows[0] is always the main table's row.
			IEnumerable<ReportDataRow[]> records = main.Rows.Select(row => new[] { row });
			for (int i = 0; i < query.Joins.Count; i++)
			{
				ReportDataTable joined;
				var join = query.Joins[i];
				if (join.Table != null && Tables.TryGetValue(join.Table, out joined))
				{
					// Join indexes records by position, so the previous stage is made into a list
					// before the next join runs.
					records = Join(records.ToList(), joined, join);
				}
			}
			// QueryRecord searches the rows in order, so for an unqualified field name the main
			// row's column wins over a joined row's.
			var result = records.Select(rows => (DataRecord)new QueryRecord(rows)).ToList();
			// Sorting happens before grouping. LINQ GroupBy keeps groups in first-appearance order
			// and keeps each group's items in order, so the sort holds within each group.
			result = Sort(result, query.Sortings);
			if (query.GroupBy.Count > 0)
			{
				// For example, sorted records with group values A, B, A, C, B come out as A, A, B,
				// B, C.
				result = result.GroupBy(r => new GroupKey(query.GroupBy.Select(f => r.GetValue(f)).ToArray()))
					.SelectMany(g => g).ToList();
			}
			if (query.MaxRowCount >= 0 && result.Count > query.MaxRowCount)
			{
				// For example, MaxRowCount 2 with 5 records removes the last 3. MaxRowCount 0
				// leaves no records.
				result.RemoveRange(query.MaxRowCount, result.Count - query.MaxRowCount);
			}
			return result;
		}

		private static IEnumerable<ReportDataRow[]> Join(List<ReportDataRow[]> records, ReportDataTable joined, DataJoin join)
		{
			for (int i = 0; i < records.Count; i++)
			{
				var rows = records[i];
				if (join.Key.Count == 0)
				{
					// Without keys, record i takes joined row i, where i counts the records left
					// by earlier joins. For example, 3 records and 2 joined rows leave the third
					// record with a null slot.
					yield return Append(rows, i < joined.Rows.Count ? joined.Rows[i] : null);
					continue;
				}
				bool matched = false;
				foreach (var candidate in joined.Rows)
				{
					// Keys are matched only against rows[0], the main table's row, never against
					// rows added by earlier joins.
					if (Matches(rows[0], candidate, join))
					{
						matched = true;
						yield return Append(rows, candidate);
					}
				}
				if (!matched)
				{
					// A record with no match is kept with a null slot, as in a left outer join.
					yield return Append(rows, null);
				}
			}
		}

		private static bool Matches(ReportDataRow row, ReportDataRow candidate, DataJoin join)
		{
			for (int k = 0; k < join.Key.Count; k++)
			{
				// If To is shorter than Key, the key column's own name is used on the query side.
				string to = k < join.To.Count ? join.To[k] : join.Key[k];
				// With no data type, int 5 equals 5.0 by number, and int 5 equals "5" by text.
				// "5.0" and 5 differ, since the string makes them compare as text. Two nulls are
				// equal.
				if (CompareValues(row.GetValue(to), candidate.GetValue(join.Key[k]), null) != 0)
				{
					return false;
				}
			}
			return true;
		}

		private static ReportDataRow[] Append(ReportDataRow[] rows, ReportDataRow row)
		{
			var result = new ReportDataRow[rows.Length + 1];
			rows.CopyTo(result, 0);
			result[rows.Length] = row;
			return result;
		}

		private static List<DataRecord> Sort(List<DataRecord> records, List<Sorting> sortings)
		{
			IOrderedEnumerable<DataRecord> sorted = null;
			foreach (var sorting in sortings)
			{
				var field = sorting.Field;
				var comparer = new ValueComparer(sorting.DataType);
				Func<DataRecord, object> key = r => r.GetValue(field);
				bool descending = sorting.Order == SortOrder.Descending;
				if (sorted == null)
				{
					// OrderBy and ThenBy are stable, so records with equal keys keep their
					// previous order.
					sorted = descending ? records.OrderByDescending(key, comparer) : records.OrderBy(key, comparer);
				}
				else
				{
					sorted = descending ? sorted.ThenByDescending(key, comparer) : sorted.ThenBy(key, comparer);
				}
			}
			// With no sortings, the list is returned in join order.
			return sorted != null ? sorted.ToList() : records;
		}

		/// <summary>
		/// Compares two values: as numbers for the data type "number", as text (ignoring case) for
		/// "text", else as numbers when both are numbers and as text otherwise. Null comes first.
		/// </summary>
		internal static int CompareValues(object a, object b, string dataType)
		{
			if (a == null || b == null)
			{
				// Null sorts before any value, and two nulls compare equal.
				return a == null ? (b == null ? 0 : -1) : 1;
			}
			bool asText = string.Equals(dataType, "text", StringComparison.OrdinalIgnoreCase);
			if (!asText)
			{
				double x, y;
				// Strings are compared as numbers only for the data type "number". For example,
				// "10" and "9" compare as 10 > 9 there, but with a null data type they compare as
				// text and "10" comes first.
				if (TryGetNumber(a, out x) && TryGetNumber(b, out y)
					&& (string.Equals(dataType, "number", StringComparison.OrdinalIgnoreCase) || (!(a is string) && !(b is string))))
				{
					return x.CompareTo(y);
				}
				// Two DateTimes compare chronologically unless the data type is "text".
				if (a is DateTime && b is DateTime)
				{
					return ((DateTime)a).CompareTo((DateTime)b);
				}
			}
			// Text comparison uses invariant strings and ignores case, so "abc" equals "ABC".
			return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture),
				StringComparison.InvariantCultureIgnoreCase);
		}

		private static bool TryGetNumber(object value, out double number)
		{
			var s = value as string;
			if (s != null)
			{
				return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					// Decimal and 64-bit values become doubles, so very large or very precise
					// values can round.
					number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					return true;
			}
			number = 0;
			return false;
		}

		private sealed class ValueComparer : IComparer<object>
		{
			private readonly string dataType;

			public ValueComparer(string dataType)
			{
				this.dataType = dataType;
			}

			public int Compare(object x, object y)
			{
				return CompareValues(x, y, dataType);
			}
		}

		/// <summary>
		/// The group values of a record; equal when every value compares equal.
		/// </summary>
		private sealed class GroupKey : IEquatable<GroupKey>
		{
			private readonly object[] values;

			public GroupKey(object[] values)
			{
				this.values = values;
			}

			public bool Equals(GroupKey other)
			{
				for (int i = 0; i < values.Length; i++)
				{
					// Both keys come from the same GroupBy list, so the arrays have the same
					// length.
					if (CompareValues(values[i], other.values[i], null) != 0)
					{
						return false;
					}
				}
				return true;
			}

			public override bool Equals(object obj)
			{
				return obj is GroupKey && Equals((GroupKey)obj);
			}

			public override int GetHashCode()
			{
				int hash = 17;
				foreach (var value in values)
				{
					double number;
					// The hash must agree with Equals. Numbers hash by their round-trip text and
					// other values by their upper-case text, so 5, 5.0 and "5" all hash as "5",
					// and "abc" and "ABC" hash alike.
					string text = value == null ? "" : TryGetNumber(value, out number)
						? number.ToString("R", CultureInfo.InvariantCulture)
						: Convert.ToString(value, CultureInfo.InvariantCulture).ToUpperInvariant();
					hash = hash * 31 + text.GetHashCode();
				}
				return hash;
			}
		}
	}
}
