// Stand-in for the host GIS framework's stream persistence interface (stubs/ESRI.ArcGIS, see README).
using System;

namespace ESRI.ArcGIS.esriSystem
{
	public interface IPersistStream
	{
		void GetClassID(out Guid pClassID);
		void IsDirty();
		void Load(IStream pstm);
		void Save(IStream pstm, int fClearDirty);
		void GetSizeMax(out _ULARGE_INTEGER pcbSize);
	}
}
