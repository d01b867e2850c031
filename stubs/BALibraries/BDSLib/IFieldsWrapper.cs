// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Geodatabase;

namespace BDSLib
{
	/// <summary>Finds fields of a field list by name.</summary>
	public interface IFieldsWrapper
	{
		void Init(IFields fields);
		int FindField(string name);
	}
}
