// Stand-in for the host GIS framework's field collection (stubs/ESRI.ArcGIS, see README).
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Geodatabase
{
	public class FieldsClass : IFieldsEdit
	{
		private readonly List<IField> m_fields = new List<IField>();

		public int FieldCount { get { return m_fields.Count; } }

		public IField get_Field(int Index)
		{
			return m_fields[Index];
		}

		public int FindField(string Name)
		{
			return m_fields.FindIndex(f => string.Equals(f.Name, Name, StringComparison.OrdinalIgnoreCase));
		}

		public void AddField(IField Field)
		{
			m_fields.Add(Field);
		}
	}
}
