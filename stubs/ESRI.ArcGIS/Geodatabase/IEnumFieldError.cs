// Stand-in for the host GIS framework's field error enumerator interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>The fields that a field check had to change.</summary>
	public interface IEnumFieldError
	{
		/// <summary>The next error, or null after the last.</summary>
		IFieldError Next();
		void Reset();
	}
}
