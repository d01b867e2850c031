// Stand-in for the host GIS framework's dBase table (stubs/ESRI.ArcGIS, see README): the fields are
// the object ID and the dBase columns; a search reads the file with NetTopologySuite.IO.Esri.Shapefile.
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;

namespace ESRI.ArcGIS.DataSourcesFile
{
	internal class DbfTable : IDataset, ITable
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

		public IWorkspace Workspace { get { return m_workspace; } }

		public IFields Fields
		{
			get
			{
				if (m_fields == null)
				{
					m_fields = new FieldsClass();
					foreach (string name in LeadingFields)
						m_fields.AddField(new FieldClass { Name = name });
					using (var reader = new DbfReader(Path.ChangeExtension(m_path, ".dbf")))
						foreach (DbfField column in reader.Fields)
							m_fields.AddField(new FieldClass { Name = column.Name });
				}
				return m_fields;
			}
		}

		public ICursor Search(IQueryFilter QueryFilter, bool Recycling)
		{
			return new FileCursor(Fields, ReadRows().GetEnumerator());
		}

		public bool HasOID { get { return true; } }

		public string OIDFieldName { get { return LeadingFields[0]; } }

		public int FindField(string Name)
		{
			return Fields.FindField(Name);
		}

		public int RowCount(IQueryFilter QueryFilter)
		{
			int count = 0;
			foreach (IRow row in ReadRows())
				count++;
			return count;
		}

		public IRow GetRow(int OID)
		{
			foreach (IRow row in ReadRows())
				if (row.OID == OID)
					return row;
			throw new System.ArgumentException("The table " + Name + " has no row " + OID + ".");
		}

		public IName FullName { get { throw new System.NotImplementedException("Names of file tables come with the report builders."); } }

		public IDataset Copy(string copyName, IWorkspace copyWorkspace)
		{
			throw new System.NotImplementedException("Writing file tables comes with the report builders.");
		}

		public void Delete()
		{
			throw new System.NotImplementedException("Writing file tables comes with the report builders.");
		}

		public IRow CreateRow()
		{
			throw new System.NotImplementedException("Writing file tables comes with the report builders.");
		}

		public IRowBuffer CreateRowBuffer()
		{
			throw new System.NotImplementedException("Writing file tables comes with the report builders.");
		}

		public ICursor Insert(bool useBuffering)
		{
			throw new System.NotImplementedException("Writing file tables comes with the report builders.");
		}

		/// <summary>The fields before the dBase columns.</summary>
		protected virtual string[] LeadingFields { get { return new[] { "OID" }; } }

		/// <summary>The rows in file order, deleted records left out; each row's values follow Fields.</summary>
		protected virtual IEnumerable<IRow> ReadRows()
		{
			using (var reader = new DbfReader(m_path))
			{
				int oid = 0;
				bool deleted;
				while (reader.Read(out deleted))
				{
					var values = new List<object> { oid++ };
					foreach (DbfField column in reader.Fields)
						values.Add(column.Value);
					if (!deleted)
						yield return new FileRow(this, values.ToArray());
				}
			}
		}
	}
}
