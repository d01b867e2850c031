// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>The metadata of a report folder (its metadata.xml): the report, its tables and images.</summary>
	public interface IReportMetadata
	{
		string FolderPath { get; set; }
		IReportInfo Report { get; }
		IReportTableInfos Tables { get; }
		IReportTableInfos JoinTableInfos { get; }
		IImageInfos Images { get; }
		string Version { get; set; }
		string SubTitle { get; set; }
		/// <summary>Writes metadata.xml into the folder.</summary>
		void Serialize(string folderPath);
	}
}
