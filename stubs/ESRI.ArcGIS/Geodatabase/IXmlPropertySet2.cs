// Stand-in for the host GIS framework's XML property set interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>Metadata as an XML document.</summary>
	public interface IXmlPropertySet2
	{
		/// <summary>The values of the attribute on the elements that the path selects.</summary>
		void GetAttribute(string Name, string attribute, out object values);
	}
}
