// Stand-in for the host GIS framework's field interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IField
	{
		string Name { get; }
		string AliasName { get; }
		esriFieldType Type { get; }
		/// <summary>The width of a string field.</summary>
		int Length { get; }
		int Precision { get; }
		int Scale { get; }
		/// <summary>The shape type and coordinate system of a geometry field; null for other fields.</summary>
		IGeometryDef GeometryDef { get; }
		/// <summary>A copy of the field.</summary>
		IField Clone();
	}
}
