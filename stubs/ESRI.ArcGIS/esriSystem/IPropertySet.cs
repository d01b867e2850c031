// Stand-in for the host GIS framework's property set interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	/// <summary>A set of named values.</summary>
	public interface IPropertySet
	{
		int Count { get; }
		void SetProperty(string Name, object Value);
		object GetProperty(string Name);
	}
}
