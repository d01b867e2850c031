// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
using BDSLib;
using ESRI.ArcGIS.esriSystem;

namespace BAInterfaces
{
	/// <summary>The metadata of a report template folder: its tables, images, texts and variables.</summary>
	public interface IReportTemplateMetadata
	{
		string FolderPath { get; }
		string TemplateName { get; }
		IReportTemplateInfo TemplateInfo { get; }
		IReportTableInfos DataTableInfos { get; }
		IReportTableInfos HeaderTableInfos { get; }
		IReportTableInfos StaticTableInfos { get; }
		/// <summary>The fields of the data layer that the data tables take their values from.</summary>
		IStringArray FieldsMapTo { get; }
		/// <summary>The calculated fields of the template (its calc_summs.bds).</summary>
		IBDSSummarizations CalculatedSummarizations { get; }
		IReportMapInfo2 MapInfo { get; }
		ITextObjectInfos TextObjectInfos { get; }
		IReportVariableInfos ReportVariableInfos { get; }
		bool IsStoreNameFieldRequired();
		/// <summary>Creates the empty data tables in the folder; returns their file names.</summary>
		IStringArray CreateReportTables(string folderPath);
		/// <summary>Creates the header tables in the folder; returns their file names.</summary>
		IStringArray CreateHeaderTables(string folderPath);
		/// <summary>The layout for the orientation given (portrait or landscape).</summary>
		IReportLayoutInfo GetTempateByOrientation(bool portrait);
		IReportTableInfo GetDataTableByProgName(string progName);
		IReportTableInfo GetHeaderTableByProgName(string progName);
	}
}
