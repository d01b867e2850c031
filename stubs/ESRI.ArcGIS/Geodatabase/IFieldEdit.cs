// Stand-in for the host GIS framework's field editing interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IFieldEdit : IField
	{
		new string Name { get; set; }
		new string AliasName { get; set; }
		new esriFieldType Type { get; set; }
		new int Length { get; set; }
		new int Precision { get; set; }
		new int Scale { get; set; }
		new IGeometryDef GeometryDef { get; set; }
	}
}
