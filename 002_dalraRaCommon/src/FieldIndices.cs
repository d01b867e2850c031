
using System.Collections.Generic;

namespace dalraRa.Common
{
	/// <summary>
	/// The indexes of fields in a table by their names (any case).
	/// </summary>
	public class FieldIndices : Dictionary<string, int>
	{
		public FieldIndices()
			: base(System.StringComparer.OrdinalIgnoreCase)
		{
		}

		public FieldIndices(int capacity)
			: base(capacity, System.StringComparer.OrdinalIgnoreCase)
		{
		}
	}
}
