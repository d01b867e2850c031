// Stand-in for the host GIS framework's string array interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	/// <summary>An ordered list of strings.</summary>
	public interface IStringArray
	{
		int Count { get; }
		string get_Element(int index);
		void Add(string Element);
		void RemoveAll();
	}
}
