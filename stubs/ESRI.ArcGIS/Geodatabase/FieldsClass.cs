// Stand-in for the host GIS framework's field collection (stubs/ESRI.ArcGIS, see README).
using System.Collections.Generic;

namespace ESRI.ArcGIS.Geodatabase
{
	public class FieldsClass : IFields
	{
		private readonly List<IField> m_fields = new List<IField>();

		public int FieldCount { get { return m_fields.Count; } }

		public IField get_Field(int Index)
		{
			return m_fields[Index];
		}

		public void AddField(IField Field)
		{
			m_fields.Add(Field);
		}
	}
}
