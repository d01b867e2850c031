// Stand-in for the host GIS framework's array interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	/// <summary>An ordered list of objects.</summary>
	public interface IArray
	{
		int Count { get; }
		object get_Element(int index);
		void Add(object unk);
		void RemoveAll();
	}
}
