// Stand-in for the host GIS framework's field collection editing interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IFieldsEdit : IFields
	{
		void AddField(IField Field);
	}
}
