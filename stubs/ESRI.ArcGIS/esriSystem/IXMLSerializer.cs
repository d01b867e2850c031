// Stand-in for the host GIS framework's XML serializer interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	/// <summary>Writes a framework object to XML text and reads it back.</summary>
	public interface IXMLSerializer
	{
		string SaveToString(object obj, object environment, object flags);
		object LoadFromString(string xml, object environment, object flags);
	}
}
