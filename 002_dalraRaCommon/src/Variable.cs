
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// A variable of a data collection: its name (DataCollection.Field), its data collection and
	/// the type of its values.
	/// </summary>
	[ComVisible(true)]
	public class Variable
	{
		public string Name { get; set; }
		public string DataCollection { get; set; }
		public string Alias { get; set; }
		public esriFieldType? FieldType { get; set; }
	}
}
