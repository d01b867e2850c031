// Stand-in for the host GIS framework's error info interface (stubs/ESRI.ArcGIS, see README).
using System;

namespace ESRI.ArcGIS.esriSystem
{
	public interface ISupportErrorInfo
	{
		void InterfaceSupportsErrorInfo(ref Guid riid);
	}
}
