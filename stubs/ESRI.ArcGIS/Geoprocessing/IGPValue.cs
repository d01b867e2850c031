// Stand-in for the host GIS framework's geoprocessing value interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
	/// <summary>The value of a parameter.</summary>
	public interface IGPValue
	{
		string GetAsText();
		/// <summary>Sets the value from its text; returns an empty message, or an error for text that is no value.</summary>
		IGPMessage SetAsText(string text);
		bool IsEmpty();
		void Empty();
	}
}
