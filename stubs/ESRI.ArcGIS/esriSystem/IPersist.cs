// Stand-in for the host GIS framework's persist interface (stubs/ESRI.ArcGIS, see README).
using System;

namespace ESRI.ArcGIS.esriSystem
{
	public interface IPersist
	{
		void GetClassID(out Guid pClassID);
	}
}
