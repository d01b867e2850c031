// Stand-in for the host GIS framework's stream interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public interface IStream
	{
		void RemoteSeek(_LARGE_INTEGER dlibMove, uint dwOrigin, out _ULARGE_INTEGER plibNewPosition);
		/// <summary>Reads up to cb bytes into the buffer that pv starts.</summary>
		void RemoteRead(out byte pv, uint cb, out uint pcbRead);
	}
}
