// Stand-in for the host GIS framework's object class interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>The class that a row belongs to.</summary>
	public interface IObjectClass
	{
		string AliasName { get; }
	}
}
