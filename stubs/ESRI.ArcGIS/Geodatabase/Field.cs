// Stand-in for the host GIS framework's field coclass interface (stubs/ESRI.ArcGIS, see README).
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>Coclass interface of FieldClass: new Field() creates a FieldClass.</summary>
	[ComImport, Guid("5F7D9C5E-6E0B-4E2B-9B44-2B8C6F3A1D01"), CoClass(typeof(FieldClass))]
	public interface Field : IFieldEdit
	{
	}
}
