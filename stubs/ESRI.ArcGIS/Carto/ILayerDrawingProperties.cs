// Stand-in for the host GIS framework's layer drawing properties interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface ILayerDrawingProperties
	{
		bool DrawingPropsDirty { get; set; }
	}
}
