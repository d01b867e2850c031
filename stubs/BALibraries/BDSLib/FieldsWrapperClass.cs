// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Geodatabase;

namespace BDSLib
{
	public class FieldsWrapperClass : IFieldsWrapper
	{
		private IFields m_fields;

		public void Init(IFields fields)
		{
			m_fields = fields;
		}

		/// <summary>The index of the field of the name (any case), or -1; a name "table.field" also matches its field part.</summary>
		public int FindField(string name)
		{
			int index = m_fields.FindField(name);
			int dot = name.LastIndexOf('.');
			return index < 0 && dot >= 0 ? m_fields.FindField(name.Substring(dot + 1)) : index;
		}
	}
}
