// Stand-in for the host GIS framework's dBase table (stubs/ESRI.ArcGIS, see README): the fields are
// the object ID and the dBase columns with their types; reads and writes go to the file through
// NetTopologySuite.IO.Esri.Shapefile (a write rewrites the file, which renumbers the object IDs
// after a deleted row).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;

namespace ESRI.ArcGIS.DataSourcesFile
{
	internal class DbfTable : IDataset, ITable, IObjectClass, IMetadata
	{
		protected readonly string m_path;
		private readonly ShapefileWorkspace m_workspace;
		private FieldsClass m_fields;

		internal DbfTable(ShapefileWorkspace workspace, string path)
		{
			m_workspace = workspace;
			m_path = path;
		}

		public string Name { get { return Path.GetFileNameWithoutExtension(m_path); } }

		public string AliasName { get { return Name; } }

		public IWorkspace Workspace { get { return m_workspace; } }

		protected string DbfPath { get { return Path.ChangeExtension(m_path, ".dbf"); } }

		public IFields Fields
		{
			get
			{
				if (m_fields == null)
				{
					var fields = new FieldsClass();
					foreach (IField leading in LeadingFields())
						fields.AddField(leading);
					using (var reader = new DbfReader(DbfPath))
						foreach (DbfField column in reader.Fields)
							fields.AddField(ToField(column));
					m_fields = fields;
				}
				return m_fields;
			}
		}

		public ICursor Search(IQueryFilter QueryFilter, bool Recycling)
		{
			return new FileCursor(Fields, QueryFilterEvaluator.Apply(QueryFilter, Fields, ReadRows()).GetEnumerator());
		}

		public bool HasOID { get { return true; } }

		public string OIDFieldName { get { return Fields.get_Field(0).Name; } }

		public int FindField(string Name)
		{
			return Fields.FindField(Name);
		}

		public int RowCount(IQueryFilter QueryFilter)
		{
			return QueryFilterEvaluator.Apply(QueryFilter, Fields, ReadRows()).Count();
		}

		public IRow GetRow(int OID)
		{
			foreach (IRow row in ReadRows())
				if (row.OID == OID)
					return row;
			throw new ArgumentException("The table " + Name + " has no row " + OID + ".");
		}

		/// <summary>The name of the table in its workspace; TableNameClass opens it again.</summary>
		public IName FullName
		{
			get { return new TableNameClass { Name = Name, WorkspaceName = (IWorkspaceName)((IDataset)m_workspace).FullName }; }
		}

		/// <summary>Copies the table's own files (FileExtensions) into the folder of the workspace.</summary>
		public IDataset Copy(string copyName, IWorkspace copyWorkspace)
		{
			foreach (string file in Files())
			{
				string rest = Path.GetFileName(file).Substring(Name.Length);
				File.Copy(file, Path.Combine(copyWorkspace.PathName, copyName + rest), true);
			}
			return (IDataset)((IFeatureWorkspace)copyWorkspace).OpenTable(copyName);
		}

		public void Delete()
		{
			foreach (string file in Files())
				File.Delete(file);
		}

		/// <summary>A new row; Store writes it to the file and gives it its object ID.</summary>
		public IRow CreateRow()
		{
			return NewRow();
		}

		public IRowBuffer CreateRowBuffer()
		{
			return NewRow();
		}

		/// <summary>A cursor whose InsertRow adds rows: at once, or on Flush when buffering.</summary>
		public ICursor Insert(bool useBuffering)
		{
			return new FileCursor(this, useBuffering);
		}

		/// <summary>The metadata of the table: the XML file beside it (name.dbf.xml, name.shp.xml).</summary>
		public IPropertySet Metadata
		{
			get { return XmlPropertySetClass.Load(m_path + ".xml"); }
			set { ((XmlPropertySetClass)value).Save(m_path + ".xml"); }
		}

		public void Synchronize(esriMetadataSyncAction action, int interval)
		{
		}

		internal virtual FileRow NewRow()
		{
			var values = Enumerable.Repeat<object>(DBNull.Value, Fields.FieldCount).ToArray();
			values[0] = -1;
			return new FileRow(this, values);
		}

		/// <summary>Writes the row: a new row (object ID -1) is added at the end, an old one replaced.</summary>
		internal void Store(FileRow row)
		{
			List<object[]> records = ReadRows().Select(r => ((FileRow)r).Values).ToList();
			int index = records.FindIndex(r => (int)r[0] == row.OID);
			if (index < 0)
			{
				row.Values[0] = records.Count;
				records.Add(row.Values);
			}
			else
				records[index] = row.Values;
			Write(records);
		}

		internal void Delete(int oid)
		{
			Write(ReadRows().Where(r => r.OID != oid).Select(r => ((FileRow)r).Values).ToList());
		}

		/// <summary>Adds the rows at the end and gives them their object IDs.</summary>
		internal void Append(IList<object[]> rows)
		{
			List<object[]> records = ReadRows().Select(r => ((FileRow)r).Values).ToList();
			foreach (object[] row in rows)
			{
				row[0] = records.Count;
				records.Add(row);
			}
			Write(records);
		}

		/// <summary>The fields before the dBase columns.</summary>
		protected virtual IEnumerable<IField> LeadingFields()
		{
			yield return new FieldClass { Name = "OID", Type = esriFieldType.esriFieldTypeOID };
		}

		protected int LeadingCount { get { return LeadingFields().Count(); } }

		/// <summary>The rows in file order, deleted records left out; each row's values follow Fields.</summary>
		protected virtual IEnumerable<IRow> ReadRows()
		{
			using (var reader = new DbfReader(DbfPath))
			{
				int oid = 0;
				bool deleted;
				while (reader.Read(out deleted))
				{
					var values = new List<object> { oid++ };
					values.AddRange(reader.Fields.Select(ReadValue));
					if (!deleted)
						yield return new FileRow(this, values.ToArray());
				}
			}
		}

		/// <summary>Rewrites the file with the records (values in the order of Fields).</summary>
		protected virtual void Write(IList<object[]> records)
		{
			using (var writer = new DbfWriter(DbfPath, ToDbfFields(Fields), Encoding.UTF8))
				foreach (object[] record in records)
				{
					SetValues(writer.Fields, record, LeadingCount);
					writer.Write();
				}
			m_fields = null;
		}

		/// <summary>Writes an empty dBase file with the fields (object ID, shape and blob fields left out).</summary>
		internal static void Create(string path, IFields fields)
		{
			using (new DbfWriter(Path.ChangeExtension(path, ".dbf"), ToDbfFields(fields), Encoding.UTF8))
			{
			}
		}

		internal static DbfField[] ToDbfFields(IFields fields)
		{
			var result = new List<DbfField>();
			for (int i = 0; i < fields.FieldCount; i++)
			{
				IField field = fields.get_Field(i);
				switch (field.Type)
				{
					case esriFieldType.esriFieldTypeString:
						result.Add(new DbfCharacterField(field.Name, field.Length > 0 ? Math.Min(field.Length, 254) : 254));
						break;
					case esriFieldType.esriFieldTypeSmallInteger:
					case esriFieldType.esriFieldTypeInteger:
						result.Add(field.Precision > 0 ? new DbfNumericInt32Field(field.Name, field.Precision) : new DbfNumericInt32Field(field.Name));
						break;
					case esriFieldType.esriFieldTypeSingle:
					case esriFieldType.esriFieldTypeDouble:
						result.Add(field.Precision > 0 ? new DbfNumericDoubleField(field.Name, field.Precision, field.Scale) : new DbfNumericDoubleField(field.Name));
						break;
					case esriFieldType.esriFieldTypeDate:
						result.AddDateField(field.Name);
						break;
				}
			}
			return result.ToArray();
		}

		protected static void SetValues(DbfFieldCollection columns, object[] record, int leadingCount)
		{
			for (int i = 0; i < columns.Count; i++)
			{
				object value = record[leadingCount + i];
				DbfField column = columns[i];
				if (value == null || value is DBNull)
					column.Value = null;
				else if (column is DbfCharacterField)
					column.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
				else if (column is DbfNumericInt32Field)
					column.Value = Convert.ToInt32(value, CultureInfo.InvariantCulture);
				else if (column is DbfDateField)
					column.Value = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
				else
					column.Value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>The field of a dBase column: text, integer (up to 9 digits), double or date.</summary>
		private static IField ToField(DbfField column)
		{
			var field = new FieldClass { Name = column.Name, Length = column.Length };
			if (column is DbfCharacterField || column is DbfLogicalField)
				field.Type = esriFieldType.esriFieldTypeString;
			else if (column is DbfDateField)
				field.Type = esriFieldType.esriFieldTypeDate;
			else if (column is DbfNumericInt32Field)
			{
				field.Type = esriFieldType.esriFieldTypeInteger;
				field.Precision = column.Length;
			}
			else
			{
				field.Type = esriFieldType.esriFieldTypeDouble;
				field.Precision = column.Length;
				field.Scale = column.NumericScale;
			}
			return field;
		}

		/// <summary>A column's value as the framework gives it: DBNull for none, numbers as int or double.</summary>
		protected static object ReadValue(DbfField column)
		{
			object value = column.Value;
			if (value == null)
				return DBNull.Value;
			if (value is long || value is decimal || value is float)
				return Convert.ToDouble(value, CultureInfo.InvariantCulture);
			if (value is bool)
				return (bool)value ? "T" : "F";
			return value;
		}

		/// <summary>The extensions of the table's own files: the dBase file, its code page and its metadata.</summary>
		protected virtual string[] FileExtensions
		{
			get { return new[] { ".dbf", ".cpg", ".dbf.xml" }; }
		}

		private IEnumerable<string> Files()
		{
			string stem = Path.Combine(Path.GetDirectoryName(m_path), Name);
			return FileExtensions.Select(extension => stem + extension).Where(File.Exists);
		}
	}
}
