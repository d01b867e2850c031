// Stand-in for the host GIS framework's graphics container interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface IGraphicsContainer
	{
		void Reset();
		/// <summary>The next element, or null after the last.</summary>
		IElement Next();
	}
}
