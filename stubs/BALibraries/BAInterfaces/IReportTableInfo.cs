// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>A table of a report: its name, its file and its fields.</summary>
	public interface IReportTableInfo
	{
		string Name { get; set; }
		string FileName { get; set; }
		esriBAReportTableType Type { get; set; }
		IReportFieldInfos Fields { get; }
		/// <summary>The field of the name given, or null.</summary>
		IReportFieldInfo GetFieldByProgName(string progName);
	}
}
