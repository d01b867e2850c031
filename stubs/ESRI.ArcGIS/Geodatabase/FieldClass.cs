// Stand-in for the host GIS framework's field (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public class FieldClass : IField
	{
		public string Name { get; set; }
	}
}
