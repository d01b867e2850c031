// Stand-in for the host GIS framework's row of a file table (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesFile
{
	internal class FileRow : IRow
	{
		/// <summary>The values in the order of the table's fields; the first is the object ID (-1 for a row not yet stored).</summary>
		internal readonly object[] Values;
		private readonly DbfTable m_table;

		internal FileRow(DbfTable table, object[] values)
		{
			m_table = table;
			Values = values;
		}

		public IFields Fields { get { return m_table.Fields; } }

		public object get_Value(int Index)
		{
			return Values[Index];
		}

		public void set_Value(int Index, object Value)
		{
			Values[Index] = Value;
		}

		public bool HasOID { get { return true; } }

		/// <summary>The record number, from 0.</summary>
		public int OID { get { return (int)Values[0]; } }

		public ITable Table { get { return m_table; } }

		public void Store()
		{
			m_table.Store(this);
		}

		public void Delete()
		{
			m_table.Delete(OID);
		}
	}
}
