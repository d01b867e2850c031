// Stand-in for the host GIS framework's blob stream interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	/// <summary>The value of a blob field.</summary>
	public interface IBlobStream
	{
		uint Size { get; set; }
	}
}
