// Stand-in for the host GIS framework's field (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public class FieldClass : Field, IFieldEdit
	{
		private string m_aliasName;

		public string Name { get; set; }

		/// <summary>The alias; the name when none is set.</summary>
		public string AliasName { get { return m_aliasName ?? Name; } set { m_aliasName = value; } }

		public esriFieldType Type { get; set; }

		public int Length { get; set; }

		public int Precision { get; set; }

		public int Scale { get; set; }

		public IGeometryDef GeometryDef { get; set; }

		public IField Clone()
		{
			return (IField)MemberwiseClone();
		}
	}
}
