// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace BAInterfaces
{
	/// <summary>Builds one report: Init on a template, CreateReportFolder, fill the tables, BuildReport.</summary>
	public interface IReportBuilder
	{
		void Init(string folderPath);
		void CreateReportFolder(string reportFolderPath, string reportFileName, string reportTitle);
		void BuildReport();
		IReportMetadata ReportMetadata { get; }
		IReportTemplateMetadata ReportTemplateMetadata { get; }
		IStringArray CreatedFiles { get; }
		bool IsReportCreated { get; }
		string TemplateName { get; }
		ITable GetDataTable(string progName);
		ITable GetHeaderTable(string progName);
		void AddImageFile(string fileName, string suppressCondition);
		void GetMapImageRect(string imageObjectName, out int x, out int y);
		void Shutdown();
	}
}
