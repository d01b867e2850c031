// Stand-in for the host GIS framework's connection point container interface (stubs/ESRI.ArcGIS, see README).
using System;

namespace ESRI.ArcGIS.Display
{
	public interface IConnectionPointContainer
	{
		void EnumConnectionPoints(out IEnumConnectionPoints ppEnum);
		void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP);
	}
}
