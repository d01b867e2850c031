// Stand-in for the host GIS framework's field error interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IFieldError
	{
		int FieldIndex { get; }
	}
}
