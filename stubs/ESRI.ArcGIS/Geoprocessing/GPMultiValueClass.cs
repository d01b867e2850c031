// Stand-in for the host GIS framework's geoprocessing multi-value (stubs/ESRI.ArcGIS, see README): its
// text is the values' texts separated by ';'.
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
	public class GPMultiValueClass : IGPMultiValue
	{
		private readonly List<IGPValue> m_values = new List<IGPValue>();

		public int Count { get { return m_values.Count; } }

		public IGPValue get_Value(int Index)
		{
			return m_values[Index];
		}

		public void AddValue(IGPValue Value)
		{
			m_values.Add(Value);
		}

		public IEnumGPValue Values { get { return new EnumGPValue(m_values); } }

		public string GetAsText()
		{
			return string.Join(";", m_values.Select(v => v.GetAsText()));
		}

		public IGPMessage SetAsText(string text)
		{
			m_values.Clear();
			foreach (string part in (text ?? "").Split(';').Where(p => p.Length > 0))
			{
				// Each part becomes a GPStringClass whatever MemberDataType is, whereas the
				// framework's multi-value reads each part as a value of its member data type.
				var value = new GPStringClass();
				value.SetAsText(part);
				m_values.Add(value);
			}
			return new GPMessageClass();
		}

		public bool IsEmpty()
		{
			return m_values.Count == 0;
		}

		public void Empty()
		{
			m_values.Clear();
		}

		private class EnumGPValue : IEnumGPValue
		{
			private readonly List<IGPValue> m_values;
			private int m_next;

			internal EnumGPValue(List<IGPValue> values)
			{
				m_values = values;
			}

			public IGPValue Next()
			{
				return m_next < m_values.Count ? m_values[m_next++] : null;
			}

			public void Reset()
			{
				m_next = 0;
			}
		}
	}
}
