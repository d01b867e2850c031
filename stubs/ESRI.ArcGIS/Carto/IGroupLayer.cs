// Stand-in for the host GIS framework's group layer interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	/// <summary>A layer that holds other layers.</summary>
	public interface IGroupLayer : ILayer
	{
		void Add(ILayer Layer);
		void Delete(ILayer Layer);
		void Clear();
		bool Expanded { get; set; }
	}
}
