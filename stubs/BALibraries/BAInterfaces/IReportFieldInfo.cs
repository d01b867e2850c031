// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Geodatabase;

namespace BAInterfaces
{
	/// <summary>A field of a report table: its name, the field it takes its value from, and its type.</summary>
	public interface IReportFieldInfo
	{
		string Name { get; set; }
		string Alias { get; set; }
		string MapTo { get; set; }
		esriFieldType Type { get; set; }
		int Length { get; set; }
		/// <summary>The fixed value of a header field.</summary>
		string Value { get; set; }
		/// <summary>The index of the field in the created table.</summary>
		int FieldIndex { get; set; }
		/// <summary>A new field of the host framework with this name, type and length.</summary>
		IField GetEsriField();
	}
}
