// Stand-in for the host GIS framework's clone interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.esriSystem
{
	public interface IClone
	{
		IClone Clone();
		void Assign(IClone src);
		bool IsEqual(IClone other);
		bool IsIdentical(IClone other);
	}
}
