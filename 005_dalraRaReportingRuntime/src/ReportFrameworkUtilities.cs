using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

using dalraRa.Common;
using dalraRa.Common.Dataset;
using static dalraRa.Common.MetadataValues;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingCoreBase.ReportStyles;
using dalraRa.ReportTemplates;

using BABusinessObjectsLib;
using BACommonInterfacesLib;
using BAInterfaces;
using BDSLib;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Output;
using ESRI.ArcGIS.Geoprocessing;

using Microsoft.Win32;

namespace dalraRa.ReportingRuntime
{
	/// <summary>
	/// Utility class for opening and exporting report files in different formats using RPT Exporter engine.
	/// </summary>
	public partial class ReportFrameworkUtilities
	{
		public static readonly int SUPPORTED_FORMATS_COUNT = 8;
		/// <summary>
		/// These flags can only be assigned in the static constructor, which sets all of them to
		/// false, so IndexToFormat always returns an empty display name and ".rpt".
		/// </summary>
		public static readonly bool SUPPORT_PDF_EXPORT;
		public static readonly bool SUPPORT_HTML_EXPORT;
		public static readonly bool SUPPORT_EXCEL_EXPORT;
		public static readonly bool SUPPORT_WORD_EXPORT;
		public static readonly bool SUPPORT_RTF_EXPORT;
		public static readonly bool SUPPORT_CSV_EXPORT;
		public static readonly bool SUPPORT_TXT_EXPORT;
		public static readonly bool SUPPORT_XML_EXPORT;

		public const string BlankReportName		= "Blank Report";
		public const string BASE_TYPE_POP		= "POP";
		public const string BASE_TYPE_HH		= "HH";
		public const string BASE_TYPE_HU		= "HU";
		public const string BASE_TYPE_BUS		= "BUS";
		public const string BASE_TYPE_GEOM		= "GEOM";
		public const string CUSTOM_TEMPLATE_TITLE_FIELDNAME = "txtTemplateTitle";
		public const string OnlineTemplatePrefix = "*";
		public const string ReportPdfFileName = "report.pdf";

		public static string[] ReportExtensions = new string[] { ".rpt", ".doc", ".pdf", ".xls" };

		/// <summary>
		/// Standard column names that CreateTable writes and CreateReportTables fills. The group
		/// suppress conditions in CreateReportImages refer to the same names.
		/// </summary>
		private const string AREA_ID_FIELDNAME		= "AREA_ID";
		private const string AREA_DESC_FIELDNAME	= "AREA_DESC";
		private const string DEMOG_ID_FIELDNAME		= "DEMOG_ID";
		private const string STORE_ID_FIELDNAME		= "STORE_ID";
		private const string STORE_NAME_FIELDNAME	= "STORE_NAME";
		private const string RING_ID_FIELDNAME		= "RING";
		private const string STORE_ADDR_FIELDNAME	= "STORE_ADDR";
		private const string AREA_DESC2_FIELDNAME	= "AREA_DESC2";
		private const string AREA_DESC3_FIELDNAME	= "AREA_DESC3";
		private const string STORE_LAT_FIELDNAME	= "STORE_LAT";
		private const string STORE_LONG_FIELDNAME	= "STORE_LONG";
		private const string SITE_NAME_FIELDNAME	= "SITE_NAME";
		private const string REGION_ID_FIELDNAME	= "REGION_ID";
		private const string HEADER1_FIELDNAME		= "HEADER1";
		private const string HEADER2_FIELDNAME		= "HEADER2";

		/// <summary>
		/// Every dynamic report column gets precision 20. Scale is 3 unless a summarization default
		/// supplies its own number of decimal places.
		/// </summary>
		private const int DEMOG_FIELD_PRECISION = 20;
		private const int DEMOG_FIELD_SCALE = 3;
		/// <summary>
		/// Cap on template-defined columns in one report data table; the standard columns come on
		/// top of it. Join tables are split at 240 by their own loop and ignore this cap.
		/// </summary>
		private const int MAX_FIELD_FOR_TABLE = 245;

		/// <summary>
		/// Static state shared by all callers. The standard geography task and the layer-to-level
		/// map are filled on first use. The region task and its feature class are rebuilt whenever
		/// the current dataset ID changes.
		/// </summary>
		private static IDSTask m_stdGeoTask;
		private static Dictionary<string, string> m_dataLayerIDtoLevelID;
		private static BADSRegionIDCalculationTask _taskRegionIDCalculation = null;
		private static IFeatureClass _regionsFC;

		public const string DATA_XML_FILE_NAME = "data.xml";
		public const string DATA_XML_TABLE_ELEMENT_NAME = "data";
		public const string DATA_XML_REPORTDATA_ELEMENT = "ReportData";

		private static readonly ReportProperty IdFieldProperty = ReportProperty.Register("IdField", typeof(string), typeof(ReportFrameworkUtilities), "");

		/// <summary>
		/// Keyed by dataset ID, then by a lowercased BDS or geography-level file path. Each value
		/// holds the MapTo names the data collections offer for that file, compared without case.
		/// </summary>
		private static Dictionary<string, Dictionary<string, HashSet<string>>> s_bds2MaptoFieldsCache = new Dictionary<string, Dictionary<string, HashSet<string>>>();

		/// <summary>
		/// Key under HKEY_CURRENT_USER that holds one string value per image format with its
		/// resolution.
		/// </summary>
		private static string resolutionKeyName = "SOFTWARE\\ESRI\\Export\\ExportObjectsParams";

		protected ReportFrameworkUtilities()
		{
		}

		/// <exception cref="Exception">In thrown case.</exception>
		public static void ExportReport(string reportFilePath, string exportPath, int exportFormatIndex, IntPtr hWnd)
		{
			// Convenience overloads. Each fills the missing arguments with null, and the chain
			// passes openReport = true unless a value is given.
			ExportReport(reportFilePath, exportPath, exportFormatIndex, hWnd, null, null);
		}
		
		/// <exception cref="Exception">In thrown case.</exception>
		public static void ExportReport(string reportFilePath, string exportPath, int exportFormatIndex, IntPtr hWnd, string macrosString, string macroFunctionName)
		{
			ExportReport(reportFilePath, exportPath, exportFormatIndex, hWnd, macrosString, macroFunctionName, null);
		}
		
		/// <exception cref="Exception">In thrown case.</exception>
		public static void ExportReport(string reportFilePath, string exportPath, int exportFormatIndex, IntPtr hWnd, string macrosString, string macroFunctionName, string outputFileName)
		{
			ExportReport(reportFilePath, exportPath, exportFormatIndex, hWnd, macrosString, macroFunctionName, outputFileName, true);
		}
		
		/// <exception cref="Exception">In thrown case.</exception>
		public static void ExportReport(string reportFilePath, string exportPath, int exportFormatIndex, IntPtr hwnd, bool openReport)
		{
			ExportReport(reportFilePath, exportPath, exportFormatIndex, hwnd, null, null, null, openReport);
		}
		
		/// <summary>
		/// Late-bound COM call. It invokes the object's "Run" method by reflection, so oApp needs
		/// no compile-time type, and oRunArgs are passed as positional arguments.
		/// </summary>
		private static void RunMacro(object oApp, object[] oRunArgs)
		{
			oApp.GetType().InvokeMember("Run", System.Reflection.BindingFlags.InvokeMethod, null, oApp, oRunArgs);
		}
		
		/// <summary>
		/// Late-bound COM call to the object's "Open" method with positional arguments; the
		/// method's return value is passed back as is.
		/// </summary>
		private static object OpenWorkbook(object oApp, object[] oRunArgs)
		{
			object oResult = oApp.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, oApp, oRunArgs);
			return oResult;
		}

		/// <summary>
		/// Maps a format slot to a display name and an extension. Slot 1 has no case. A slot that
		/// is not handled, or whose SUPPORT_ flag is false, comes back with an empty name and
		/// ".rpt".
		/// </summary>
		public static ExportFormatDescription IndexToFormat(int i)
		{
			ExportFormatDescription f = default(ExportFormatDescription);
			f.num = i;
			f.DisplayName = "";
			f.FileExtenstion = ".rpt";
			
			switch (i)
			{
				case 0:
					if (SUPPORT_PDF_EXPORT)
					{
						f.DisplayName = RMW.GetStr("IDS_ADOBE_FORMAT", typeof(ReportFrameworkUtilities));
						f.FileExtenstion = ".pdf";
					}
					break;

				case 2:
					if (SUPPORT_HTML_EXPORT)
					{
						f.DisplayName = "HTML 3.2";
						f.FileExtenstion = ".htm";
					}
					break;

				case 3:
					if (SUPPORT_HTML_EXPORT)
					{
						f.DisplayName = "HTML 4.0";
						f.FileExtenstion = ".htm";
					}
					break;

				case 4:
					if (SUPPORT_EXCEL_EXPORT)
					{
						f.DisplayName = "MS Excel 97-2000";
						f.FileExtenstion = ".xls";
					}
					break;

				case 5:
					if (SUPPORT_WORD_EXPORT)
					{
						f.DisplayName = "MS Word";
						f.FileExtenstion = ".doc";
					}
					break;

				case 6:
					if (SUPPORT_RTF_EXPORT)
					{
						f.DisplayName = RMW.GetStr("IDS_RICH_TEXT", typeof(ReportFrameworkUtilities));
						f.FileExtenstion = ".rtf";
					}
					break;

				case 7:
					if (SUPPORT_CSV_EXPORT)
					{
						f.DisplayName = RMW.GetStr("IDS_SEPARATED_VALUES", typeof(ReportFrameworkUtilities));
						f.FileExtenstion = ".csv";
					}
					break;

				case 8:
					if (SUPPORT_TXT_EXPORT)
					{
						f.DisplayName = RMW.GetStr("IDS_TEXT", typeof(ReportFrameworkUtilities));
						f.FileExtenstion = ".txt";
					}
					break;

				case 9:
					if (SUPPORT_XML_EXPORT)
					{
						f.DisplayName = "XML";
						f.FileExtenstion = ".xml";
					}
					break;
			}

			return f;
		}

		public static IDataset CopyDataset(IDataset original, string copyName, IWorkspace destinationWorkspace)
		{
			return original.Copy(copyName, destinationWorkspace);
		}
		
		/// <summary>
		/// Exports a copy of the report tables to disk in dBase or Access format.
		/// </summary>
		public static void ExportReportData(IReportMetadata meta, string reportDirectory, ReportDataExportFormats dataExportFormat, string exportPath)
		{
			// Only DBase and Access open a target workspace. The report folder name prefixes every
			// exported file name.
			IWorkspace workspace = null;

			string reportDirectoryName = new DirectoryInfo(reportDirectory).Name;

			switch(dataExportFormat)
			{
				case ReportDataExportFormats.DBase:
					workspace = dalraRa.Common.DBUtilities.CreateWorkspace(exportPath, DBUtilities.WorkspaceType.FileSystem);
					break;

				case ReportDataExportFormats.Access:
					// Access writes every table into one personal geodatabase named after the
					// report folder, e.g. "Site_5.mdb" when "Site_4.mdb" already exists. The name
					// is passed without its extension.
					string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(GetFreeFilename(exportPath, String.Format("{0}.mdb", reportDirectoryName)));
					workspace = dalraRa.Common.DBUtilities.CreateWorkspace(Path.Combine(exportPath, fileNameWithoutExtension), DBUtilities.WorkspaceType.PersonalGeodatabase);
					break;
			}

			for(int i=0; i<meta.Tables.Count; i++)
			{
				ReportTemplateMetadata.ReportTableInfo rti = meta.Tables.get_item(i) as ReportTemplateMetadata.ReportTableInfo;

				IDataset tableSource;
				// A table file name of the form "x.mdb\table" is read from that personal
				// geodatabase inside the report folder. Any other table is opened by its name as a
				// dBase table in the report folder.
				if(ReportFrameworkUtilities.IsMDBPath(rti.FileName))
				{
					var tableMdbPath = Path.Combine(meta.FolderPath, rti.FileName);
					var tableMdbWorkspace = Path.GetDirectoryName(tableMdbPath);
					var tableMdbName = Path.GetFileNameWithoutExtension(tableMdbPath);
					// Example: FolderPath "C:\R" with FileName "data.mdb\T1" gives workspace
					// "C:\R\data.mdb" and table "T1".
					tableSource = (IDataset) ((IFeatureWorkspace) dalraRa.Common.DBUtilities.OpenWorkspace(tableMdbWorkspace, DBUtilities.WorkspaceType.PersonalGeodatabase)).OpenTable(tableMdbName);
				}
				else
				{
					tableSource = (IDataset)((IFeatureWorkspace)dalraRa.Common.DBUtilities.OpenWorkspace(meta.FolderPath, DBUtilities.WorkspaceType.FileSystem)).OpenTable(rti.Name);
				}

				switch(dataExportFormat)
				{
					case ReportDataExportFormats.DBase:
						// Each table becomes its own file named "<report folder>_<table>",
						// numbered past the highest existing copy, e.g. "Site_demog_2.dbf" when
						// "Site_demog_1.dbf" exists.
						var fileNameWithotExtension = Path.GetFileNameWithoutExtension(GetFreeFilename(exportPath, String.Format("{0}_{1}.dbf", reportDirectoryName, rti.Name)));
						ReportFrameworkUtilities.CopyDataset(tableSource, fileNameWithotExtension, workspace);
						break;

					case ReportDataExportFormats.Access:
						IDatasetName tableName = new TableNameClass();
						tableName.Name = rti.Name;
						tableName.WorkspaceName = (IWorkspaceName)((IDataset)workspace).FullName;

						IFeatureDataConverter featureDataConverter = new FeatureDataConverterClass();
                        // Converts the whole table with no filter, keeping its field set. 100 is
                        // the flush interval and 0 the parent window handle.
                        featureDataConverter.ConvertTable((IDatasetName)tableSource.FullName, null, tableName, ((ITable)tableSource).Fields, "", 100, 0);
						break;
				}
			}
		}

		#region Report Framework Utilities methods

		/// <summary>
		/// The registry lookups below only feed trace output, and the 11.5 bin folder is preferred
		/// over the 11.0 one when both exist. After that, every export flag is cleared.
		/// </summary>
		static ReportFrameworkUtilities()
		{
			#region VersionCheck

			string commonFilesPath = dalraRa.Common.BARegistryUtilities.GetValue(RegistryRoots.LocalMachine, @"SOFTWARE\Business Objects\Suite 11.0\Shared", "CommonFiles") as string;
			if (commonFilesPath == null)
				commonFilesPath = string.Empty;

			// CR2008
			string commonFilesPathR2 = dalraRa.Common.BARegistryUtilities.GetValue(RegistryRoots.LocalMachine, @"SOFTWARE\Business Objects\Suite 11.5\Shared", "CommonFiles") as string;
			if (commonFilesPathR2 == null)
				commonFilesPathR2 = string.Empty;

            Logger.Trace("CommonFilesPath: " + commonFilesPath, "dalraRa.ReportingRuntime", System.Diagnostics.TraceLevel.Verbose);
            Logger.Trace("CommonFilesPathR2: " + commonFilesPathR2, "dalraRa.ReportingRuntime", System.Diagnostics.TraceLevel.Verbose);

			if (commonFilesPath != null)
			{
				string dllImportFolder = string.Empty;
				
				if (commonFilesPathR2 != string.Empty)
					dllImportFolder = Path.Combine(commonFilesPathR2, "bin");
				else if (commonFilesPath != string.Empty)
					dllImportFolder = Path.Combine(commonFilesPath, "bin");
				
				Logger.Trace("Bin folder: " + dllImportFolder, "dalraRa.ReportingRuntime", System.Diagnostics.TraceLevel.Verbose);
			}
			
			// flags set up at the top of this class are set to false as a means of discontinuing the support of exporting
			// to these formats.

			SUPPORT_PDF_EXPORT	= false;	
			SUPPORT_HTML_EXPORT	= false;	
			SUPPORT_EXCEL_EXPORT= false;
			SUPPORT_WORD_EXPORT = false;
			SUPPORT_RTF_EXPORT	= false;	
			SUPPORT_CSV_EXPORT	= false;
			SUPPORT_TXT_EXPORT	= false;
			SUPPORT_XML_EXPORT	= false;

			#endregion VersionCheck
		}

		/// <summary>
		/// This method builds the union of all fieldsMapTo collections from all templates
		/// </summary>
		public static List<string> GetRegularFieldsFromReportTemplate(IReportTemplateMetadata templMeta)
		{
			// The list keeps the first-seen order of FieldsMapTo; the set only speeds up the
			// duplicate test.
			var mapToFields = new List<string>();
			var allMapToFields = new HashSet<string>();
			
			IStringArray fieldsMapTo = templMeta.FieldsMapTo;
			for (int i=0; i<fieldsMapTo.Count; i++)
			{
				string newFieldName = fieldsMapTo.get_Element(i);
				if (!allMapToFields.Contains(newFieldName))
				{
					mapToFields.Add(newFieldName);
					allMapToFields.Add(newFieldName);
				}
			}
			return mapToFields;
		}

		/// <summary>
		/// Collection calcSumm receives summarization from all templates.
		/// Collection fields receives all fields of the border layer (if reportMeta = null)
		/// plus all missed field from report templates
		/// </summary>
		public static void CreateReportFieldsCollection(IReportTemplateMetadata[] templMetas, out ArrayList fields, out ArrayList calcSumms, out List<string> storeTotalFields, out List<string> reportTotalFields)
		{
			// Merges all templates into one field list and one summarization list. Fields come in
			// template order with duplicates dropped: MapTo fields first, then data fields used by
			// calculated summarizations. Any failure is rethrown as BAGPException 80275.
			try
			{
				fields = new ArrayList();
				calcSumms = new ArrayList();
				HashSet<string> calcSummsNames = new HashSet<string>();
				storeTotalFields = new List<string>();
				reportTotalFields = new List<string>();

				int templateIndex = 0;

				foreach (IReportTemplateMetadata meta in templMetas)
				{
					IStringArray fieldsMapTo = meta.FieldsMapTo;
					for (int i=0; i<fieldsMapTo.Count; i++)
					{
						string newFieldName = fieldsMapTo.get_Element(i);
						if (!fields.Contains(newFieldName))
							fields.Add(newFieldName);
					}

					// Store and report total names are merged across templates without duplicates;
					// GetTotalFields explains how they are named.
					foreach (string fieldStat in ReportFrameworkUtilities.GetTotalFields(meta, esriBAReportTableType.esriBAReportTableTotalsForStore, templateIndex))
						if (!storeTotalFields.Contains(fieldStat))
							storeTotalFields.Add(fieldStat);

					foreach (string fieldStat in ReportFrameworkUtilities.GetTotalFields(meta, esriBAReportTableType.esriBAReportTableTotalsForReport, templateIndex))
						if (!reportTotalFields.Contains(fieldStat))
							reportTotalFields.Add(fieldStat);

					// append summarizations from template meta
					IBDSSummarizations templateCalcSumms = meta.CalculatedSummarizations;
					if (templateCalcSumms != null)
					{
						for (int i=0; i<templateCalcSumms.Count; i++)
						{
							// The summarization is cloned before renaming, so the template keeps
							// its unprefixed name. The "f<index>_" prefix keeps equal names from
							// different templates apart.
							IBDSSummarization templateSumm = (templateCalcSumms.GetSum(i) as IClone).Clone() as IBDSSummarization;
							templateSumm.Name = CalcSummName(templateIndex, templateSumm.Name);
							calcSumms.Add(templateSumm);

							calcSummsNames.Add(templateSumm.Name);
						}

						#region Calculated Field Prefix replacement

						// A used field that names a summarization of the current template takes
						// its prefixed name, both in UsedFields and as a "[name]" token in the
						// script. For example, "[INC]" becomes "[f1_INC]" for template 1. Other
						// names stay as written.
						foreach (IBDSSummarization summ in calcSumms)
						{
							string usedFields = "";
							string[] usedFields_names = Utilities.SplitUsedFields(summ.UsedFields);
							string calcScript = summ.SummarizationScript;

							for (int i=0; i<usedFields_names.Length; i++)
							{
								string fieldName = usedFields_names[i];
								int index = templateCalcSumms.FindSummarization(fieldName);
								if (index >=0)
									usedFields_names[i] = ReportFrameworkUtilities.CalcSummName(templateIndex, fieldName);
								calcScript = calcScript.Replace("[" + fieldName + "]", "[" + usedFields_names[i] + "]");
								if (usedFields.Length > 0)
									usedFields += ",";
								usedFields += usedFields_names[i];
							}
							summ.UsedFields = usedFields;
							summ.SummarizationScript = calcScript;
						}
						// A used field that is not itself a collected summarization has to come
						// from the data, so it joins the field list.
						foreach (IBDSSummarization summ in calcSumms)
						{
							foreach(string usedField in Utilities.SplitUsedFields(summ.UsedFields))
							{
								if (!calcSummsNames.Contains(usedField) && !fields.Contains(usedField))
									fields.Add(usedField);
							}
						}
						#endregion Calculated Field Prefix replacement
					}

					templateIndex++;
				}
				
			}
			catch (Exception ex)
			{
				throw new BAGPException(80275, ex);
			}
		}
		/// <summary>
		/// Returns the field names of every table of the given type. A field uses its MapTo name,
		/// or the prefixed summarization name when MapTo is empty. Any exception gives an empty
		/// array.
		/// </summary>
		private static string[] GetTotalFields(IReportTemplateMetadata meta, esriBAReportTableType tableType, int idxTemplate)
		{
			// try to get stats field for selected structures
			try
			{
				List<string> fields = new List<string>();
				IReportTableInfos tables = meta.DataTableInfos;
				for(int i=0; i<tables.Count; i++)
				{
					IReportTableInfo table = tables.get_item(i);
					if(table.Type == tableType)
					{
						IReportFieldInfos tableFields = table.Fields;
						for (int j=0; j<tableFields.Count; j++)
						{
							IReportFieldInfo field = tableFields.get_item(j);
							string val = string.IsNullOrEmpty(field.MapTo) ? ReportFrameworkUtilities.CalcSummName(idxTemplate, field.Name) : field.MapTo;
							if(!fields.Contains(val))
								fields.Add(val);
						}
					}
				}

				return fields.ToArray();
			}
			catch
			{
				return new string[0];
			}
		}

		/// <summary>
		/// Example: (2, "POP") gives "f2_POP". OrigCalcSumName reverses this.
		/// </summary>
		internal static string CalcSummName(int templateIndex, string valueName)
		{
			return string.Format("f{0}_{1}", templateIndex, valueName);
		}

		/// <summary>
		/// Strips one "f{i}_" prefix for i from 0 to 99, e.g. "f2_POP" gives "POP". Every test runs
		/// on the original name, so at most one prefix goes. Names without a prefix, or with an
		/// index of 100 or more (e.g. "f100_X"), come back unchanged.
		/// </summary>
		internal static string OrigCalcSumName(string sumName)
		{
			string origSumName = sumName;

			for (int i=0; i<100; i++)
			{
				string prefix = string.Format("f{0}_", i);
				if(sumName.IndexOf(prefix) == 0)
					origSumName = sumName.Substring(prefix.Length, sumName.Length - prefix.Length);
			}

			return origSumName;
		}

		/// <summary>
		/// Builds fields that carry only a name; every other property keeps the FieldClass default.
		/// </summary>
		public static IFields FieldNames2Fields(ArrayList fieldsColl)
		{
			IFieldsEdit fields = new FieldsClass();
			for(int i = 0; i < fieldsColl.Count; i++)
			{
				IFieldEdit fld = new FieldClass();
				fld.Name = fieldsColl[i] as string;
				fields.AddField(fld);
			}
			return fields;
		}

		/// <exception cref="BAGPException">Thrown if an error occurs via some lower level exception (not defined here).</exception>
		public static bool CheckBoundariesInExtent(IDataset dataset, bool UseSelectedFeatures, IGeometry extent)
		{
			int featureCount;
			return DatasetUtilities.CheckBoundariesInExtent(dataset, UseSelectedFeatures, extent, out featureCount);
		}

		/// <exception cref="BAGPException">Thrown if an error occurs via some lower level exception (not defined here).</exception>
		public static bool CheckBoundariesInExtent(IDataset dataset, bool UseSelectedFeatures, IGeometry extent, out int featureCount)
		{
			return DatasetUtilities.CheckBoundariesInExtent(dataset, UseSelectedFeatures, extent, out featureCount);
		}


		/// <summary>
		/// Try get summary value (it can be the number of features or value of summary field) for given boundary.
		/// </summary>
		public static object GetSummaryValue(IBADemoCalcSummary3 summary, string summ)
		{
			// With DontShowNaInReports set, the raw value is returned. Otherwise a value flagged
			// as suppressed becomes double.NaN. A COMException whose HRESULT has low 16 bits equal
			// to 546 becomes a BAUserInfoException; any other is rethrown unchanged.
			try
			{
				if (dalraRa.Common.Utilities.DontShowNaInReports)
					return summary.get_ValueAsObject(summ);

				IBASuppressedDataInfo suppressedDataInfo = summary as IBASuppressedDataInfo;
				return suppressedDataInfo != null && suppressedDataInfo.get_ContainsSuppressedData(summ) ? (object)double.NaN :  summary.get_ValueAsObject(summ);
			}
			catch (COMException e)
			{
				const int HRESULT_CODE_MASK = 65535, USER_INFO_ERROR_CODE = 546;

				if ((HRESULT_CODE_MASK & e.ErrorCode) == USER_INFO_ERROR_CODE)
					throw new dalraRa.Common.BAUserInfoException(e.Message);

				throw;
			}
		}

		/// <summary>
		/// Applies geometry filter for given SpatialFilter instance and input boundary feature class,
		/// which is used to restrict query of this feature class.
		/// </summary>
		/// <param name="spatialFilter">IQueryFilter interface object</param>
		/// <param name="inFeatureClass">IFeatureClass interface object of the required layer</param>
		/// <param name="geom"></param>
		public static void ApplySAGeometryFilter(ISpatialFilter spatialFilter, IFeatureClass inFeatureClass, IGeometry geom)
		{
			// Does nothing when the filter or the feature class is null, and leaves the filter
			// untouched when geom is null. The geometry is projected in place into the feature
			// class's spatial reference, so the caller's object changes.
			if (spatialFilter == null || inFeatureClass == null)
				return;

			if (geom != null)
			{
				IGeoDataset geoDataInFC = inFeatureClass as IGeoDataset;
				if (geoDataInFC != null)
					geom.Project(geoDataInFC.SpatialReference);

				//add our polygon as the geometry parameter of our query
				spatialFilter.Geometry = geom;									//geom is parameter representing an input polygon
				spatialFilter.GeometryField = inFeatureClass.ShapeFieldName;	
				
				// Polygons are often submitted as the object to base the spatial query on. In such a 
				// case, any feature geometry that overlaps with the polygon will be hit. It is also 
				// possible to specify points or (poly)lines as input geometries. Depending on the actual 
				// spatial relationship between such point and line geometries and poly geometries, it 
				// may be possible to retrieve information about the polygon feature in a polygon table
				// that is overlapped by the (poly)line or point. Unlike these examples, a polygon used 
				// in a spatial selection query would not be wholly contained by the point or line 
				// geometry. In such cases the Contains value of the esriSpatialRelEnum enumeration will 
				// not select the polygon based on a spatial attribute selection with a point or a polyline. 
				// Instead, the other esriSpatialRelationship values would be used.
				spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
			}
		}

		/// <summary>
		/// Creates query filter with geometry constraint.
		/// </summary>
		/// <param name="inFC">Layer in which to make query</param>
		/// <param name="fields">Stores list of field names included in query</param>
		/// <param name="geom">Stores query geometry or null for query to all features</param>
		/// <returns>
		/// For case when geometry is provided (geom != null) 
		/// returns instance of IQueryFilter that is actually ISpatialFilter instance.
		/// </returns>
		public static IQueryFilter CreateSAGeometryFilter(IFeatureClass inFC, string[] fields, IGeometry geom)
		{
			// With geom null, a plain filter over all features is returned. The first name
			// replaces SubFields and the rest are added, so an empty array leaves SubFields at its
			// default.
			IQueryFilter pQF = null;
			if (geom != null)
			{
				SpatialFilter pSF = new SpatialFilterClass();
				ApplySAGeometryFilter(pSF,inFC, geom);
				pQF = pSF;
			}
			else
			{
				pQF = new QueryFilterClass();
			}

			bool first = true;
			foreach (string field in fields)
			{
				if (first)
				{
					pQF.SubFields = field;
					first = false;
				}
				else
					pQF.AddField(field);
			}
			return pQF;
		}

        /// <summary>
        /// Depth-first walk. A territory at the requested level is collected and its children are
        /// not searched; any other territory is searched through its children.
        /// </summary>
        private static void GetChildTerritoriesByHierarchy(Interop.TerritoryDesign.ITDHierarchy terrHierarchy, long level, IArray array)
		{
			int childCount = terrHierarchy.TerritoriesCount;
            Interop.TerritoryDesign.ITDTerritory childTerr = null;
			for (int i=0; i<childCount; i++)
			{
				childTerr = terrHierarchy[i];
				if (childTerr.TerritoryLevel == level)
					array.Add(childTerr);
				else
					GetChildTerritoriesByHierarchy(childTerr.ChildTerritories, level, array);
			}
		}

		/// <summary>
		/// Retrieves details about the standard geographies that the given feature class represents.
		/// </summary>
		/// <param name="dataFeatureClass"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"><paramref name="dataFeatureClass"/> is null</exception>
		internal static StdGeoLevelHeaderOptions GetStdGeoLevelHeaders(IFeatureClass dataFeatureClass)
		{
			// Options describe how to build a standard geography header. They stay at their
			// defaults when the feature class is not a BDS or its layer is not in the current
			// dataset.
			if (dataFeatureClass == null)
				throw new ArgumentNullException("dataFeatureClass");

			StdGeoLevelHeaderOptions options = new StdGeoLevelHeaderOptions();

			// Is this a BDS standard geography?
			var reader = Utilities.GetBDSReader(dataFeatureClass);
			if (reader == null)
				return options;

			options.DataFeatureClass = dataFeatureClass;
			var layer = DatasetUtilities.CurrentDataset.Layers.FindLayerByID(reader.StandardLayerDatasetID);
			// Here DataFeatureClass is already set, but HeaderFormat stays empty.
			if (layer == null)
				return options;

			// Parse the ReportFormat from the standard geography definition.
			var format = layer.ReportFormat ?? string.Empty;
			options.SingleDescription = layer.SingleDescription;
			options.MultipleDescription = layer.MultipleDescription;

			// Tokens are %...% pairs, so "%Name% (%State%)" holds the tokens Name and State. ID
			// and Name need fields literally called "ID" and "NAME". A missing field leaves its
			// index at -1.
			foreach (var match in StdGeoLevelHeaderOptions.FieldNamesRegex.Matches(format))
			{
				switch (((Match) match).Groups[1].Value)
				{
					case "ID":
						options.IdFieldIndex = dataFeatureClass.FindField("ID");
						break;
					case "Name":
						options.NameFieldIndex = dataFeatureClass.FindField("NAME");
						break;
					case "State":
						options.StateIsRequired = true;
						break;
				}
			}

			// Turns tokens into composite format slots: ID becomes {0}, Name {1} and State {2};
			// unknown tokens are dropped. Example: "%Name% (%State%)" becomes "{1} ({2})".
			options.HeaderFormat = StdGeoLevelHeaderOptions.FieldNamesRegex.Replace(format, m => {
				switch (m.Groups[1].Value)
				{
					case "ID": return "{0}";
					case "Name": return "{1}";
					case "State": return "{2}";
					default: return string.Empty;
				}
			});

			return options;
		}

		/// <summary>
		/// creates a BoundaryInfoData instance for a feature.
		/// </summary>
		/// <param name="feature">the feature containing the boundary.</param>
		/// <param name="nDemogID">the array index.</param>
		/// <param name="boundaryInfoIndexes"></param>
		/// <param name="siteName">new site name.</param>
		/// <param name="stdGeoLevelIDs"></param>
		/// <param name="headerOptions">steps for building envelope headers, or null if the given feature does not represent a STD-GEO</param>
		/// <returns></returns>
		public static BoundaryInfoData CreateAreaInfo(IFeature feature, int nDemogID, BoundaryInfoIndexes boundaryInfoIndexes, string siteName, IEnumIDs stdGeoLevelIDs, StdGeoLevelHeaderOptions headerOptions)
		{
			// Fallbacks when a boundary field is missing (index below 0): AreaId becomes "Area" +
			// nDemogID; StoreId takes the area ID field, or else nDemogID; RingId becomes "1";
			// AreaDescription takes the site name; StoreName is empty. Header1 and Header2 stay
			// unset unless their fields exist.
			BoundaryInfoData areaInfo = new BoundaryInfoData();
			
			if (boundaryInfoIndexes.AreaId >= 0)
				areaInfo.AreaId = feature.get_Value(boundaryInfoIndexes.AreaId).ToString();
			else
				areaInfo.AreaId = "Area" + nDemogID;

			areaInfo.DemogId = nDemogID.ToString();

			if (boundaryInfoIndexes.StoreId >= 0)
				areaInfo.StoreId = feature.get_Value(boundaryInfoIndexes.StoreId).ToString();
			else if (boundaryInfoIndexes.AreaId >= 0)
				areaInfo.StoreId = feature.get_Value(boundaryInfoIndexes.AreaId).ToString();
			else
				areaInfo.StoreId = nDemogID.ToString();

			if(boundaryInfoIndexes.Header1 >=0)
				areaInfo.Header1 = feature.get_Value(boundaryInfoIndexes.Header1).ToString();

			if(boundaryInfoIndexes.Header2 >=0)
				areaInfo.Header2 = feature.get_Value(boundaryInfoIndexes.Header2).ToString();

			if (boundaryInfoIndexes.RingId >= 0)	// 307051 
				areaInfo.RingId = feature.get_Value(boundaryInfoIndexes.RingId).ToString();
			else 
				areaInfo.RingId = "1";

			if (boundaryInfoIndexes.AreaDescription >= 0)
				areaInfo.AreaDescription = feature.get_Value(boundaryInfoIndexes.AreaDescription).ToString();
			else
				areaInfo.AreaDescription = siteName;

			if (boundaryInfoIndexes.StoreName >= 0)
				areaInfo.StoreName = feature.get_Value(boundaryInfoIndexes.StoreName).ToString();
			else
				areaInfo.StoreName = "";

			areaInfo.SiteName = siteName;

			/* 
			* TFS 252643:
			* don't use the layer (siteLayer) as it's for a single feature rather than the collection of features you're working with.
			* The best approach is to look for any BDSLib.IBDSReader. If we find it we know that it is a BDS. From there we can
			* get an IBDSLayer identified by the StandardLayerDatasetID.
			*/
			areaInfo.RegionId = GetRegionID(feature);

			// A null headerOptions marks a feature that is not a standard geography. Its address,
			// descriptions and coordinates come from its own fields.
			if (headerOptions == null)
			{
				// Not a STD-GEO:
				areaInfo.IsStdGeoLevel = false;

				// Without an address field, the store name doubles as the address.
				if (boundaryInfoIndexes.StoreAddress >= 0)
					areaInfo.StoreAddress = feature.get_Value(boundaryInfoIndexes.StoreAddress).ToString();
				else
					areaInfo.StoreAddress = areaInfo.StoreName;

				if (boundaryInfoIndexes.AreaDescription2 >= 0)
					areaInfo.AreaDescription2 = feature.get_Value(boundaryInfoIndexes.AreaDescription2).ToString();
				else
					areaInfo.AreaDescription2 = string.Empty;

				if (boundaryInfoIndexes.AreaDescription3 >= 0)
					areaInfo.AreaDescription3 = feature.get_Value(boundaryInfoIndexes.AreaDescription3).ToString();
				else
					areaInfo.AreaDescription3 = string.Empty;

				// Latitude and longitude go through a localized format string, so the stored value
				// is display text, not a number.
				if (boundaryInfoIndexes.StoreLatitude >= 0)
				{
					//TFS #278948 0 Is resulting in 0°0'0" 
					string latitude = string.Format(dalraRa.ReportingRuntime.res.localization.IDS_LAT_LONG_FORMAT, feature.get_Value(boundaryInfoIndexes.StoreLatitude));
					areaInfo.StoreLatitude = latitude;
				}
				else
					areaInfo.StoreLatitude = string.Empty;

				if (boundaryInfoIndexes.StoreLongitude >= 0)
				{
					string longitude = string.Format(dalraRa.ReportingRuntime.res.localization.IDS_LAT_LONG_FORMAT, feature.get_Value(boundaryInfoIndexes.StoreLongitude));
					areaInfo.StoreLongitude = longitude;
				}
				else
					areaInfo.StoreLongitude = string.Empty;
			}
			else
			{
				//	The idea here is that the geography being used in the report is a Standard Geography. In this case we want 
				//	to display the information for which Standard Geography is in the report. We shouldn't display everything 
				//	that is within the extent, even outside the boundary. Given that, if this report is for something like a few 
				//	census block groups, it would be standard for it to be in or near one county, one city and one zip. In that 
				//	case we should be displaying for example, "Zip:10001 City:NEW YORK County:New York, NY".

				// STD-GEO
				areaInfo.IsStdGeoLevel = true;

				StringBuilder sb = new StringBuilder();

				// Just display the first 3 selected
				// TFS 231681: If we are getting more than three it is most likely the user sees the table with all the STD-GEOs selected
				// and is then printing just the selected ones.  In this case we should just display the titles for all the geos selected.
				List<IFeature> selectedStdGeoFeats = new List<IFeature>();
				int nOfSelectedFeats = 0;
				bool moreThanThree = false;

				// With a selection, every ID is counted but only the first three features are
				// fetched. A negative ID ends the enumeration.
				if (stdGeoLevelIDs != null)
				{
					stdGeoLevelIDs.Reset();
					while (true)
					{
						int foundOID = stdGeoLevelIDs.Next();
						if (foundOID < 0)
							break;
						if (selectedStdGeoFeats.Count < 3)
							selectedStdGeoFeats.Add(headerOptions.DataFeatureClass.GetFeature(foundOID));

						nOfSelectedFeats++;
					}
				}
				else
				{
					// Was called from Standard Geography
					selectedStdGeoFeats.Add(feature);
					nOfSelectedFeats = 1;
				}

				moreThanThree = false;
				for (int j= 0; j <selectedStdGeoFeats.Count; j++)
				{
					IFeature selectedFeature = selectedStdGeoFeats[j];

					string idField = null;
					if (headerOptions.IdFieldIndex >= 0)
						idField = (string)selectedFeature.get_Value(headerOptions.IdFieldIndex);

					string nameField = null;
					if (headerOptions.NameFieldIndex >= 0)
						nameField = (string)selectedFeature.get_Value(headerOptions.NameFieldIndex);

					string stateField = null;
					// State comes from the regions layer, which maps a region code to its
					// abbreviation.
					if (headerOptions.StateIsRequired)
						stateField = GetRegion(GetRegionID(selectedFeature));

					// The first entry always goes in. If any later entry would push the text past
					// 60 characters, the loop stops and the whole text is cleared below. Example:
					// two 35-character names reach 37 + 35 = 72, so the header ends up empty.
					string newText = string.Format(headerOptions.HeaderFormat, idField, nameField, stateField);
					
					// Trim to 3 lines
					if (j > 0 && sb.Length + newText.Length > 60)
					{
						moreThanThree = true; // Even the second one would cause the length to exceed 60...
						break;
					}

					// Every entry ends with ", ", and the two characters after the last entry are
					// removed below.
					sb.Append(newText + ", ");
				}

				// Remove trailing separator.
				if (sb.Length > 1)
					sb.Length -= 2;

				// The header is cleared when the entries overflowed or when more than three
				// features were selected. It therefore either lists every selected feature or is
				// empty.
				if (moreThanThree || selectedStdGeoFeats.Count < nOfSelectedFeats)
					sb.Length = 0; // erase everything

				string ss = sb.ToString();
				// Next, AreaDescription2 gets a count text: SingleDescription for one feature, or
				// MultipleDescription with the count as {0} for more. With zero selected it keeps
				// its prior value.
				areaInfo.StoreAddress = ss;

				// Update for both cases. StoreAddress == StudyArea == big list of city, cnty, zip... 
				// Add "3 of 125" style...
				if (nOfSelectedFeats == 1)
					areaInfo.AreaDescription2 = headerOptions.SingleDescription;
				else if (nOfSelectedFeats > 1)
					areaInfo.AreaDescription2 = string.Format(headerOptions.MultipleDescription, nOfSelectedFeats);
                
				// All standard geography areas share store ID "0", so they group as one store
				// wherever rows are grouped by STORE_ID.
				areaInfo.StoreId = "0";
				areaInfo.AreaDescription = ss;
			}

			return areaInfo;
		}

		internal static string GetRegion(string regionId)
		{
			// Maps a region code to its abbreviation. An empty code or no matching region gives
			// null; a dataset without a regions layer gives an empty string.
			if (string.IsNullOrEmpty(regionId))
				return null;
			
			// This has to run before _regionsFC is read, because it also sets _regionsFC for the
			// current dataset.
			BADSRegionIDCalculationTask regionCalcTask = GetRegionCalcTask();
			if (regionCalcTask == null)
				return string.Empty;
			
			// Single quotes in the code are doubled so the value stays inside the SQL string
			// literal.
			string filter = string.Format("{0} = '{1}'", regionCalcTask.RegionCodeField, EscapeQueryValue(regionId));
			IQueryFilter queryFilter = new QueryFilterClass();
			queryFilter.WhereClause = filter;
			queryFilter.SubFields = regionCalcTask.RegionAbbreviationField;
			IFeature stateFeat = _regionsFC.Search(queryFilter, true).NextFeature();
			int stateIdx = _regionsFC.FindField(regionCalcTask.RegionAbbreviationField);
			if (stateFeat == null || stateIdx < 0)
				return null;

			return stateFeat.get_Value(stateIdx) as string;
		}

		/// <summary>
		/// Example: "a'b" gives "a''b"; null stays null.
		/// </summary>
		private static string EscapeQueryValue(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Determines the region for the given feature.
		/// </summary>
		/// <remarks>
		/// 
		/// <ul>
		///     <li>A region is defined using a special layer: RegionsLayer, in the principle BDS. The special layer is a polygon feature layer.</li>
		/// </ul>
		/// 
		/// <ul>
		///     <li>RegionCodeField specifies the field containing the Unique ID (same types as ID fields in standard geographies).</li>
		///     <li>RegionAbbreviationField specifies the field used for output in reports and geographies.</li>
		/// </ul>
		/// 
		/// <ul>
		///     <li>feature must be in a layer that is derived from a standard geography used to generate a segmentation, your project CRS and 
		/// spatial reference, the BDS metadata, and the special layer must all be "aligned" or "in sync": they have to be in sync for this 
		/// algorithm to work.</li>
		/// </ul>
		/// 
		/// <ul>
		///     <li>To check if the standard geography is in a super region defined by the regions layer, all of the feature's component
        /// standard geography features must return the same Region ID (same Region).</li>
		/// </ul>
		/// 
		/// <ul>
        /// <li>If the Segmentation layer (the BDS standard geography the feature is from) is at a higher standard geography level than the
        /// layer, RegionsLayer then a conversion (sort-down operation) must be applied on Segmentation Layer features so that the
        /// feature, in feature.GeographyUnitTable, has the lower (sorted-by) level id field values which will be processed using
        /// RegionsLayer.</li>
		/// </ul>
		/// </remarks>
		/// <param name="feature">A feature in a standard geography layer.</param>
		/// <returns>The region of the given feature, if applicatble, or an empty string if not.</returns>
		internal static string GetRegionID(IFeature feature)
		{
			// See if this feature is part of a standard geography layer.
			var fc = feature.Table as IFeatureClass;
			// Three routes are tried in turn. A local segmentation layer resolves through its
			// component standard geography features. A feature taken straight from a BDS under the
			// demography folders resolves through its own OID. Anything else, or a route that
			// returns false, falls back to the centroid of the shape.
			IFeatureClass geoFC = null;
			StdGeoLevelsMd stdGeoMd = GetStdGeoMetadata(fc);

			if (stdGeoMd != null && stdGeoMd.IsLocal)
			{
				var layerIn = DatasetUtilities.GetBADataQuery();
				try
				{
					// Any exception in this route is swallowed, and the geometry lookup at the end
					// still runs.
					geoFC = layerIn.get_FeatureClass(stdGeoMd.DSLayerID, DatasetUtilities.CurrentDatasetID);

					//BR-675: the feature vs standard geo areas alignment check is not done here.
					if (FeatureClassIsStandardBDS(geoFC))
					{
						// Gather the list of component features...
						List<int> oids = new List<int>(stdGeoMd.GetCount());
						// Component features are the entries listed for this feature's OID in the
						// segmentation metadata; entries without an OID are skipped.
						foreach (var pair in stdGeoMd.GetValuesByKey(feature.OID.ToString()))
						{
							if (pair.OidGL.HasValue)
								oids.Add(pair.OidGL.Value);
						}

						string regionID;

						// CR228533 Projection Issue - all features are derived from the same layer because alignment is checked
						if (GetRegionID(geoFC, oids, out regionID))
							return regionID;
					}
				}
				catch
				{
				}
			}
			else
			{
				// Use feature's OID to identify it.
			
				// CR228533 Projection Issue - all features are derived from the same layer because alignment is checked
				string regionID;
				if (FeatureClassIsStandardBDS(fc) && GetRegionID(fc, new[] { feature.OID }, out regionID))
					return regionID;
			}

			// CR228533 Projection Issue - feature is not derived from a geography layer so it will be in the project CRS.
			// We should be able to calculate the region. 
			return GetRegionID(feature.ShapeCopy);
		}
		
		/// <summary>
		/// Returns false only when the sort-down table or a matching row is missing, which sends
		/// the caller to the geometry lookup. It returns true with an empty ID when the dataset has
		/// no regions layer, when the features sit above the regions level, when none has an ID, or
		/// when they fall in different regions.
		/// </summary>
		internal static bool GetRegionID(IFeatureClass stdGeoFC, IEnumerable<int> oids, out string regionID)
		{
			regionID = "";
			var geoDatasetID = Utilities.GetBDSReader(stdGeoFC).StandardLayerDatasetID;
			string fromLevelID = GetLevelIDByDataLayerID(geoDatasetID);

			BADSRegionIDCalculationTask regionCalcTask = GetRegionCalcTask();
			if (regionCalcTask == null)
				return true;

			// Levels above the regions layer have no single region, so the ID stays empty.
			if (regionCalcTask.HigherLevels.Any(hLevel => hLevel.Name == fromLevelID))
				return true;

			string regionsLevelID = GetLevelIDByDataLayerID(regionCalcTask.RegionsDataLayer);

			List<string> stdGeoIDs = new List<string>();

			// IDs are read from a string field named "ID". Without that field nothing is collected
			// and the region stays empty.
			int stdGeoHeiararchyIDindex = stdGeoFC.FindField("ID");
			if (stdGeoHeiararchyIDindex >= 0)
			{
				foreach(var oid in oids)
				{
					stdGeoIDs.Add((string)stdGeoFC.GetFeature(oid).get_Value(stdGeoHeiararchyIDindex));
				}
			}
			if(stdGeoIDs.Count == 0)
				return true;

			#region Sorting Low-Level features to regions level

			IDSComplexProperty geoTable = null;
			ITable table = null;

			// Features below the regions level are mapped up through a GeographyUnitTables entry
			// that links the two levels. The entry may list the levels either way round; needSwap
			// picks which column is searched and which is read.
			if (fromLevelID != regionsLevelID) // sorting needed
			{
				if (m_stdGeoTask == null)
					GetStdGeoTask();

				IDSArrayProperty tablesArr = m_stdGeoTask.ArrayProperties.GetPropertyByName("GeographyUnitTables");
				
				bool needSwap = false;
				for (int i=0; i < tablesArr.Count; i++)
				{
					IDSComplexProperty table2 = tablesArr.GetProperty(i);

					string fromLevel = table2.SimpleProperties.GetValueByName("LevelID");
					string toLevel = table2.SimpleProperties.GetValueByName("SortedByLevelID");
					
					if (fromLevel == fromLevelID && toLevel == regionsLevelID)
					{
						needSwap = false;
						geoTable = table2;
						break;
					}
					else if (toLevel == fromLevelID && fromLevel == regionsLevelID)
					{
						needSwap = true;
						geoTable = table2;
						break;
					}
				}
				if (geoTable == null)
					return false;

				string tableID = geoTable.SimpleProperties.GetValueByName("TableID");
				table = DatasetUtilities.GetBADataQuery().get_Table(tableID, DatasetUtilities.CurrentDatasetID);
				if (table == null)
					return false;

				string fromIDFieldName = needSwap ? geoTable.SimpleProperties.GetValueByName("IDField") : geoTable.SimpleProperties.GetValueByName("SortedByIDField");
				string toIDFieldName = needSwap ? geoTable.SimpleProperties.GetValueByName("SortedByIDField") : geoTable.SimpleProperties.GetValueByName("IDField");
				// Each ID is replaced by the region-level ID from the first matching row. For
				// example, two block IDs that both sort into region "R1" both become "R1".
				for (int i = 0; i < stdGeoIDs.Count; i++)
				{
					string filter = string.Format("{0} = '{1}'", toIDFieldName, EscapeQueryValue(stdGeoIDs[i]));
					IQueryFilter queryFilter = new QueryFilterClass();
					queryFilter.WhereClause = filter;
					IRow row = table.Search(queryFilter, true).NextRow();
					if (row == null)
						return false;

					int toStdGeoIDIndex = table.FindField(fromIDFieldName);
					string higherLevelId = row.get_Value(toStdGeoIDIndex).ToString();
				
					stdGeoIDs[i] = higherLevelId;
				}
			}

			#endregion Sorting Low-Level features to regions level

			// All IDs must agree. One differing ID leaves the region empty, e.g. ["R1", "R1",
			// "R2"] gives "".
			for (int i = 1; i < stdGeoIDs.Count; i++)
			{
				if (stdGeoIDs[0] != stdGeoIDs[i])
					return true;
			}

			regionID = stdGeoIDs[0];
			return true;
		}

		/// <summary>
		/// gets a BADSStandardGeographyTask instance for standard geography searching
		/// </summary>
		private static void GetStdGeoTask()
		{
			m_stdGeoTask = DatasetUtilities.GetStandardGeographyTask();
		}

		/// <summary>
		/// The map is built from GeographyLevelLayers on the first call and then reused. Keys are
		/// lowercased, so lookups ignore case. Unknown layer IDs give an empty string.
		/// </summary>
		private static string GetLevelIDByDataLayerID(string dataLayerID)
		{
			if (m_dataLayerIDtoLevelID == null)
			{
				if (m_stdGeoTask == null)
					GetStdGeoTask();

				m_dataLayerIDtoLevelID = new Dictionary<string, string>();
				
				IDSArrayProperty levelArr = m_stdGeoTask.ArrayProperties.GetPropertyByName("GeographyLevelLayers");
				for (int i = 0; i < levelArr.Count; i++)
				{
					IDSComplexProperty level = levelArr.GetProperty(i);
					IDSComplexProperty dataFL2 = level.ComplexProperties.GetPropertyByName("DataFL");
					if (dataFL2 == null)
						dataFL2 = level.ComplexProperties.GetPropertyByName("DataFeatureLayer");
					if (dataFL2 != null)
					{
						string layerID = dataFL2.SimpleProperties.GetValueByName("LayerID");
						string levelID = level.SimpleProperties.GetValueByName("LevelID");

						string listOfOIDs = dataFL2.SimpleProperties.GetValueByName("ListOfOIDs");
						// Layers restricted by a ListOfOIDs are left out, and the first level wins
						// for a repeated layer ID.
						if (string.IsNullOrEmpty(listOfOIDs) && !m_dataLayerIDtoLevelID.ContainsKey(layerID.ToLower()))
							m_dataLayerIDtoLevelID.Add(layerID.ToLower(), levelID);
					}
				}
			}

			string resultLevelID;
			if (m_dataLayerIDtoLevelID.TryGetValue(dataLayerID.ToLower(), out resultLevelID))
				return resultLevelID;
			else
				return "";
		}

		/// <summary>
		/// determines the region in which the given geometry should fall.  The geometry expected
		/// is the envelope for a building rather than its footprint.
		/// </summary>
		/// <param name="featureGeom">an IGeometry instance.</param>
		/// <returns>the ID value of the region.</returns>
		internal static string GetRegionID(IGeometry featureGeom)
		{
			// An area is reduced to its centroid, which must lie within a region polygon. Other
			// geometry is projected in place, so it should be a copy; the caller in this file
			// passes ShapeCopy. No regions layer, or no containing region, gives an empty string.
			BADSRegionIDCalculationTask regionCalcTask = GetRegionCalcTask();
			if (regionCalcTask == null)
				return "";

			// we're really interested in the centroid...
			IGeometry geom = featureGeom;
			if (featureGeom is IArea)
				geom = ((IArea) featureGeom).Centroid;

			// need the geometry in the same spatial reference as the regions layer.
			ISpatialReference spatRefRegions = ((IGeoDataset) _regionsFC).SpatialReference;
			geom.Project(spatRefRegions);

			// Build the spatial filter.
			var spatFilter = new SpatialFilter
			{
				SubFields  = regionCalcTask.RegionCodeField,
				Geometry   = geom,
				SpatialRel = esriSpatialRelEnum.esriSpatialRelWithin
			};

			IFeature featRegion = _regionsFC.Search(spatFilter, true).NextFeature();

			return featRegion == null ? "" : featRegion.get_Value(_regionsFC.FindField(regionCalcTask.RegionCodeField)).ToString();
		}

		/// <summary>
		/// initializes a BADSRegionIDCAlculationTask instance for the current dataset.
		/// </summary>
		private static BADSRegionIDCalculationTask GetRegionCalcTask()
		{
			// The cached task is reused while the current dataset ID stays the same. When Init
			// fails, both caches are cleared and null is returned, so callers must test for null
			// before touching _regionsFC.
			var currentDataset = DatasetUtilities.CurrentDataset;

			if (_taskRegionIDCalculation != null)
			{	// use existing one
				if (_taskRegionIDCalculation.DatasetID == DatasetUtilities.CurrentDataset.ID)
					return _taskRegionIDCalculation;
			}

			var regionCalcTask = new BADSRegionIDCalculationTask();
			if (!regionCalcTask.Init(currentDataset))
			{ // No Regions Layer defined
				_taskRegionIDCalculation = null;
				_regionsFC = null;
				return null;
			}

			_regionsFC   = DatasetUtilities.GetBADataQuery().get_FeatureClass(regionCalcTask.RegionsLayer, regionCalcTask.DatasetID);
			_taskRegionIDCalculation = regionCalcTask;

			return _taskRegionIDCalculation;
		}

		/// <summary>
		/// looks ahead in the list and fixes this and succeeding ring id values.
		/// </summary>
		/// <param name="areaInfos"></param>
		internal static void CorrectRings(List<BoundaryInfoData> areaInfos)
		{
			// Renumbers rings 1, 2, 3... within each store, ordered by their current ring numbers.
			// Stores keep first-seen order, a non-numeric or negative ring counts as 0, and equal
			// rings keep list order. Example: store A with rings "3" and "1" and store B with ring
			// "5" gives A "2" and "1", B "1".
			SortedList storeIds = new SortedList();
			SortedList geogs = new SortedList();
			foreach (BoundaryInfoData info in areaInfos)
			{
				int idOrdinal = storeIds.Count;
				if (storeIds.ContainsKey(info.StoreId))
					idOrdinal = (int) storeIds[info.StoreId];
				else
					storeIds.Add(info.StoreId, idOrdinal);

				// What if RingId is not a number???
				int ring = 0;
				try
				{
					ring = Int32.Parse(info.RingId);
					if (ring < 0) ring = 0;
				}
				catch
				{
				}
				// The key packs store ordinal × 2^48 and ring × 65536, leaving the low 16 bits for
				// a duplicate counter. Example: ordinal 1, ring 2 gives 281474976710656 + 131072 =
				// 281474976841728, and a second ring 2 of that store takes the next key.
				long key = 281474976710656L * idOrdinal + ring * 65536;
				while (geogs.ContainsKey(key))
					key++;
				geogs.Add(key, info);
			}

			int prevOrdinal = 0;
			int lastRing = 0;

			// this is where we correct the ring id - which should start from 1
			// for each new store...
			foreach (DictionaryEntry thisItem in geogs)
			{
				// Dividing by 2^48 recovers the store ordinal. A new ordinal restarts numbering at
				// 1; the first store has ordinal 0, which matches the initial prevOrdinal.
				int ordinal = (int) ((long) thisItem.Key / 281474976710656L);
				if (ordinal != prevOrdinal)
					lastRing = 0;

				prevOrdinal = ordinal;
				lastRing++;

				BoundaryInfoData thisInfo = (BoundaryInfoData) thisItem.Value;
				thisInfo.RingId = lastRing.ToString();
			}
		}
        
		/// <summary>
		/// We check if the feature class is a local copy of a real disc bds
		/// </summary>
		/// <param name="featureClass"></param>
		/// <returns></returns>
		public static bool FeatureClassIsStandardBDS(IFeatureClass featureClass)
		{
			// True when the feature class is a BDS whose path contains any demography data folder,
			// compared without case. The folder may appear anywhere in the path, since this is a
			// substring test.
			bool result = false;
			//if it belongs to the current data set dir, we assume it's stdGeo feature class.
			if (Utilities.IsFeatureClassBDS(featureClass))
			{
				string bdsPath = Utilities.GetBDSPath(featureClass);
                foreach (var dir in DatasetUtilities.DemographyDataDirs)
                {
                    if (bdsPath.IndexOf(dir, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        result = true;
                            // see if this bds path is in one of the demography data dirs.
                        break;
                    }
                }
			}
			return result;
		}

		public static StdGeoLevelsMd GetStdGeoMetadata(IFeatureClass FC)
		{
			return Utilities.GetStdGeoMetadata(FC);
		}

		/// <summary>
		/// copies the designated temlate files to the referenced report folder
		/// </summary>
		/// <param name="templateMeta"></param>
		/// <param name="reportMeta"></param>
		public static void CopyTemplateFiles(IReportTemplateMetadata templateMeta, IReportMetadata reportMeta)
		{
			// Copy report.xml to Report_xxx folder if it exists
			string reportXmlFilePath = reportMeta.FolderPath;
			// report.xml overwrites any copy already in the report folder.
			string reportXMLFileName = Path.Combine (templateMeta.FolderPath, "report.xml");
			if (File.Exists(reportXMLFileName))
			{
				string newName = Path.Combine (reportXmlFilePath, "report.xml");
				File.Copy (reportXMLFileName, newName, true);
			}			

			IReportTemplateMetadata2 th2 = templateMeta as IReportTemplateMetadata2;
			if (th2 != null)
			{
				// copy image files that are stored  in the Template directory to the report directory
				IImageInfos staticImages = th2.StaticImages;
				if (staticImages != null)
				{
					for (int i=0; i< staticImages.Count;i++)
					{
						IImageInfo  imgInfo = staticImages.get_item(i);
						string path =  Path.Combine (templateMeta.FolderPath, imgInfo.FileName);
						if (File.Exists (path))
						{
							string newImgFile = Path.Combine (reportXmlFilePath, Path.GetFileName (imgInfo.FileName));
							// Images are copied under their bare file name, so subfolders are
							// dropped. An image already present in the report folder makes this
							// copy throw, because overwrite is off.
							File.Copy (path, newImgFile, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies report.xml and the listed files under the same names; names missing from the
		/// source are skipped.
		/// </summary>
		internal static void CopyTemplateFiles(FileContainer sourceDirectory, FileContainer targetDirectory, IEnumerable<string> additionalFiles)
		{
			if(sourceDirectory.Contains("report.xml"))
				targetDirectory.Copy(sourceDirectory, "report.xml", "report.xml");

			if(additionalFiles != null)
			{
				foreach (var fileName in additionalFiles)
				{
					if (sourceDirectory.Contains(fileName))
						targetDirectory.Copy(sourceDirectory, fileName, fileName);
				}
			}
		}

		/// <summary>
		/// templateMeta must be a ReportTemplateMetadata, or the cast throws.
		/// </summary>
		internal static void CopyTemplateFiles(IReportTemplateMetadata templateMeta, string targetDirectory)
		{
			var sourceDir = new FileBasedFileContainer(templateMeta.FolderPath);
			var targetDir = new FileBasedFileContainer(targetDirectory);
			CopyTemplateFiles(sourceDir, targetDir, ((ReportTemplateMetadata) templateMeta).StaticImages.Cast<IImageInfo>().Select(i => i.FileName));
		}

		/// <summary>
		/// CreateReportFolder tries to create Report_xxx folder (xxx - number) after templateMeta and it's subitems.
		/// </summary>
		/// <returns>Returns name of created report folder or empty string if report folder hasn't been created.</returns>
		/// <remarks>
		/// May throw BAException if any error occured while copying the report folder and it's content.
		/// </remarks>
		/// <exception cref="BAException">Thrown if cannot create report directory, or other error occurs.</exception>
		public static IReportMetadata CreateReportFolder(IReportTemplateMetadata templateMeta, string reportFolderPath, string reportFileName, string reportTitle, out List<object> createdFiles)
		{
			// createdFiles collects the folder, only when it is created here, and every table
			// file. Any exception deletes reportFolderPath recursively when it was created here,
			// and then rethrows.
			createdFiles = new List<object>();

			try
			{
				if (templateMeta == null)
					return null;

				if (!Directory.Exists(reportFolderPath))
				{
					IOUtilities.CreateFoldersChain(reportFolderPath);
					createdFiles.Add(reportFolderPath);
				}

				// Create the report tables
				templateMeta.IsStoreNameFieldRequired();
				IStringArray fileNames = templateMeta.CreateReportTables(reportFolderPath);
				for (int i = 0; i < fileNames.Count; i++)
				{
					createdFiles.Add(fileNames.get_Element(i));
				}
				
				// Create dummy report
				IReportMetadata reportMeta = new ReportMetadata(templateMeta, reportFolderPath);
				reportMeta.Report.FileName = reportFileName;
				reportMeta.Report.Title = reportTitle;


				CopyTemplateFiles(templateMeta, reportMeta.FolderPath);
				
				#region Metadata Changes for Versioning

				// Set Version of resulting metadata to the version of Data it was created with:
				try
				{
					// A dataset that is not IDSDataset3, or whose version cannot be read, leaves
					// Version unset.
					var ds = DatasetUtilities.CurrentDataset as IDSDataset3;
					reportMeta.Version = ds.Version;
				}
					// Version may be unusable while in turbo mode, but then - it's not applicable anyway
				catch { }

				#endregion Metadata Changes for Versioning


				// Store the report template to which the report corresponds
				reportMeta.Report.TemplateName = templateMeta.TemplateName;

				// Metadata is written last, so it records the template name and the version.
				reportMeta.Serialize(reportFolderPath);

				return reportMeta;
			}
			catch
			{
				if (createdFiles.Contains(reportFolderPath))
					Directory.Delete(reportFolderPath, true);
				throw;
			}
		}

		/// <summary>
		/// CreateReportFolder tries to create Report_xxx folder (xxx - number) after templateMeta and it's subitems from Report_Template_xxx folder.
		/// </summary>
		/// <returns>Returns name of created report folder or empty string if report folder hasn't been created.</returns>
		/// <remarks>
		/// May throw BAException if any error occured while copying the report folder and it's content.
		/// </remarks>
		/// <exception cref="BAException">Thrown if cannot create report directory, or other error occurs.</exception>
		public static IReportMetadata CreateReportFolder(IReportTemplateMetadata templateMeta, BoundaryData data, ArrayList allMapToFields, string outReportsFolder, string boundaryName, int templateIndex, bool addDataToBoundary)
		{
			BoundaryData[] arr = new BoundaryData[1] {data};
			return CreateReportFolder(templateMeta, arr, allMapToFields, outReportsFolder, boundaryName, templateIndex, addDataToBoundary, false);
		}

        public static IReportMetadata CreateReportFolder(IReportTemplateMetadata templateMeta, BoundaryData data, ArrayList allMapToFields, string outReportsFolder, string boundaryName, int templateIndex, bool addDataToBoundary, bool atSameFolder)
		{
			BoundaryData[] arr = new BoundaryData[1] {data};
			return CreateReportFolder(templateMeta, arr, allMapToFields, outReportsFolder, boundaryName, templateIndex, addDataToBoundary, atSameFolder);
		}
		/// <param name="boundaryName">Used to specify report's title in report's metadata file. Default title is specified in template's metadata file.</param>
		public static IReportMetadata CreateReportFolder(IReportTemplateMetadata templateMeta, BoundaryData[] data, ArrayList allMapToFields, string outReportsFolder, string boundaryName, int templateIndex, bool addDataToBoundary)
		{
			return CreateReportFolder(templateMeta, data, allMapToFields, outReportsFolder, boundaryName, templateIndex, addDataToBoundary, false);
		}

        public static IReportMetadata CreateReportFolder(IReportTemplateMetadata templateMeta, BoundaryData[] data, ArrayList allMapToFields, string outReportsFolder, string boundaryName, int templateIndex, bool addDataToBoundary, bool atSameFolder)
		{
			return CreateReportFolder(templateMeta, data, allMapToFields, outReportsFolder, boundaryName, templateIndex, addDataToBoundary, atSameFolder, null);
		}

		/// <summary>
		/// Returns null when the template or its table list is missing. Data goes to dBase tables
		/// when the template has no report.xml, and to the XML data writer otherwise. Either way,
		/// join tables are added when addDataToBoundary is set. Errors are rethrown as
		/// BAGPException 80280.
		/// </summary>
		public static IReportMetadata CreateReportFolder(IReportTemplateMetadata templateMeta, BoundaryData[] data, ArrayList allMapToFields, string outReportsFolder, string boundaryName, int templateIndex, bool addDataToBoundary, bool atSameFolder, object defaults)
		{
			try
			{
				if (templateMeta == null)
					return null;

				if (templateMeta.DataTableInfos == null)
					return null;


				string templateFolderName = Path.GetFileName(templateMeta.FolderPath);
				if (!string.IsNullOrEmpty(boundaryName))
				{ 
					templateFolderName += " - " + boundaryName;
				}

#region validate templateFolder name

				// Example: template folder "Demographic Summary" with boundary "Site A/B" gives
				// "Demographic Summary - Site A_B". Spaces and slashes are trimmed only at the
				// ends.
				templateFolderName = templateFolderName.Trim(" \\/".ToCharArray());
				char[] invalidChars = Path.GetInvalidFileNameChars();
				foreach (char invalidChar in invalidChars)
				{
					templateFolderName = templateFolderName.Replace(invalidChar, '_');
				}

#endregion validate templateFolder name

				//get name for report dir with suffix
				string reportDirName = IOUtilities.GetFreeFilename(outReportsFolder, templateFolderName);
		
				//report title may be different from a boundary name
				string reportTitle = templateMeta.TemplateInfo.Title;
				// Only an empty boundary name keeps the template title.
				if (boundaryName != string.Empty)
					reportTitle = boundaryName;

				IReportMetadata reportMeta = new ReportMetadata();
				reportMeta.FolderPath = reportDirName;
				reportMeta.Report.Title = reportTitle;

				//create a dir with good name
				if (!Directory.Exists(reportDirName))
					IOUtilities.CreateFoldersChain(reportDirName);

				if (ReportFrameworkUtilities.NeedToCreateRPT(reportMeta,templateMeta))
				{
					PerformanceUtilities.BeginProfiling("CreateReportTables()");
					ReportFrameworkUtilities.CreateReportTables(templateMeta, reportMeta, data, allMapToFields, outReportsFolder, boundaryName, templateIndex, addDataToBoundary, atSameFolder, defaults);
					PerformanceUtilities.EndProfiling();
				}
				else
				{
					PerformanceUtilities.BeginProfiling("Xml Writer");
					ReportDataXmlWriter w = new ReportDataXmlWriter(templateMeta);
					w.Write(reportMeta,data,allMapToFields,templateIndex);
					PerformanceUtilities.EndProfiling();
					if (addDataToBoundary)
						ReportFrameworkUtilities.AddDataToBoundaryLayer(templateMeta, reportMeta, data, allMapToFields, templateIndex, defaults);

				}

				CopyTemplateFiles(templateMeta, reportMeta);
				#region Metadata Changes for Versioning

				// Set Version of resulting metadata to the version of Data it was created with:
				try
				{
					var ds = DatasetUtilities.CurrentDataset as IDSDataset3;
					reportMeta.Version = ds.Version;
				}
					// Version may be unusable while in turbo mode, but then - it's not applicable anyway
				catch {  }

				#endregion Metadata Changes for Versioning

				// Store the report template to which the report corresponds
			
				reportMeta.Report.TemplateName = templateMeta.TemplateName;
			
				reportMeta.Serialize(reportDirName);
						
				return reportMeta;
			}
			catch (Exception ex)
			{
					throw new BAGPException(80280, ex);
			}
		}

		/// <summary>
		/// indices[m][k] is the position of field k of table m in allMapToFields, or -1 when it is
		/// not mapped. The row arrays in data use the same positions. countValues[m] counts the
		/// mapped fields of each table.
		/// </summary>
		private static void CreateReportTables(IReportTemplateMetadata templateMeta, IReportMetadata reportMeta, BoundaryData[] data, ArrayList allMapToFields, string outReportsFolder, string boundaryName, int templateIndex, bool addDataToBoundary, bool atSameFolder, object defaults)
		{
			try
			{
				//count values to be filled in for each report table and store indices in report
			
				int[] countValues = new int[templateMeta.DataTableInfos.Count];
				int[][] indices = new int[templateMeta.DataTableInfos.Count][];
				bool needStoreRing = false;
				for (int i = 0; i < templateMeta.DataTableInfos.Count; i++)
				{
					countValues[i] = 0;
					IReportTableInfo ti = templateMeta.DataTableInfos.get_item(i);
					
					// Any store-total or report-total table sets needStoreRing. That later makes
					// unmapped tables get real data tables instead of empty ones.
					if (ti.Type != esriBAReportTableType.esriBAReportTableByArea)
						needStoreRing = true;

					if (ti.Fields != null)
					{
                        indices[i] = new int[ti.Fields.Count];
                    
						for (int j = 0; j < ti.Fields.Count; j++)
						{
							indices[i][j] = -1;
							IReportFieldInfo fi = ti.Fields.get_item(j);
							string mapToField = fi.MapTo;
							if (String.IsNullOrEmpty(mapToField))
							 indices[i][j] = allMapToFields.IndexOf(ReportFrameworkUtilities.CalcSummName(templateIndex, fi.Name));
							else
								indices[i][j] = allMapToFields.IndexOf(mapToField);
							if (indices[i][j] != -1)
								countValues[i]++;
						}
					}
				}	// for

				bool storeNameRequired = templateMeta.IsStoreNameFieldRequired();
				string reportDirName = reportMeta.FolderPath;

				// Header tables are created only for demographic templates of versions other than
				// 2 and 3.
				if (templateMeta.TemplateInfo.Type == esriBAReportTemplateType.esriBADemographicsReportTemplate && 
					templateMeta.TemplateInfo.Version != esriBAReportTemplateVersion.esriBATemplateVersion3 &&
					templateMeta.TemplateInfo.Version != esriBAReportTemplateVersion.esriBATemplateVersion2)
				{
					// Create header tables for demographics templates
					IStringArray headerTableFileNames = templateMeta.CreateHeaderTables(reportDirName);
					for (int i = 0; i < headerTableFileNames.Count; i++)
					{
						IReportTableInfo headerTableInfoTemplate = templateMeta.HeaderTableInfos.get_item(i);
						IReportTableInfo headerTableInfoReport = reportMeta.Tables.CreateItem();
						headerTableInfoReport.Name = headerTableInfoTemplate.Name;
						headerTableInfoReport.FileName = headerTableInfoTemplate.FileName;
						reportMeta.Tables.Add(headerTableInfoReport);
					}
				}

				for (int m = 0; m < templateMeta.DataTableInfos.Count; m++)
				{
					IReportTableInfo tableInfo = templateMeta.DataTableInfos.get_item(m);

					// A table with no mapped fields is skipped for non-demographic templates. For
					// demographic templates it is created empty when every table is per area;
					// otherwise it falls through and is filled like any other data table.
					if (countValues[m] == 0)
					{
						if (templateMeta.TemplateInfo.Type != esriBAReportTemplateType.esriBADemographicsReportTemplate)
							continue;	// here, template isn't mapped, but we still create empty data tables for mapped header tables

						// for mapped header tables - just copy as-is
						if (!needStoreRing)
						{
							string fileName;
							FieldIndices indicesTable;
							CreateTable(reportDirName, tableInfo.Name, tableInfo.Fields, out fileName, out indicesTable, false, defaults);
							IReportTableInfo reportTableInfo = reportMeta.Tables.CreateItem();
							reportTableInfo.Name = tableInfo.Name;

							// MDB table paths are stored relative to the report folder as
							// "<mdb>\<table>", e.g. "C:\R\data.mdb\T1" becomes "data.mdb\T1".
							if(IsMDBPath(fileName))
							{
								var baseFileName = Path.GetFileName(fileName);
								var mdbDirName = Path.GetFileName(Path.GetDirectoryName(fileName));
								var fileNamdReportTemplatePath = Path.Combine(mdbDirName, baseFileName);
								reportTableInfo.FileName = fileNamdReportTemplatePath;
							}
							else
							{
								reportTableInfo.FileName = Path.GetFileName(fileName);
								reportTableInfo.FileName = fileName;
							}
							
							reportMeta.Tables.Add(reportTableInfo);
							continue;	// moving in (header) table loop
						}
					}

					// this is the case where the field 'RING' in the report table is filled in with stuff.
					string dataFileName;
					FieldIndices dataIndices;
					ITable dataTable;
					dataTable = CreateTable(reportDirName, tableInfo.Name, tableInfo.FileName, storeNameRequired, tableInfo.Fields, out dataFileName, out dataIndices, false, defaults);
				
					IReportTableInfo dataReportTableInfo = reportMeta.Tables.CreateItem();
					dataReportTableInfo.Name = tableInfo.Name;

					if(IsMDBPath(dataFileName))
					{
						var baseFileName = Path.GetFileName(dataFileName);
						var mdbDirName = Path.GetFileName(Path.GetDirectoryName(dataFileName));
						var fileNamdReportTemplatePath = Path.Combine(mdbDirName, baseFileName);
						dataReportTableInfo.FileName = fileNamdReportTemplatePath;
					}
					else
					{
						dataReportTableInfo.FileName = Path.GetFileName(dataFileName);
					}

					reportMeta.Tables.Add(dataReportTableInfo);

					ICursor dataCursor = null;
					
					try
					{
						IRowBuffer rb = dataTable.CreateRowBuffer();
						dataCursor = dataTable.Insert(true);
				
						// demogIdx keeps counting across all boundaries, so DEMOG_ID stays unique
						// within the table.
						int demogIdx = 0;

						for (int i = 0; i < data.Length; i++)
						{
							//If this is Standart Geography translated back to Low level geography
							//it will have more demogIdx values than LayerInfo. Because the first 
							//mentioned value contains real amount of features/demographies while
							//the second represents amount of geogs in the Higher level table.
							//But only those geogs having values taken from Real Geography. 
							//So in case with Standart Geography translated to Low Level everywhiere in this method
							//LayerInfoCount will be used instead of demogIdx.

							switch(tableInfo.Type)
							{
								case esriBAReportTableType.esriBAReportTableByArea:
									// layerData and LayerInfo are parallel lists: entry j of one
									// describes entry j of the other.
									for (int j = 0; j < data[i].layerData.Count; demogIdx++, j++)
									{
										BoundaryInfoData bid = data[i].LayerInfo[j];

										rb.set_Value(dataIndices[AREA_ID_FIELDNAME], bid.AreaId);
										rb.set_Value(dataIndices[AREA_DESC_FIELDNAME], bid.AreaDescription);
										rb.set_Value(dataIndices[DEMOG_ID_FIELDNAME], demogIdx.ToString(CultureInfo.InvariantCulture));
										rb.set_Value(dataIndices[STORE_ID_FIELDNAME], bid.StoreId);

										rb.set_Value(dataIndices[RING_ID_FIELDNAME], bid.RingId);

										rb.set_Value(dataIndices[STORE_LAT_FIELDNAME], bid.StoreLatitude);
										rb.set_Value(dataIndices[STORE_LONG_FIELDNAME], bid.StoreLongitude);
										rb.set_Value(dataIndices[SITE_NAME_FIELDNAME], bid.SiteName);

										rb.set_Value(dataIndices[REGION_ID_FIELDNAME], bid.RegionId);

										string areaDesc = bid.AreaDescription2;
										string storeAddress = bid.StoreAddress;

										ReportTemplateMetadata.ReportTemplateInfo templateInfo = templateMeta.TemplateInfo as ReportTemplateMetadata.ReportTemplateInfo;
										// In multi-ring reports, standard geography rows get a
										// blank address and AREA_DESC2, and other rows show
										// AREA_DESC3 in the AREA_DESC2 column.
										if (templateInfo != null && templateInfo.MultiRingReport)
										{
											/*
											* TFS 385224:
											* The headers have gotten a little long as we have included cities, counties, zip codes for these areas in these headers in the reports.
											* We wanted to remove that for the first two header lines but now we should just have the area description show on the third header line
											* Removed StorAddress and areaDesc2 and StoreZip
											*/								
											if (bid.IsStdGeoLevel)
											{
												areaDesc = "";
												storeAddress = "";
											}
											else
												areaDesc = bid.AreaDescription3;
										}
										//TFS #306422
										if (bid.Header1 != null)
										{
											// A non-null Header1 or Header2 overrides STORE_ADDR
											// or AREA_DESC2, including the multi-ring choice
											// above.
											storeAddress = bid.Header1;
										}
										if (bid.Header2 != null)
										{
											areaDesc = bid.Header2;
										}
										rb.set_Value(dataIndices[AREA_DESC2_FIELDNAME], areaDesc);
										rb.set_Value(dataIndices[STORE_ADDR_FIELDNAME], storeAddress);

										if (storeNameRequired)
											rb.set_Value(dataIndices[STORE_NAME_FIELDNAME], bid.StoreName);
						
										object objItem = data[i].layerData[j];

										//only for business reports
										BusinessReportData busReport = objItem as BusinessReportData;
										// Business data writes one row per business record and
										// repeats the area columns, so an area with no businesses
										// writes no row. The row buffer is reused, so a column not
										// set for a row keeps the previous row's value.
										if (busReport != null)
										{
											ArrayList busAreas = busReport.Businesses;

											foreach (ArrayList busRow in busAreas)			// for each (1+) business records
											{
												for (int k = 0; k < indices[m].Length; k++)
												{
													if (indices[m][k] >= 0)
														rb.set_Value(dataIndices[tableInfo.Fields.get_item(k).Name], busRow[indices[m][k]]);
												} 
												dataCursor.InsertRow(rb);
											}	// for business areas (multiple rows if more than 1 business satisfied filter)
										}
										// map loop
										else
										{
											// Demographic data writes one row per area, taking
											// values from the object[] by allMapToFields position.
											object[] row = objItem as object[];
											for (int k = 0; k < indices[m].Length; k++)
											{
												if (indices[m][k] >= 0)
													rb.set_Value(dataIndices[tableInfo.Fields.get_item(k).Name], row[indices[m][k]]);
											}
											dataCursor.InsertRow(rb);
										} // for demog
									}
									break;
								case esriBAReportTableType.esriBAReportTableTotalsForStore:
									// Column 0 of each StoreTotals row must be the store ID. Only
									// columns present in StoreTotals are set.
									foreach(System.Data.DataRow dr in data[i].StoreTotals.Rows)
									{
										rb.set_Value(dataIndices[STORE_ID_FIELDNAME], dr[0]);

										for (int j = 0; j < tableInfo.Fields.Count; j++)
										{
											IReportFieldInfo fi = tableInfo.Fields.get_item(j);
											string fieldName = string.IsNullOrEmpty(fi.MapTo) ? ReportFrameworkUtilities.CalcSummName(templateIndex, fi.Name) :fi.MapTo;
											
											if (data[i].StoreTotals.Columns.Contains(fieldName))
												rb.set_Value(dataIndices[fieldName], dr[fieldName]);
										}
										dataCursor.InsertRow(rb);
									}
									break;
								case esriBAReportTableType.esriBAReportTableTotalsForReport:
									// Only the first ReportTotals row is used, and a row is
									// inserted even when there is none.
									if (data[i].ReportTotals.Rows.Count > 0)
									{
										System.Data.DataRow row = data[i].ReportTotals.Rows[0];
							
										for (int j = 0; j < tableInfo.Fields.Count; j++)
										{
											IReportFieldInfo fi = tableInfo.Fields.get_item(j);
											string fieldName = string.IsNullOrEmpty(fi.MapTo) ? ReportFrameworkUtilities.CalcSummName(templateIndex, fi.Name) :fi.MapTo;
									
											if (data[i].ReportTotals.Columns.Contains(fieldName))
												rb.set_Value(dataIndices[fieldName], row[fieldName]);
										}
									}
									dataCursor.InsertRow(rb);
									break;
							}
					
							// Rows are flushed after each boundary.
							dataCursor.Flush();
						} 
					}
					finally
					{
						// Cursor and table are COM objects, released here rather than left to the
						// garbage collector.
						if (dataCursor != null)
							Marshal.ReleaseComObject(dataCursor);
						if (dataTable != null)
							Marshal.ReleaseComObject(dataTable);
					}
				}
			
				if (addDataToBoundary)
					ReportFrameworkUtilities.AddDataToBoundaryLayer(templateMeta, reportMeta, data, allMapToFields, templateIndex, defaults);

				for (int i = 0; i < templateMeta.StaticTableInfos.Count; i++)
				{
					IReportTableInfo templTableInfo = templateMeta.StaticTableInfos.get_item(i);

					IReportTableInfo reportTableInfo = reportMeta.Tables.CreateItem();
					reportTableInfo.Name = templTableInfo.Name;
					reportTableInfo.FileName = templTableInfo.FileName;

					var fileName = templTableInfo.FileName;
					// For an MDB static table the whole .mdb file is copied, e.g.
					// "static.mdb\Lookup" becomes "static.mdb". Existing files are overwritten.
					if (ReportFrameworkUtilities.IsMDBPath(fileName))
					{
						int mdbIndex = fileName.ToLower(CultureInfo.InvariantCulture).IndexOf(".mdb");
						fileName = fileName.Substring(0, mdbIndex + 4);
					}
					string srcName = Path.Combine(templateMeta.FolderPath, fileName);
					string destName = Path.Combine(reportDirName, fileName);
					File.Copy(srcName, destName, true);
			
					reportMeta.Tables.Add(reportTableInfo);
				}
			}
			catch (Exception ex)
			{
				throw new BAGPException(80280, ex);
			}
		}

		/// <summary>
		/// Collects each template field once, keyed by its MapTo name, or by its own name for
		/// summarizations, which are found under the template prefix. regularIndices maps that key
		/// to the field's position in allMapToFields.
		/// </summary>
		private static void AddDataToBoundaryLayer(IReportTemplateMetadata templateMeta, IReportMetadata reportMeta, BoundaryData[] data, ArrayList allMapToFields, int templateIndex, object defaults)
		{
			List<IReportFieldInfo> regularFieldList = new List<IReportFieldInfo>();
			HashSet<string> added = new HashSet<string>();	// new fields only
			Hashtable regularIndices = new Hashtable();	// existing fields as well

			// create list of all regular fields
			for (int tableIndex = 0; tableIndex < templateMeta.DataTableInfos.Count; tableIndex++)
			{
				IReportTableInfo tableInfo = templateMeta.DataTableInfos.get_item(tableIndex);

				for (int fieldIndex = 0; fieldIndex < tableInfo.Fields.Count; fieldIndex++)
				{
					IReportFieldInfo fieldInfo = tableInfo.Fields.get_item(fieldIndex);
					int index = -1;
					string fieldName = fieldInfo.MapTo;
					if ( !String.IsNullOrEmpty(fieldName) )
					{
						index = allMapToFields.IndexOf(fieldName);
					}
					else
					{
						fieldName = fieldInfo.Name;
						index = allMapToFields.IndexOf(ReportFrameworkUtilities.CalcSummName(templateIndex, fieldName));
					}

					if (index != -1 && !added.Contains(fieldName))
					{
						regularFieldList.Add(fieldInfo);
						added.Add(fieldName);
						regularIndices.Add(fieldName, index);
					}
				}
			}
		
			string reportDirName = reportMeta.FolderPath;

			// create data table(s)

			// The number of fields in one join table is limited, so the fields are split among several join tables
			// ("join0", "join1", ...), each holding at most TABLE_FIELD_MAX fields.

			int TABLE_FIELD_MAX = 240;
			// Example: 500 fields give join0 with fields 0 to 239, join1 with 240 to 479 and join2
			// with 480 to 499. With no fields, the do-while still creates join0 holding only
			// AREA_ID.
			int joinCount = 0;
			int regularFieldIndex = 0;
			do 
			{
				int regularFieldIndexEnd = regularFieldIndex + TABLE_FIELD_MAX - 1;
				if (regularFieldIndexEnd >= regularFieldList.Count)
					regularFieldIndexEnd = regularFieldList.Count - 1;
				string joinTableName = String.Format("join{0}", joinCount);
				int dataFieldCount = regularFieldIndexEnd - regularFieldIndex + 1;
				IReportFieldInfos dataFields = new ReportTemplateMetadata.FieldInfos(new ArrayList(dataFieldCount));
				for (int i = 0; i < dataFieldCount; i++)
				{
					dataFields.Add((IReportFieldInfo)regularFieldList[i+regularFieldIndex]);
				}
			
				string fileName;
				FieldIndices indices;
                ITable dataTable = CreateTable(reportDirName, joinTableName, dataFields, out fileName, out indices, true, defaults);
				
				#region Create reportTableInfo for this join table and add its file in appropriate location

				// add IReportTableInfo
				IReportTableInfo dataReportTableInfo = reportMeta.JoinTableInfos.CreateItem();
				dataReportTableInfo.Name = joinTableName;
                dataReportTableInfo.FileName = Path.GetFileName(fileName);
				reportMeta.JoinTableInfos.Add(dataReportTableInfo);

				#endregion Create reportTableInfo for this join table and add its file in appropriate location

				// move in data for this table
				
				ICursor dataCursor = null;
				try
				{
					IRowBuffer rb = dataTable.CreateRowBuffer();
					dataCursor = dataTable.Insert(true);
				
					for (int i = 0; i < data.Length; i++)
					{
						for (int j = 0; j < data[i].layerData.Count; j++)
						{	// j is ID counter
							BoundaryInfoData bid = data[i].LayerInfo[j];
							// layerData entries must be object[] rows here, so business data
							// cannot pass through this method.
							object[] row = (object[])data[i].layerData[j];

							rb.set_Value(indices[AREA_ID_FIELDNAME], bid.AreaId);

							for (int k = regularFieldIndex; k <= regularFieldIndexEnd; k++)
							{
								// The value is looked up by MapTo when that is a key, and by field
								// name otherwise. The column itself is always named after the
								// field.
								string mapFieldName = regularFieldList[k].MapTo;
								if (String.IsNullOrEmpty(mapFieldName) || regularIndices[mapFieldName] == null)
									mapFieldName = regularFieldList[k].Name;
								string fieldName = regularFieldList[k].Name;
								rb.set_Value(indices[fieldName], row[(int)regularIndices[mapFieldName]]);
							}
							dataCursor.InsertRow(rb);
						}

						dataCursor.Flush();
					} 
				}
				finally
				{
					if (dataCursor != null)
						Marshal.ReleaseComObject(dataCursor);
					if (dataTable != null)
						Marshal.ReleaseComObject(dataTable);
				}

				joinCount++;
				regularFieldIndex = regularFieldIndexEnd + 1;

			} while(regularFieldIndex < added.Count);
		}

		/// <summary>
		/// gets an array of strings representing the field names
		/// </summary>
		/// <param name="tableInfo"></param>
		/// <returns></returns>
		private static string[] CreateFieldsArray(IReportTableInfo tableInfo)
		{
			string[] flds = new string[tableInfo.Fields.Count];
			for (int i = 0; i < tableInfo.Fields.Count; i++)
			{
				IReportFieldInfo fi = tableInfo.Fields.get_item(i) as IReportFieldInfo;
				flds[i] = fi.Name;
			}
			return flds;
		}

		/// <summary>
		/// creates an empty table for writing out the calculated values.
		/// </summary>
		/// <param name="reportPath"></param>
		/// <param name="tableName"></param>
		/// <param name="tableFields"></param>
		/// <param name="tableFilename"></param>
		/// <param name="indices"></param>
		/// <param name="onlyAreaID"></param>
		/// <returns></returns>
		public static ITable CreateTable(string reportPath, string tableName, IReportFieldInfos tableFields,
			out string tableFilename, out FieldIndices indices, bool onlyAreaID, object defaults)
		{
			return CreateTable(reportPath, tableName, tableName, false, tableFields, out tableFilename, out indices, onlyAreaID, defaults);
		}

		/// <summary>
		/// defaults may be an IBDSSummarizations, which supplies decimal places for matching
		/// fields, or an IFields, whose definitions are cloned by name. Anything else gives default
		/// numeric fields. Errors are rethrown as BAException.
		/// </summary>
		public static ITable CreateTable(string reportPath, string tableName, string InTableFileName, bool addStoreNameField, IReportFieldInfos tableFields, out string tableFilename, out FieldIndices indices, bool onlyAreaID, object defaults)
		{
			try
			{

				#region create fields

				bool isMDBFile = IsMDBPath(InTableFileName);

				IFieldsEdit fields = new FieldsClass();
				IFieldEdit field = null;
				#region Standart fields

				// Join tables carry only AREA_ID as their key. Report tables get the full standard
				// set, with an ObjectID first when the target is a personal geodatabase.
				if (onlyAreaID)
				{
					field = new Field();
					field.Name = AREA_ID_FIELDNAME;
					field.Type = esriFieldType.esriFieldTypeString;
					fields.AddField(field);
				}
				else
				{
					if (isMDBFile)
					{
						field = new Field();
						field.Name = "ObjectID";
						field.Type = esriFieldType.esriFieldTypeOID;
						fields.AddField(field);
					}

					field = new Field();
					field.Name = AREA_ID_FIELDNAME;
					field.Type = esriFieldType.esriFieldTypeString;
					fields.AddField(field);

					field = new Field();
					field.Name = AREA_DESC_FIELDNAME;
					field.Type = esriFieldType.esriFieldTypeString;
					fields.AddField(field);

					//DemogID column is obsolete, but compatibility with Crystal Report LeftOuterJoin clause is stored.
					field = new Field();
					field.Name = DEMOG_ID_FIELDNAME;
					field.Type	= esriFieldType.esriFieldTypeSmallInteger;
					fields.AddField(field);

					field = new Field();
					field.Name = STORE_ID_FIELDNAME;
					field.Type = esriFieldType.esriFieldTypeString;
					fields.AddField(field);

					field = new Field();
					field.Name = RING_ID_FIELDNAME;
					field.Type	= esriFieldType.esriFieldTypeString;
					fields.AddField(field);

					field = new Field();
					field.Name = STORE_NAME_FIELDNAME;
					field.Type = esriFieldType.esriFieldTypeString;
					fields.AddField(field);

					field = new Field();
					field.Name = STORE_ADDR_FIELDNAME;
					field.Type = esriFieldType.esriFieldTypeString;
					fields.AddField(field);

					field = new Field();
					field.Name = AREA_DESC2_FIELDNAME;
					field.Type = esriFieldType.esriFieldTypeString;
					fields.AddField(field);

					field = new Field();
					field.Name = STORE_LAT_FIELDNAME;
					field.Type = esriFieldType.esriFieldTypeString;
					fields.AddField(field);

					field = new Field();
					field.Name = STORE_LONG_FIELDNAME;
					field.Type = esriFieldType.esriFieldTypeString;
					fields.AddField(field);

					field = new Field();
					field.Name = SITE_NAME_FIELDNAME;
					field.Type = esriFieldType.esriFieldTypeString;
					fields.AddField(field);

					field = new Field();
					field.Name = REGION_ID_FIELDNAME;
					field.Type = esriFieldType.esriFieldTypeString;
					// Region codes longer than 10 characters do not fit this column.
					field.Length = 10;
					fields.AddField(field);
				}

				#endregion Standart fields

				int inTableFileFieldsCount = tableFields.Count;
				// Only report tables are capped at MAX_FIELD_FOR_TABLE template fields; the fields
				// beyond the cap are dropped and traced.
				if (!onlyAreaID && inTableFileFieldsCount > MAX_FIELD_FOR_TABLE)
				{
					inTableFileFieldsCount = MAX_FIELD_FOR_TABLE;
					Logger.Trace(string.Format("ReportFrameworkUtilities.CreateTable(): Input fields truncated from {0} to {1}" , tableFields.Count, inTableFileFieldsCount));
				}

				#region Dynamical fields

				BDSLib.IBDSSummarizations calcSummaryCollection = defaults as BDSLib.IBDSSummarizations;
				ESRI.ArcGIS.Geodatabase.IFields bdsFC = defaults as ESRI.ArcGIS.Geodatabase.IFields;
				BDSLib.IFieldsWrapper bdsFCFW = null;
			
				if (bdsFC != null)
				{
					bdsFCFW = new BDSLib.FieldsWrapperClass();
					bdsFCFW.Init(bdsFC);
				}

				int fieldCount = inTableFileFieldsCount;

				for(int i = 0; i < fieldCount; i++)
				{
					IField fieldFromBds = null;
					if (bdsFC != null)
					{
						int fieldIndex = bdsFCFW.FindField(tableFields.get_item(i).Name);
						if (fieldIndex > 0)
						{
							fieldFromBds = bdsFC.get_Field(fieldIndex);
						}
					}

					BDSLib.IBDSSummarizationDefaults calcFields = null;
					if (calcSummaryCollection != null)
					{
						int indexSumms = calcSummaryCollection.FindSummarization(tableFields.get_item(i).Name);
						if (indexSumms >= 0)
						{
							calcFields = calcSummaryCollection.GetSum(indexSumms) as IBDSSummarizationDefaults;
						}
					}

					if(fieldFromBds == null)
					{
						field = new Field();
						field.Name = tableFields.get_item(i).Name;
						field.Type = tableFields.get_item(i).Type;
						field.Precision = DEMOG_FIELD_PRECISION;
						if (calcFields == null)
						{
							field.Scale = DEMOG_FIELD_SCALE;	
						}
						else
						{
							field.Scale = calcFields.DefaultDecimalPlaces;
						}
					}
					else
					{
						// A BDS field definition is cloned whole, keeping its own type, length and
						// scale instead of the defaults above.
						field = (((IClone)fieldFromBds).Clone()) as IFieldEdit;
					}

					fields.AddField(field);
				}
			
				#endregion Dynamical fields
				#endregion create fields

				field = null;

				// For an MDB name, the geodatabase itself is the workspace: reportPath "C:\R" with
				// "data.mdb\T1" gives workspace "C:\R\data.mdb". Otherwise the report folder is
				// the workspace.
				string reportTablePath = Path.Combine(reportPath,
					isMDBFile ? InTableFileName : tableName);

				string workspacePath = Path.GetDirectoryName(reportTablePath);

				dalraRa.Common.DBUtilities.WorkspaceType workspaceType = isMDBFile ? 
					dalraRa.Common.DBUtilities.WorkspaceType.PersonalGeodatabase : 
					dalraRa.Common.DBUtilities.WorkspaceType.FileSystem;

				IFeatureWorkspace workspace = DBUtilities.CreateWorkspaceBase(workspacePath, workspaceType) as IFeatureWorkspace;

				#region create target table

				// The field checker may rename fields for this workspace, so the table is created
				// from the validated set.
				FieldCheckerClass fieldChecker = new FieldCheckerClass();
				fieldChecker.ValidateWorkspace = workspace as IWorkspace;

				IFields outFields;
				IEnumFieldError outErrors;
				fieldChecker.Validate(fields, out outErrors, out outFields);
				outErrors = null;

				string outName;
				// outName may differ from tableName, and it is outName that appears in the
				// returned file name.
				fieldChecker.ValidateTableName(tableName, out outName);

				ITable result = workspace.CreateTable(outName, outFields, null, null, "");

				#endregion create taret table
				
				workspace = null;
			
				#region calaculate indices
				
				IFields flds = fields;
				indices = new FieldIndices(flds.FieldCount);
				// Standard columns are found by position in the unvalidated set and then by their
				// validated name in the new table. This relies on validation keeping the field
				// order.
				indices[AREA_ID_FIELDNAME] = result.Fields.FindField(outFields.get_Field(flds.FindField(AREA_ID_FIELDNAME)).Name);

				if (!onlyAreaID)
				{
					indices[AREA_DESC_FIELDNAME] = result.Fields.FindField(outFields.get_Field(flds.FindField(AREA_DESC_FIELDNAME)).Name);
					indices[DEMOG_ID_FIELDNAME] = result.Fields.FindField(outFields.get_Field(flds.FindField(DEMOG_ID_FIELDNAME)).Name);

					indices[STORE_ID_FIELDNAME] = result.Fields.FindField(outFields.get_Field(flds.FindField(STORE_ID_FIELDNAME)).Name);

					indices[RING_ID_FIELDNAME] = result.Fields.FindField(outFields.get_Field(flds.FindField(RING_ID_FIELDNAME)).Name);

					if (addStoreNameField)
						indices[STORE_NAME_FIELDNAME] = result.Fields.FindField(outFields.get_Field(flds.FindField(STORE_NAME_FIELDNAME)).Name);

					indices[STORE_ADDR_FIELDNAME] = result.Fields.FindField(outFields.get_Field(flds.FindField(STORE_ADDR_FIELDNAME)).Name);
					indices[AREA_DESC2_FIELDNAME] = result.Fields.FindField(outFields.get_Field(flds.FindField(AREA_DESC2_FIELDNAME)).Name);

					indices[STORE_LAT_FIELDNAME] = result.Fields.FindField(outFields.get_Field(flds.FindField(STORE_LAT_FIELDNAME)).Name);
					indices[STORE_LONG_FIELDNAME] = result.Fields.FindField(outFields.get_Field(flds.FindField(STORE_LONG_FIELDNAME)).Name);

					indices[SITE_NAME_FIELDNAME] = result.Fields.FindField(outFields.get_Field(flds.FindField(SITE_NAME_FIELDNAME)).Name);

					indices[REGION_ID_FIELDNAME] = result.Fields.FindField(outFields.get_Field(flds.FindField(REGION_ID_FIELDNAME)).Name);
				}
				
				for (int i = 0; i < fieldCount; i++)
				{
					string fieldName = tableFields.get_item(i).Name;
					int fieldId = flds.FindField(fieldName);
					IField fieldInfo = outFields.get_Field(fieldId);
					indices[fieldName] = result.Fields.FindField(fieldInfo.Name);
				}
				
				#endregion calaculate indices
	
				flds = null;
				fields = null;
				outFields = null;

				// Examples: MDB "C:\R\data.mdb" with "T1" gives "C:\R\data.mdb\T1"; dBase "C:\R"
				// with "demog" gives "C:\R\demog.dbf".
				if(isMDBFile)
					tableFilename = Path.Combine(workspacePath, outName);
				else
					tableFilename = Path.Combine(workspacePath, outName + ".dbf");

				return result;
			}
			catch (Exception ex)
			{
				throw new BAException("Failed to create table of values for report", ex);
			}
		}

		public static void CreateReportImages(IPageLayout pageLayout, IMap focusMap,
			IBoundaryInfo boundary, IReportMetadata reportMeta, IReportTemplateMetadata templateMeta, 
			BoundaryData boundaryData, IGeometry geom, ILayer layerTorender)
		{
			IBoundaryInfoCollection boundariesList = new BoundaryInfoCollection();
			boundariesList.Add(boundary);
			BoundaryData[] arr = new BoundaryData[1] {boundaryData};
			CreateReportImages(pageLayout, focusMap, boundariesList,
				 reportMeta, templateMeta, arr, geom, layerTorender);
		}

		public static void CreateReportImages(IPageLayout pageLayout, IMap focusMap,
			IBoundaryInfoCollection boundaries, IReportMetadata reportMeta, IReportTemplateMetadata templateMeta, 
			BoundaryData[] boundaryData, IGeometry geom, ILayer layerTorender)
		{
			// Nothing is rendered without a page layout or a map, without metadata, or when the
			// template does not insert a map. Errors are rethrown as BAGPException 80282.
			if (pageLayout == null && focusMap == null)
				return;

			// no meta - no render - no good user info
			if (reportMeta == null || templateMeta == null)
				return;

			// Map is not being inserted into this report.  In this case no need to render any maps.
			if(templateMeta.MapInfo == null || !templateMeta.MapInfo.Insert)
				return;

			try
			{
				// Grouped maps produce one image per boundary feature, each with a suppress
				// condition so it prints only on its own group page.
				if(templateMeta.MapInfo.Group != null && templateMeta.MapInfo.Group.Insert)
				{
					// this is the good case - we're creating a group and we're rendering a bunch of images
					// that will each be displayed on a new page in crystal reports - using the grouping.
					int demogIdx = 0;
					for (int listIndex = 0; listIndex < boundaries.Count; listIndex++)
					{
                        var boundaryInfo = boundaries.GetItem(listIndex);
                        if (boundaryInfo.NoBoundary)
                        { // TFS : 126386

                            // A NoBoundary entry renders the map's current extent.
                            RenderSingleMapImage(reportMeta, templateMeta, (focusMap as IActiveView).Extent, layerTorender);
                        }
                        else if (boundaryInfo.Layer != null || boundaryInfo.FeatureClass != null)
						{
                            IDataset fcIn = boundaryInfo.Layer != null ? (IDataset)boundaryInfo.Layer : (IDataset)boundaryInfo.FeatureClass;

                            bool useSelectedFeatures = boundaryInfo.UseSelectedFeatures;
							IFeatureClass inFC = boundaryInfo.FeatureClass;

							IQueryFilter filter;
							if (geom != null)
								filter = Utilities.CreateSAGeometryFilter(boundaryInfo.FeatureClass, new string[] { inFC.OIDFieldName, inFC.ShapeFieldName }, geom);
							else
							{
								filter = new QueryFilterClass();
								filter.SubFields = inFC.OIDFieldName;
								filter.AddField(inFC.ShapeFieldName);
							}

							IFeatureCursor inFeats = null;
							try
							{
								inFeats = Utilities.GetFeatureCursor(fcIn, useSelectedFeatures, filter);

                                // Summarize-all renders one image over the extent of all features
                                // and skips the per-feature images.
                                if (boundaryInfo.SummarizationOptions == esriBAReportSummarizationOptions.esriBAReportSummarizationAll)
                                {
                                    try
                                    {
                                        var extentByCursor = CalculateExtentByFeatureCursor(inFeats);

                                        RenderSingleMapImage(reportMeta, templateMeta, extentByCursor, layerTorender);
                                    }
                                    catch (Exception)
                                    {
                                        if (inFeats != null)
                                            Marshal.ReleaseComObject(inFeats);
                                    }

                                    continue;
                                }

                                // For summarize-each, the loop runs once more after the last
                                // feature, with inFeat null, to render the union of all feature
                                // extents.
                                bool renderAfterLoop = boundaryInfo.SummarizationOptions == esriBAReportSummarizationOptions.esriBAReportSummarizationEach;
                                IEnvelope extentFromStoreGroup = null;
								int featureIdx = 0;
								while (inFeats != null)
								{
									IFeature inFeat = inFeats.NextFeature();
									if (inFeat == null && !renderAfterLoop)
										break;

									string suppressCondition = "";
									try
									{
										// featureIdx indexes this boundary's LayerInfo. An index
										// past its end lands in the catch, and the image gets no
										// suppress condition.
										BoundaryInfoData bid = boundaryData[listIndex].LayerInfo[featureIdx];
										string table = templateMeta.DataTableInfos.get_item(0).Name;
										string fld = templateMeta.MapInfo.Group.FieldName;

										// Example for grouping on AREA_ID with table "T" and area
										// "A1": "(({T.AREA_ID}<>'A1') OR ({T.AREA_ID} <> 'A1'))".
										if (fld == AREA_ID_FIELDNAME) 
											suppressCondition = "((" +
														  "{" + table + "." + fld + "}" + "<>" + "'" +  bid.AreaId + "')" +
															" OR " +
														  "({" +  table + ".AREA_ID} <> '" +  bid.AreaId + "'))" ;

										else if (fld == AREA_DESC_FIELDNAME) 
											suppressCondition = "((" +
														  "{" + table +"." + fld + "}" + "<>" + "'" +  bid.AreaDescription + "')" + 
															" OR " +
														  "({" + table + ".AREA_ID} <> '" + bid.AreaId + "'))";

										else if (fld == DEMOG_ID_FIELDNAME)
											suppressCondition = "((" +
														  "{" + table + "." + fld + "}" + "<>" + demogIdx.ToString(CultureInfo.InvariantCulture) + ")" +
															" OR " + 
														  "({" + table + ".DEMOG_ID} <> '" + bid.AreaId + "'))";
											
										else if (fld == STORE_ID_FIELDNAME)
										{
                                            string isMaxStore = "";

											// Grouping by store renders only the row that carries
											// the store's highest ring ID, with ring IDs compared
											// as strings. Other rows advance both counters without
											// an image.
											for (int i=0; i<boundaryData[listIndex].LayerInfo.Count; i++)
											{
												if (boundaryData[listIndex].LayerInfo[i].StoreId == bid.StoreId)
												{
													if (isMaxStore.Length == 0)
														isMaxStore = boundaryData[listIndex].LayerInfo[i].RingId;
													else
													{ 
														string ringId = boundaryData[listIndex].LayerInfo[i].RingId;
														if (isMaxStore.CompareTo(ringId) < 0)
															isMaxStore = ringId;
													}
												}
											}

											if (bid.RingId != isMaxStore)
											{
												demogIdx++;
												featureIdx++;
												continue;
											}
	
											suppressCondition = "((" +
														  "{" + table + "." + fld + "}" + " <> '" + bid.StoreId + "')" + 
															" OR " + 
														  "({" + table + ".AREA_ID} <> '" + bid.AreaId + "'))";
										}
										else if (fld == RING_ID_FIELDNAME) 
											suppressCondition = "{" + table + "." + fld + "}" + "<>" + "'" +  bid.RingId + "'";
									}
									catch
									{
										suppressCondition = "";
									}

									IEnvelope envelope = null;
									// With no features at all, the extra pass renders with a null
									// envelope.
									if (inFeat != null)
									{
										IGeometry featGeometry = inFeat.ShapeCopy;
										envelope = new ESRI.ArcGIS.Geometry.EnvelopeClass();
										featGeometry.QueryEnvelope(envelope);
										if (renderAfterLoop)
										{
											if (extentFromStoreGroup == null)
											{
												extentFromStoreGroup = (((IClone)envelope).Clone()) as IEnvelope;
											}
											else
											{
												extentFromStoreGroup.Union(envelope);
											}
										}
									}
									else if (featureIdx > 0)
									{
										envelope = extentFromStoreGroup;
									}

									RenderSingleMapImage(reportMeta, templateMeta, envelope, layerTorender, suppressCondition);

									demogIdx++;
									featureIdx++;
									
									if(inFeat == null) break;
								} // while
							} // try
							finally
							{
								if(inFeats != null)
									Marshal.ReleaseComObject(inFeats);
							}
						} // if layer != null
					}
				}
				else	// if templateMeta.MapInfo does not have a group
				{
					IEnvelope envelope = null;

					// Without grouping, a single image is rendered after the loop. Boundaries
					// without a layer or a feature class add no extent.
					for (int listIndex = 0; listIndex < boundaries.Count; listIndex++)
					{
						if (boundaries.GetItem(listIndex).Layer != null || boundaries.GetItem(listIndex).FeatureClass != null)
						{
                            IDataset fcIn = boundaries.GetItem(listIndex).Layer != null ? (IDataset)boundaries.GetItem(listIndex).Layer : (IDataset)boundaries.GetItem(listIndex).FeatureClass;

                            bool useSelectedFeatures = boundaries.GetItem(listIndex).UseSelectedFeatures;
							IFeatureClass inFC = boundaries.GetItem(listIndex).FeatureClass;

							IQueryFilter filter = null;
							if ( geom != null )
								filter = Utilities.CreateSAGeometryFilter(boundaries.GetItem(listIndex).FeatureClass, new string[] { inFC.OIDFieldName, inFC.ShapeFieldName }, geom);
							else
							{
								filter = new QueryFilterClass();
								filter.SubFields = inFC.OIDFieldName;
								filter.AddField(inFC.ShapeFieldName);
							}

							IFeatureCursor inFeats = null;
							try
							{
								inFeats = Utilities.GetFeatureCursor(fcIn, useSelectedFeatures, filter);

								IEnvelope extent = CalculateExtentByFeatureCursor(inFeats);
								if (envelope == null)
									envelope = extent;
								else if (extent != null)
									envelope.Union(extent);
							}
							finally
							{
								if(inFeats != null)
									Marshal.ReleaseComObject(inFeats);
							}
						}

					}

					RenderSingleMapImage(reportMeta, templateMeta, envelope, layerTorender);
				}
			}
			catch (Exception ex)
			{
				throw new BAGPException(80282, ex);
			}
		}

		/// <summary>
		/// Returns null for a null or empty cursor. Each later envelope takes the first one's
		/// spatial reference before the union. The first envelope comes from ShapeCopy, so the
		/// union changes no feature geometry.
		/// </summary>
		private static IEnvelope CalculateExtentByFeatureCursor(IFeatureCursor featCursor)
		{
			IEnvelope result = null;
			IFeature inFeat;

			while (featCursor != null && (inFeat = featCursor.NextFeature()) != null)
			{
				// workaround for BAND-74670: Map image export stopped rendering layers
				IEnvelope bounds = inFeat.ShapeCopy.Envelope;
				if(result == null)
				{
					result = bounds;
				}
				else
				{
					bounds.SpatialReference = result.SpatialReference;
					result.Union(bounds);
				}
			}
			return result;
		}


		/// <summary>
		/// Renders one image, sized by the template's map info, into the report folder and records
		/// its file name without path in reportMeta.Images. The suppress condition is stored only
		/// when it is not empty.
		/// </summary>
		private static void RenderSingleMapImage(IReportMetadata reportMeta, IReportTemplateMetadata templateMeta, IEnvelope envelopeToRender,
			ILayer layerToRender, string suppressCondition = "")
		{
			IReportMapInfo2 reportMapInfo = (IReportMapInfo2)templateMeta.MapInfo;
			MapImageRenderer renderer = new MapImageRenderer
			{
				ExportSize = new Size(reportMapInfo.Width, reportMapInfo.Height),
				OutputFolder = reportMeta.FolderPath,
				BaseFileName = "image.jpg",
				Layer = layerToRender
			};
			renderer.AddEnvelope(0, envelopeToRender);
			renderer.Run();

			IImageInfo imageInfo = reportMeta.Images.CreateItem();
			imageInfo.FileName = Path.GetFileName(renderer.GetCreatedImage(0));

			if (!string.IsNullOrEmpty(suppressCondition))
				imageInfo.SuppressCondition = suppressCondition;

			reportMeta.Images.Add(imageInfo);
		}

        /// <summary>
        /// Makes the export rectangle square. When the feature is taller than wide, the width
        /// shrinks to the height and the left edge stays; otherwise the height becomes the width
        /// and the top edge stays. Example: 400×300 becomes 300×300 for a tall feature and 400×400
        /// for a wide one.
        /// </summary>
        private static tagRECT MakeSquareRect(IEnvelope featureEnvelope, tagRECT exportRECT)
        {
            bool isHorizontal;
            if (featureEnvelope.Height > featureEnvelope.Width)
                isHorizontal = true;
            else
                isHorizontal = false;

            tagRECT exportRect = exportRECT;

            int h = exportRECT.bottom - exportRECT.top;
            int w = exportRECT.right - exportRECT.left;

            if (isHorizontal)
                exportRect.right -= w - h;
            else
                exportRect.bottom -= h - w;

            return exportRect;
        }

		#region Old Encapsulated Methods

        /// <summary>
        /// Left and top become the envelope's minimum, right and bottom its maximum.
        /// </summary>
        private static void ApplyExportRectangle(ESRI.ArcGIS.Output.IExport exporter, tagRECT rectangle)
        {
            IEnvelope env = new ESRI.ArcGIS.Geometry.EnvelopeClass();
            env.PutCoords(rectangle.left, rectangle.top,
                          rectangle.right, rectangle.bottom);
            exporter.PixelBounds = (ESRI.ArcGIS.Geometry.IEnvelope)env;
        }

        /// <summary>
        /// Centred variant: the longer side is trimmed equally at both ends. Example: 400×300 with
        /// a tall feature gives left 50, right 350. Integer halving leaves one extra pixel for an
        /// odd difference, e.g. 401 wide gives 301.
        /// </summary>
        private static ESRI.ArcGIS.Geometry.IEnvelope GetSquareBounds(ESRI.ArcGIS.Geometry.IEnvelope featEnvelope, tagRECT exportRECT)
        {

            bool isHorizontal;
            if (featEnvelope.Height > featEnvelope.Width)
                isHorizontal = true;
            else
                isHorizontal = false;

            tagRECT exportRect = exportRECT;

            int h = exportRECT.bottom - exportRECT.top;
            int w = exportRECT.right - exportRECT.left;

            if (isHorizontal)
            {
                exportRect.left += (w - h) / 2;
                exportRect.right -= (w - h) / 2;
            }
            else
            {
                exportRect.top += (h - w) / 2;
                exportRect.bottom -= (h - w) / 2;
            }

            ESRI.ArcGIS.Geometry.EnvelopeClass env = new ESRI.ArcGIS.Geometry.EnvelopeClass();
            ((IEnvelope)env).PutCoords(exportRect.left, exportRect.top, exportRect.right, exportRect.bottom);
            return env;
        }
		#endregion Old Encapsulated Methods

		/// <summary>
		/// create a segmentation map report: distinct colors for distinct segment areas.
		/// In this case the report is not necessarily created by the template.
		/// </summary>
		/// <param name="reportMeta"></param>
		/// <param name="templateMeta"></param>
		/// <param name="createdFiles"></param>
		public static void CreateSegmMapReport(IReportMetadata reportMeta, IReportTemplateMetadata templateMeta, out List<object> createdFiles)
		{
			CreateReport(reportMeta, templateMeta, true, out createdFiles);
		}

		/// <exception cref="NotImplementedException">No custom template support.</exception>
		/// <exception cref="FileNotFoundException">The RPT file doesn't exist for this metadata.</exception>
		/// <exception cref="FormatException">The specified format is not 'pdf', 'html_32', 'html_40', 'excel', 'word', 'rtf', 'csv', 'txt' or 'xpath'.</exception>
		/// <exception cref="COMException">Thrown if format required by template is not supported by host product.</exception>
		public static void CreateReport(IReportMetadata reportMeta, IReportTemplateMetadata templateMeta, out List<object> createdFiles)
		{
			CreateReport(reportMeta, templateMeta, out createdFiles, (string)null);
		}

        /// <exception cref="NotImplementedException">No custom template support.</exception>
        /// <exception cref="FileNotFoundException">The RPT file doesn't exist for this metadata.</exception>
        /// <exception cref="FormatException">The specified format is not 'pdf', 'html_32', 'html_40', 'excel', 'word', 'rtf', 'csv', 'txt' or 'xpath'.</exception>
        /// <exception cref="COMException">Thrown if format required by template is not supported by host product.</exception>
        public static void CreateReport(IReportMetadata reportMeta, IReportTemplateMetadata templateMeta, out List<object> createdFiles, IEnumerable formats)
        {
            CreateReport(reportMeta, templateMeta, true, out createdFiles, GlobalProperties.DefaultReportStyle, formats);
        }
		
		/// <exception cref="NotImplementedException">No custom template support.</exception>
		/// <exception cref="FileNotFoundException">The RPT file doesn't exist for this metadata.</exception>
		/// <exception cref="FormatException">The specified format is not 'pdf', 'html_32', 'html_40', 'excel', 'word', 'rtf', 'csv', 'txt' or 'xpath'.</exception>
		/// <exception cref="COMException">Thrown if format required by template is not supported by host product.</exception>
		public static void CreateReport(IReportMetadata reportMeta, IReportTemplateMetadata templateMeta, out List<object> createdFiles, string reportStyle, IEnumerable formats)
		{
            CreateReport(reportMeta, templateMeta, true, out createdFiles, reportStyle, formats);
		}

		/// <exception cref="NotImplementedException">No custom template support.</exception>
		/// <exception cref="FileNotFoundException">The RPT file doesn't exist for this metadata.</exception>
		/// <exception cref="FormatException">The specified format is not 'pdf', 'html_32', 'html_40', 'excel', 'word', 'rtf', 'csv', 'txt' or 'xpath'.</exception>
		/// <exception cref="COMException">Thrown if format required by template is not supported by host product.</exception>
		public static void CreateReport(IReportMetadata reportMeta, IReportTemplateMetadata templateMeta, out List<object> createdFiles, string reportStyle)
		{
			CreateReport(reportMeta, templateMeta, true, out createdFiles, reportStyle);
		}
		
		/// <exception cref="NotImplementedException">No custom template support.</exception>
		/// <exception cref="FileNotFoundException">The RPT file doesn't exist for this metadata.</exception>
		/// <exception cref="FormatException">The specified format is not 'pdf', 'html_32', 'html_40', 'excel', 'word', 'rtf', 'csv', 'txt' or 'xpath'.</exception>
		/// <exception cref="COMException">Thrown if format required by template is not supported by host product.</exception>
		public static void CreateReport(IReportMetadata reportMeta, IReportTemplateMetadata templateMeta, bool portrait, out List<object> createdFiles)
		{
			CreateReport(reportMeta, templateMeta, portrait, out createdFiles, GlobalProperties.DefaultReportStyle);
		}
		
		/// <exception cref="NotImplementedException">No custom template support.</exception>
		/// <exception cref="FileNotFoundException">The RPT file doesn't exist for this metadata.</exception>
		/// <exception cref="FormatException">The specified format is not 'pdf', 'html_32', 'html_40', 'excel', 'word', 'rtf', 'csv', 'txt' or 'xpath'.</exception>
		/// <exception cref="COMException">Thrown if format required by template is not supported by host product.</exception>
		public static void CreateReport(IReportMetadata reportMeta, IReportTemplateMetadata templateMeta, bool portrait, out List<object> createdFiles, string reportStyle)
		{
			CreateReport(reportMeta, templateMeta, portrait, out createdFiles, reportStyle, null);
		}
		
		/// <summary>
		/// Creates the report files in each requested format.
		///	-- List of formats can contain: pdf, html_32, html_40, excel, word, rtf, csv, txt, xpath
		/// </summary>
		/// <param name="reportMeta">Contains info about specified report. Used if the report has been generated from template.</param>
		/// <param name="templateMeta">Contains info about specified template. Used to optimize report execution.</param>
		/// <param name="formats">List of required formats</param>
		/// <exception cref="NotImplementedException">No custom template support.</exception>
		/// <exception cref="FileNotFoundException">The RPT file doesn't exist for this metadata.</exception>
		/// <exception cref="FormatException">The specified format is not 'pdf', 'html_32', 'html_40', 'excel', 'word', 'rtf', 'csv', 'txt' or 'xpath'.</exception>
		/// <exception cref="COMException">Thrown if format required by template is not supported by host product.</exception>
		public static void CreateReport(IReportMetadata reportMeta, IReportTemplateMetadata templateMeta, bool portrait, out List< object> createdFiles, string reportStyle, IEnumerable formats)
		{
			// Output files are made only when report.xml exists. Without it, createdFiles is null,
			// and an existing RPT file throws NotImplementedException. A failed template lookup
			// leaves fileName empty, which counts as no RPT file.
			Logger.Trace("Bewfore creating CrystalApp", "dalraRa.ReportingRuntime", System.Diagnostics.TraceLevel.Verbose);

			string fileName = "";
			try
			{
				fileName = Path.Combine (templateMeta.FolderPath, templateMeta.GetTempateByOrientation(portrait).FileName);
			}
			catch {}

			bool recreateReport;
			
			if (NeedToCreateRPT(reportMeta, templateMeta, out recreateReport) && File.Exists(fileName))
			{
				throw new NotImplementedException ("RPT file exists for this type of report. Regeneration isn't implemented yet.");
			}

			// recreateReport is the report.xml-exists flag returned by NeedToCreateRPT.
			if (recreateReport)
			{
				CreateReportImpl(reportMeta, templateMeta, out createdFiles, reportStyle, formats);
			}
			else
			{
				createdFiles = null;
			}
		}

        /// <summary>
        /// In CR200711 templateMeta may be null. This is the case for PreviewSet.
        /// </summary>
        /// <param name="reportMeta"></param>
        /// <param name="templateMeta"></param>
        /// <returns></returns>
        public static bool NeedToCreateRPT(IReportMetadata reportMeta, IReportTemplateMetadata templateMeta)
        {
            bool xmlTemplateExists;
            return NeedToCreateRPT(reportMeta, templateMeta, out xmlTemplateExists);
        }

		/// <summary>
		/// In CR200711 templateMeta may be null. This is the case for PreviewSet.
		/// </summary>
		/// <param name="reportMeta"></param>
		/// <param name="templateMeta"></param>
		/// <returns></returns>
		public static bool NeedToCreateRPT(IReportMetadata reportMeta, IReportTemplateMetadata templateMeta, out bool reportXmlExists)
		{
			// True when report.xml is missing. The file is looked for in the template folder, or
			// in the report folder when templateMeta is null.
			string reportXMLFileName = string.Empty;
			if (templateMeta != null)
			{
                reportXMLFileName = Path.Combine (templateMeta.FolderPath, "report.xml");
			}
			else
			{
                reportXMLFileName = Path.Combine(reportMeta.FolderPath, "report.xml");
			}
			reportXmlExists = File.Exists (reportXMLFileName);

			return !reportXmlExists;
		}


		/// <exception cref="NotImplementedException">No custom template support.</exception>
		/// <exception cref="FileNotFoundException">The RPT file doesn't exist for this metadata.</exception>
		/// <exception cref="FormatException">The specified format is not 'pdf', 'html_32', 'html_40', 'excel', 'word', 'rtf', 'csv', 'txt' or 'xpath'.</exception>
		/// <exception cref="COMException">Thrown if format required by template is not supported by host product.</exception>
		private static void CreateReportImpl(IReportMetadata reportMeta, IReportTemplateMetadata templateMeta, out List<object> createdFiles, string reportStyle, IEnumerable formats)
		{
			#region Metadata Changes for Versioning

			// Set Version of resulting metadata to the version of Data it was created with:
			try
			{
				var ds = DatasetUtilities.CurrentDataset as IDSDataset3;
				reportMeta.Version = ds.Version;
			}
				// Version may be unusable while in turbo mode, but then - it's not applicable anyway
			catch { }

			#endregion Metadata Changes for Versioning

			#region create xml file in per-demo report format.
			//if xml data file already exists, do not overwrite. This is to the case when current data is changed and
            //the corresponding xml data file had been generated when the report had been run.

            if (!File.Exists(Path.Combine(reportMeta.FolderPath, ReportFrameworkUtilities.DATA_XML_FILE_NAME)))
			{
				// templateMeta is needed only when data.xml still has to be written.
				if(templateMeta == null)
					throw new BAException("Report template metadata is not specified!");

				ReportDataXmlWriter w = new ReportDataXmlWriter(templateMeta);
				w.DataFileName = DATA_XML_FILE_NAME;
				w.Write(reportMeta);
			}
			#endregion

			createdFiles = new List<object>();

			if(formats == null)
			{
				formats = ReportFormatDescriptions.DefaultReportFormats;
			}

			if (string.IsNullOrEmpty (reportStyle))
			{
				// Use defult style from BA Desktop UI
				reportStyle = GlobalProperties.DefaultReportStyle;
			}
			
			string uiBaseURL = "";
			// The template container is rebuilt for every format, which also rewrites the embedded
			// images into the report folder each time.
			foreach(string sFormat in formats)
			{
                FileContainer templateFileContainer = ReportFrameworkUtilities.GetReportTemplateFiles(templateMeta, reportMeta);

                var reportFileName = CreateReportFile(sFormat, reportStyle, reportMeta.FolderPath, templateFileContainer, reportMeta.FolderPath, createdFiles);

                // The pdf file name wins as Report.FileName; without pdf, the last format's name
                // stays.
                if (sFormat == "pdf")
				{
					uiBaseURL = reportFileName; // Because we will need this link on the view set page to show html
                }
				
                // reportMeta must be a ReportMetadata so the exported-report entry can be added.
                reportMeta.Report.FileName = reportFileName;
                (reportMeta as ReportMetadata).ExportedReports.Add(new ReportMetadata.ExportedReport() { FileName = Path.GetFileName(reportFileName), Format = sFormat, Style = reportStyle });
			}
			
			if (uiBaseURL != string.Empty)
				reportMeta.Report.FileName = uiBaseURL;
			
			// Metadata is serialized once after all formats, so a failure partway leaves it
			// unwritten.
			reportMeta.Serialize(reportMeta.FolderPath);
        }

		/// <summary>
		/// Static images that carry an embedded stream are read whole and served from memory in
		/// place of the template's file of that name. They are also written into the report folder,
		/// and a failed write there is ignored. Without such images, the template folder container
		/// is returned as is.
		/// </summary>
		public static FileContainer GetReportTemplateFiles(IReportTemplateMetadata templateMeta, IReportMetadata reportMeta)
		{
			var templateDirectory = new FileBasedFileContainer(templateMeta != null ? templateMeta.FolderPath : reportMeta.FolderPath);
			ReplacingFileContainer replacingFileContainer = null;

			if (templateMeta != null)
			{
				var templateMeta2 = templateMeta as IReportTemplateMetadata2;
				if (templateMeta2 != null)
				{
					IImageInfos statImages = templateMeta2.StaticImages;
					for (int iimg = 0; iimg < statImages.Count; iimg++)
					{
						var iminfo2 = statImages.get_item(iimg) as IImageInfo2;
						if (iminfo2.BitmapStream != null)
						{
							string imgfpath = Path.Combine(templateMeta.FolderPath, iminfo2.FileName);

							MemoryStream memoryStream = new MemoryStream();
							IStream iStream = iminfo2.BitmapStream;
							_ULARGE_INTEGER newPosition;
							_LARGE_INTEGER seekOffset = new _LARGE_INTEGER();
							seekOffset.QuadPart = 0;
							// The stream is rewound first; the loop then reads 2048-byte chunks
							// until a read returns 0 bytes.
							iStream.RemoteSeek(seekOffset, 0, out newPosition);
							byte[] tempBytes = new byte[2048];
							uint nRead = 0;
							do
							{
								iStream.RemoteRead(out tempBytes[0], 2048, out nRead);
								memoryStream.Write(tempBytes, 0, (int) nRead);
							} while (nRead > 0);

							byte[] bytes = memoryStream.ToArray();
							if (replacingFileContainer == null)
								replacingFileContainer = new ReplacingFileContainer(templateDirectory);
							replacingFileContainer.Replace(iminfo2.FileName, bytes);
							string fileName = Path.Combine(reportMeta.FolderPath, iminfo2.FileName);

							try
							{
								using (FileStream outStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
								{
									outStream.Write(bytes, 0, bytes.Length);
								}
							}
							catch {}
						}
					}
				}
			}
			
			return (FileContainer) replacingFileContainer ?? templateDirectory;
		}
		
		/// <summary>
		/// Creates report data for a certain report folder and returns created file's name with extension (without path at the beginning), without checks if report file already exists.
		/// </summary>
		private static string CreateReportFile(
			/* IN: */ string format, string reportStyleString, string reportFolderPath, FileContainer templateDirectory, string dataDirectory, List<object> createdFiles)
		{
			// Example: report folder "Report_1", a view style with alias "X" and format "pdf" give
			// "Report_1 (X).pdf"; other styles give "Report_1.pdf". The name is built here, not
			// read back from the output, so it must match what FileOutput.Create writes.
			string rptFileReportNameExtension;
			
			if (GlobalStyles.ViewStyles.Contains(reportStyleString))
			{
				rptFileReportNameExtension = Path.GetFileName(reportFolderPath) + " (" + GlobalStyles.GetAlias(reportStyleString) + ")." + format;
			}
			else
			{
				rptFileReportNameExtension = Path.GetFileName(reportFolderPath) + "." + format;
			}

			var cri = new ReportTemplateInfo();
			// THE BIG DEAL - XML files contain Relative path to image files - so we have to fortify that!
			cri.TemplateDirectory = templateDirectory;
			cri.DataDirectory = new FileBasedFileContainer(dataDirectory);

			cri.Style = reportStyleString;

            HtmlExtExecutor.CreateReport(cri, (IReportOutput)ReportTemplates.FileOutput.Create(reportFolderPath, format, reportStyleString));

			string createdFileName = Path.Combine(reportFolderPath, rptFileReportNameExtension);
			// createdFiles gets the full path, while the caller gets only the file name.
			createdFiles.Add(createdFileName);
			
			return rptFileReportNameExtension;
		}

        /// <summary>
        /// Read-only overlay. OpenRead serves replaced content from memory, matching names without
        /// case, and everything else from the original. Contains and Names come from the original
        /// only, so a replacement for a name the original lacks can be read but is not listed.
        /// </summary>
        [Serializable]
        private class ReplacingFileContainer : FileContainer
        {
            public ReplacingFileContainer(FileContainer original)
            {
                this.original = original;
            }

            public void Replace(string name, byte[] content)
            {
                this.replacements[name] = content;
            }

            public override FileContainer Clone()
            {
                // Clone returns this same instance, so every clone shares one replacement list.
                return this;
            }

            public override bool Contains(string name)
            {
                return this.original.Contains(name);
            }

            public override Stream Create(string name)
            {
                throw new NotSupportedException();
            }

            public override string Name
            {
                get { return this.original.Name; }
            }

            public override string[] Names
            {
                get { return this.original.Names; }
            }

            public override Stream OpenRead(string name)
            {
            	byte[] replacement;
            	// Each call returns a new non-writable stream over the stored bytes without
            	// copying them.
            	if (this.replacements.TryGetValue(name, out replacement))
                    return new MemoryStream(replacement, 0, replacement.Length, false, true);
                else
                    return this.original.OpenRead(name);
            }

            private FileContainer original;
            private SortedList<string, byte[]> replacements = new SortedList<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        }

		public class StdGeoLevelHeaderOptions
		{
			public const string ID = "ID";
			public const string Name = "Name";
			public const string State = "State";

			/// <summary>
			/// The match is lazy, so "%A%%B%" yields the tokens A and B rather than one token.
			/// </summary>
			public static readonly Regex FieldNamesRegex = new Regex("%(.+?)%", RegexOptions.Compiled);

			public IFeatureClass DataFeatureClass;
			public bool StateIsRequired;
			public string HeaderFormat = string.Empty;
			public string SingleDescription = string.Empty;
			public string MultipleDescription = string.Empty;
			/// <summary>
			/// -1 means the layer has no such field, and CreateAreaInfo then passes null for that
			/// slot.
			/// </summary>
			public int IdFieldIndex = -1;
			public int NameFieldIndex = -1;
		}

		/// <summary>
		/// Stitches the given reports into one report
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="reportMetas"/> is null</exception>
		/// <exception cref="FormatException">The specified format is not 'pdf', 'html_32', 'html_40', 'excel', 'word', 'rtf', 'csv', 'txt' or 'xpath'.</exception>
		public static void GenerateBaseReport(string baseFolder, IReportMetadata[] reportMetas, IReportTemplateMetadata[] templateMetas, string templateName, string style)
		{
			GenerateBaseReport(baseFolder, reportMetas, templateMetas, templateName, "Report.rpt", style);
		}

		public static void GenerateBaseReport(string baseFolder, IReportMetadata[] reportMetas, IReportTemplateMetadata[] templateMetas, string templateName, string reportFileName, string style)
		{
			GenerateBaseReport(baseFolder, reportMetas, templateMetas, templateName, reportFileName, style, null);
		}

		public static void GenerateBaseReport(string baseFolder, IReportMetadata[] reportMetas, IReportTemplateMetadata[] templateMetas, string templateName, string reportFileName, string style, IList<string> contentsTitles)
		{
			GenerateBaseReport(baseFolder, reportMetas, templateMetas, templateName, reportFileName, style, contentsTitles, ReportFormatDescriptions.DefaultReportFormats);
		}

		/// <exception cref="ArgumentNullException"><paramref name="reportMetas"/> is null</exception>
		/// <exception cref="FormatException">The specified format is not 'pdf', 'html_32', 'html_40', 'excel', 'word', 'rtf', 'csv', 'txt' or 'xpath'.</exception>
		public static void GenerateBaseReport(string baseFolder, IReportMetadata[] reportMetas, IReportTemplateMetadata[] templateMetas, string templateName, string reportFileName, string style, IList<string> contentsTitles, IEnumerable formats)
		{
			// The table of contents entry is found by the template name "Table of Contents", and
			// only when titles are given; that entry gets no data folder. A page is listed in the
			// contents only when such an entry exists and the page's title is not empty.
			int tocIndex = -1;	
			if (contentsTitles != null && templateMetas != null)
			{
				for (int i = 0; i < templateMetas.Length; i++)
				{
					if (templateMetas[i] != null && templateMetas[i].TemplateName == "Table of Contents")
					{
						tocIndex = i;
						break;
					}
				}
			}

			var templateInfos = new List<ReportTemplateInfo>(reportMetas.Length);

			for (int r = 0; r < reportMetas.Length; r++)
			{
				var info = new ReportTemplateInfo();
				// Each page uses its own template folder, or its report folder when no template is
				// given for it.
				var templateFolder = templateMetas != null && r < templateMetas.Length && templateMetas[r] != null ? templateMetas[r].FolderPath : reportMetas[r].FolderPath;
				info.TemplateDirectory = new FileBasedFileContainer(templateFolder);

				// Current data is used for each page
				if (r != tocIndex)
				{
					var dataFolder = reportMetas[r] != null ? reportMetas[r].FolderPath : string.Empty;
					info.DataDirectory = new FileBasedFileContainer(dataFolder);
				}
				else
				{
					info.IsToc = true;
				}

				info.IncludeIntoToc = tocIndex >= 0 && contentsTitles != null && r < contentsTitles.Count && !string.IsNullOrEmpty(contentsTitles[r]);

				if (r != tocIndex && info.IncludeIntoToc)
				{
					var tocTitle = contentsTitles[r];
					if (string.IsNullOrEmpty(tocTitle))
					{
						tocTitle = Path.GetFileName(reportMetas[r].FolderPath);
					}
					info.TocTitle = tocTitle;
				}

				templateInfos.Add(info);
			}

			if (formats == null)
				formats = ReportFormatDescriptions.SupportedFormatsForStitchReport;

			var name = Path.GetFileNameWithoutExtension(reportFileName);
			if (string.IsNullOrEmpty(name))
				name = "Report";

			// formats may be format names (string[]) or FormatDescription items. Only formats that
			// support stitching produce a file, named name + extension in baseFolder; the rest are
			// skipped.
			var htmlFormats = formats is string[] ? formats : formats.Cast<FormatDescription>().Select(f => f.HtmlExtType);
			foreach (string format in htmlFormats)
			{
				var formatDescription = ReportFormatDescriptions.GetFormatByName(format);
				if (formatDescription != null && formatDescription.SupportStitching)
				{
					var targetFile = Path.Combine(baseFolder, name + formatDescription.FileExtenstion);

					var outputs = new IReportOutput[] { ReportTemplates.FileOutput.Create(targetFile) };

					HtmlExtExecutor.CreateReport(templateInfos.ToArray(), outputs);
				}
			}

			#region Metadata Changes for Versioning

			// Set Version of resulting metadata to the version of Data it was created with:
			IReportMetadata newReportMeta = new ReportMetadata();
            // The metadata names name + ".pdf" whichever formats were produced. The title is the
            // last segment of baseFolder, e.g. "C:\Reports\Site 1" gives "Site 1".
            var newReportMeta2 = newReportMeta.Report as IReportInfo2;
            newReportMeta2.FileName = name + ".pdf";
            newReportMeta2.TemplateName = templateName;
			newReportMeta2.Title = baseFolder.Substring(baseFolder.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            newReportMeta2.Stitched = true;
			newReportMeta.FolderPath = baseFolder;
			try
			{
				var ds = DatasetUtilities.CurrentDataset as IDSDataset3;
				newReportMeta.Version = ds.Version;
			}
				// Version may be unusable while in turbo mode, but then - it's not applicable anyway
			catch
			{
			}

			#endregion Metadata Changes for Versioning

			newReportMeta.Serialize(baseFolder);
		}

		/// <summary>
		/// Letters for an index: 0 gives "a", 25 "z", 26 "ba", 27 "bb". The whole quotient picks
		/// the leading letter, so this holds for indexes below 676.
		/// </summary>
		private static string GetSectionName(int index)
		{
			string[] alphabet = new string[] {"a", "b", "c", "d", "e", "f", "g", "h",
												"i", "j", "k", "l", "m", "n", "o", "p", "q", "r", 
												"s",  "t", "u", "v", "w", "x", "y", "z" };
			int i = index;
			string sectionName = alphabet[index%alphabet.Length];
			while ((i = i/ alphabet.Length) > 0)
			{
				sectionName = alphabet[i] + sectionName;
			}
			return sectionName;
		} 

		/// <summary>
		/// Returns -1 when the version-independent ProgID is not registered. Otherwise it returns
		/// the first N from startFrom to 98 for which "ProgID.N" is registered, or 0 when none is.
		/// Example: startFrom 10 with only "X.Y.12" registered gives 12.
		/// </summary>
		public static int GetVersionByProgID(string versionIndependentProgID, int startFrom)
		{
			if (Type.GetTypeFromProgID(versionIndependentProgID) == null)
				return -1;

			for (int i = startFrom; i < 99; i++)
			{
				if (Type.GetTypeFromProgID(versionIndependentProgID + "." + i) != null)
					return i;
			}

			// Type found but it is versionless.
			return 0;
		}

		/// <summary>
		/// Reads all demographic templates to DS
		/// </summary>
		/// <returns>Set of ReportTemplateMetadata objects describing templates read</returns>
		/// <exception cref="BAGPException">In thrown case.</exception>
		public static ReportTemplateMetadata[] ReadReportTemplates(string reportTmplFolderPath, IStringArray reportTemplates, bool insertMap)
		{
			// Create template metadata array
			ReportTemplateMetadata[] templateMeta = new ReportTemplateMetadata[reportTemplates.Count];
			
			// When insertMap is false, map insertion is switched off on every loaded template.
			for(int i = 0; i < reportTemplates.Count; i++)
			{
				templateMeta[i] = ReportTemplateMetadata.Deserialize(Path.Combine(reportTmplFolderPath, reportTemplates.get_Element(i)));
				
				// Don't insert map if map feature class is not available or map is not requested
				if (templateMeta[i].MapInfo != null && !insertMap)
					templateMeta[i].MapInfo.Insert = false;
			}	

			return templateMeta;
		}

		public static ReportTemplateMetadata[] ReadReportTemplates(IStringArray reportTemplatePaths, bool insertMap)
		{
            List<ReportTemplateMetadata> list = new List<ReportTemplateMetadata>();
			for(int i = 0; i < reportTemplatePaths.Count; i++)
			{
			    // Online template names are skipped, so the result can be shorter than the input.
			    if (!OnlineReportsBuilder.IsOnlineTemplateName(reportTemplatePaths.get_Element(i)))
			    {
                    ReportTemplateMetadata metadata = ReportTemplateMetadata.Deserialize(reportTemplatePaths.get_Element(i));

                    // Don't insert map if map feature class is not available or map is not requested
                    if (metadata.MapInfo != null && !insertMap)
                        metadata.MapInfo.Insert = false;


                    list.Add(metadata);
                }
			}	
            
			return list.ToArray();
		}

		/// <summary>
		/// Removes unneeded report output files created after report processing completion.
		/// </summary>
		/// <param name="outputFileNames">Variable amount of file names.</param>
		/// <remarks>
		/// The metadata.xml files of the affected folders are deleted as well.
		/// </remarks>
		public static void DeleteUncommonOutput(List<string> outputFileNames)
		{
			// Adds the metadata.xml of each affected folder to the caller's list, deletes every
			// listed file, then deletes listed folders that hold no files, together with their
			// subfolders. Delete errors are ignored.
			List<string> metaData = new List<string>();

			foreach(string file in outputFileNames)
			{
				string path = string.Empty;
				if(File.Exists(file))
				{
					path = Path.GetDirectoryName(file);
				}

				if(Directory.Exists(file))
				{
					path = file;
				}

				if(path != string.Empty)
				{
					string metaFile = Path.Combine(path, "metadata.xml");
					// Each metadata.xml is added only once, even when several files share a
					// folder.
					if(!outputFileNames.Contains(metaFile) && !metaData.Contains(metaFile))
						metaData.Add(metaFile);
				}
			}
			outputFileNames.AddRange(metaData);

			foreach(string file in outputFileNames)
			{
				if(File.Exists(file))
				{
					try{ File.Delete(file);}catch{}
				}
			}

			foreach(string file in outputFileNames)
			{
				if(Directory.Exists(file))
				{
					if(Directory.GetFiles(file).Length == 0)
					{
						try{ Directory.Delete(file, true);}catch{}
					}
				}
			}
		}
		
		/// <summary>
		/// Sets every view, meaning the page layout and the map of each map frame, to
		/// lOutputQuality. The old ratios are returned keyed by view; passing that table to the
		/// other overload restores them.
		/// </summary>
		public static Hashtable SetResampleRatio(IActiveView pActiveView, int lOutputQuality)
		{
			Hashtable resampleRatios = new Hashtable();

			IOutputRasterSettings osSettings = pActiveView.ScreenDisplay.DisplayTransformation as IOutputRasterSettings;
			resampleRatios.Add(pActiveView,osSettings.ResampleRatio); 
			osSettings.ResampleRatio = lOutputQuality; 

			if (pActiveView is IPageLayout)
			{
				IGraphicsContainer espPageLayout = pActiveView as IGraphicsContainer; 
				espPageLayout.Reset(); 

				IElement pElem = null;
				while ((pElem = espPageLayout.Next())!=null) 
				{
					if (pElem is IMapFrame)
					{
						IActiveView pOtherActiveView = ((IMapFrame)pElem).Map as IActiveView;
						osSettings = pOtherActiveView.ScreenDisplay.DisplayTransformation as IOutputRasterSettings;
						resampleRatios.Add(pOtherActiveView,osSettings.ResampleRatio); 
						osSettings.ResampleRatio = lOutputQuality; 
					}
				}
			}

			return resampleRatios;
		}

		/// <summary>
		/// Restores the given ratios and returns the ones it replaced, so a second call undoes the
		/// first. Null in gives null out.
		/// </summary>
		public static Hashtable SetResampleRatio(Hashtable resampleRatios)
		{
			if(resampleRatios == null)
				return null;

			Hashtable currentResampleRatios = new Hashtable();

			foreach(IActiveView activeView in resampleRatios.Keys)
			{
				IOutputRasterSettings osSettings = activeView.ScreenDisplay.DisplayTransformation as IOutputRasterSettings;
				currentResampleRatios.Add(activeView, osSettings.ResampleRatio); 
				osSettings.ResampleRatio = (int)resampleRatios[activeView]; 
			}

			return currentResampleRatios;
		}

		/// <summary>
		/// The GetExportRect method gets image size width and height from report meta
		/// </summary>
		public static tagPOINT GetExportRect(IReportTemplateMetadata templateMeta, string mapImageName, bool isPortrait)
		{
			// x and y carry the map image width and height in pixels. A template without a
			// positive map size throws NotImplementedException.
			tagPOINT rect = new tagPOINT();
			IReportMapInfo2 mapInfo2 = templateMeta.MapInfo as IReportMapInfo2;

			if(mapInfo2 != null && mapInfo2.Width > 0 && mapInfo2.Height > 0)
			{
				rect.x = mapInfo2.Width;
				rect.y = mapInfo2.Height;
			}
			else
			{
				throw new NotImplementedException("Cannot get map rectangle");
			}

			return rect;
		}

		[DllImport("shell32.dll", EntryPoint = "ShellExecute")]
		private static extern IntPtr ShellExecute(IntPtr hWndMain, string lpOperation, string lpFile,
			string lpParameters, string lpDirectory, int nShowCmd);

		/// <summary>
		/// Implements the ShellExecute functionality
		/// </summary>
		/// <exception cref="BAGPUserInfoException">Thrown if cannot shell execute to specified report.</exception>
		public static void ShellExecute(ReportShellAction action, string reportFilePath)
		{
			// OPEN action
			if (action == ReportShellAction.OpenReportAfterExecution)
			{
				// nShowCmd 0 hides the window. A returned value below 32 is treated as failure and
				// raises BAGPUserInfoException 80287.
				IntPtr hInst = ShellExecute(IntPtr.Zero, "open", reportFilePath, "", "", 0);
				if (hInst.ToInt32() < 32)
				{
					throw new BAGPUserInfoException(80287, (Exception)null, reportFilePath);
				}
			}
		}

		/// <summary>
		/// True when ".mdb\" follows at least one character, e.g. "data.mdb\T1". A bare "data.mdb"
		/// gives false. Case is ignored.
		/// </summary>
		public static bool IsMDBPath(string path)
		{
			return path.ToLower(CultureInfo.InvariantCulture).IndexOf(".mdb\\") > 0;
		}


		public static bool IsFGDBPath(string path)
		{
			return path.ToLower(CultureInfo.InvariantCulture).IndexOf(".gdb\\") > 0;
		}

		/// <summary>
		/// True when any data table of the template is stored in a personal geodatabase.
		/// </summary>
		public static bool HasMdbTables(ReportTemplateMetadata templateMeta)
		{
			bool mdbUsed = false;
			foreach (ReportTemplateMetadata.ReportTableInfo rti in templateMeta.DataTableInfos)
				if (ReportFrameworkUtilities.IsMDBPath(rti.FileName))
				{
					mdbUsed = true;
					break;
				}

			return mdbUsed;
			
		}
		#region Matchings in BAReportingRuntime

		#region Formatters

		internal static string ReportSubtitle2FieldValue
		{
			get
			{
				// An empty user name falls back to the product name in the subtitle.
				string userName = GlobalProperties.UserName;    
                if (string.IsNullOrEmpty(userName)) userName = "Business Analyst Desktop"; //bug #377547

                return string.Format(dalraRa.ReportingRuntime.res.localization.IDS_SUBTITLE2_FORMAT, userName);		 
			}
		}
		#endregion Formatters		
		#endregion
		#region Matchings in BusinessAnalyst : 10
        /// <summary>
        /// False when the user lacks an organizational level 2 sign-in and either a dataset is
        /// available or online tasks do not use the alternate URL. True in every other case.
        /// </summary>
        public static bool LoadOnlineReports
        {
            get
            {
                if (DatasetUtilities.IsDatasetAvailable)
                {
                    if (!AGOUtilities.SignedInWithOrganizationalLevel2Account)
                        return false;
                }

                if (!GlobalProperties.OnlineTasksUseAltURL)
                    if (!AGOUtilities.SignedInWithOrganizationalLevel2Account)
                        return false;

                return true;
            }
        }

        //TFS #304526
		public static bool DeleteReport(string name, object application)
		{
            return ReportFrameworkUtilities.DeleteReports(new string[] { name }, application);
		}

        public static bool DeleteReports(string[] names, object application)
        {
            // Without a repository there is nothing to delete, so true is returned. The first item
            // that fails stops the loop with false; items deleted before it stay deleted.
            IBARepository reportRepository = Utilities.GetRepository();
            if (reportRepository == null)
                return true;

            IBAFolder repReportFolder = reportRepository.GetProject(Utilities.GetProjectProperty(application)).ReportsFolder as IBAFolder;

            for (int i = 0; i < names.Length; i++)
            {
                try
                {
                    repReportFolder.DeleteItem(names[i], "");
                }
                catch (Exception exc)
                {
                    Logger.Trace(exc.ToString());
                    return false;
                }
            }
            return true;
        }

        //CR269256, TFS #443913 Create Reports: All Reports fails with "List of dataset repository projects is corrupted" error
        public static bool DeleteReports(string[] names, object application, string projectName)
        {
            IBARepository reportRepository = Utilities.GetRepository();
            if (reportRepository == null)
                return true;

            IBAFolder repReportFolder = reportRepository.GetProject(projectName).ReportsFolder as IBAFolder;

            for (int i = 0; i < names.Length; i++)
            {
                try
                {
                    repReportFolder.DeleteItem(names[i], "");
                }
                catch (Exception exc)
                {
                    Logger.Trace(exc.ToString());
                    return false;
                }
            }
            return true;
        }

        //TFS #345253, CR269256: workspace project reports not be listed.
        public static void RenameReport(string oldName, string newName, string newTitle, object application, string projectName)
		{
			// Empty names do nothing. BAUserInfoException and its subclasses reach the caller; any
			// other error is only traced.
			try
			{
				if (oldName == null || oldName == "" || newName == null || newName == "")
					return;

				IBAReportItem orr = (Utilities.GetRepository().GetProject(projectName).ReportsFolder as IBAFolder).GetItem(oldName, "") as IBAReportItem;
				RenameReport(orr, newName, newTitle);
			}
			//Rethrow BAUserInfoException-derived exceptions	
			catch (BAUserInfoException)
			{
				throw;
			}
			catch (Exception exc)
			{
				Logger.Trace(exc.ToString());
			}
		}

		public static void RenameReport(IBAReportItem ri, string newName, string newTitle)
		{
            // A new title is saved to the metadata file first. A report whose file is .rpt then
            // throws BAGPException 80277, with the title already changed and the item not renamed.
            IBAFolderItem folderItem = ri as IBAFolderItem;

            #region Metadata Changes for Versioning

            // Changes in application metadata (when report title changes)
            if (newTitle != ri.Title)
            {
                ReportMetadata md = ((ri as IBAPersistentItem).Metadata as ReportMetadata);
				((IReportMetadata)md).Report.Title = newTitle;
                // DE1242: Write the file
                ((IReportMetadata)md).Serialize(ri.ReportFolder);

                string rptFilename = "";
                try
                {
                    if (string.Compare(Path.GetExtension(ri.ReportFilename), ".rpt", true) == 0)
                    {
                        throw new NotImplementedException("RPT format is not supported!");
                    }
                }
                catch (Exception exc)
                {
                    throw new BAGPException(80277, exc);
                }
                finally
                {
                    try
                    {
                        File.Delete(rptFilename);
                    }
                    catch { }
                }
            }
            #endregion Metadata Changes for Versioning

            // The folder item is renamed only when the name actually differs.
            if (folderItem.Name != newName)
                folderItem.Name = newName;
        }
        #endregion Matchings in BusinessAnalyst

        /// <summary>
        /// Gets the unique Report Folder path 
        /// </summary>
        /// <returns></returns>
        public static string GetReportFolderPath()
        {
            // Returns an empty string when there is no active project or its reports folder cannot
            // be read.
            string reportFolder = "";

            //get the project reports folder
            try
            {
                reportFolder = Utilities.GetActiveProject().ReportsFolder.Path;
            }
            catch
            {
                //use default folder
                reportFolder = string.Empty;
            }
            return reportFolder;
        }

        /// <summary>
        /// Gets the default report path with the following format:
        /// [report_folder]/folderName_x 
        /// Where x is the incremented number of the report
        /// This method assigns the highest x
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public static string GetDefaultReportPathWithReportName(string folderName)
        {
            // Returns an empty string when there is no reports folder. Otherwise it returns the
            // next number after the highest existing "folderName_N": no match gives "_0", while
            // "Rep_0" and "Rep_3" give "Rep_4". A suffix that does not parse counts as 0, and any
            // other error gives the path without a suffix.
            string baseFolder = GetReportFolderPath();
            if (string.IsNullOrEmpty(baseFolder)) return string.Empty;
    
            try
            {
                int maxIndex = 0;
                string[] reportDirs = Directory.GetDirectories(baseFolder, folderName + "_*");

                if (reportDirs.Length == 0)
                    return baseFolder + '\\' + folderName + "_0";

                int validCharStart = baseFolder.Length + 1 + folderName.Length;
                int curIndex = 0;
                for (int i = 0; i < reportDirs.Length; i++)
                {
                    try
                    {
                        // For a baseFolder without a trailing separator, validCharStart points at
                        // the "_" after folderName, and the +1 skips it.
                        curIndex = int.Parse(reportDirs[i].Substring(validCharStart + 1));
                    }
                    catch
                    {
                        curIndex = 0;
                    }
                    if (maxIndex < curIndex)
                        maxIndex = curIndex;
                }
				return baseFolder + '\\' + folderName + "_" + (maxIndex + 1).ToString();
			}
			catch
			{
				return baseFolder + '\\' + folderName;
			}
		}

		/// <summary>
		/// CheckBoundariesInExtent checks if the feature class contains features within the current envelope or analysis extent
		/// </summary>
		/// <param name="dataset"></param>
		/// <param name="useSelectedFeatures"></param>
		/// <param name="envMgr"></param>
		/// <param name="useAnalysisExtent"></param>
		/// <returns></returns>
		/// <exception cref="BAGPException">Thrown if an error occurs via some lower level exception (not defined here).</exception>
		public static bool CheckBoundariesInExtent(IDataset dataset, bool useSelectedFeatures, IGPEnvironmentManager envMgr, bool useAnalysisExtent)
		{
			return DatasetUtilities.CheckBoundariesInExtent(dataset, useSelectedFeatures, envMgr, useAnalysisExtent);
		}

		/// <summary>
		/// CheckBoundariesInExtent checks if the feature class contains features within the current envelope or analysis extent
		/// </summary>
		/// <param name="dataset"></param>
		/// <param name="useSelectedFeatures"></param>
		/// <param name="envMgr"></param>
		/// <param name="useAnalysisExtent"></param>
		/// <param name="featureCount"></param>
		/// <returns></returns>
		/// <exception cref="BAGPException">Thrown if an error occurs via some lower level exception (not defined here).</exception>
		public static bool CheckBoundariesInExtent(IDataset dataset, bool useSelectedFeatures, IGPEnvironmentManager envMgr, bool useAnalysisExtent, out int featureCount)
		{
			return DatasetUtilities.CheckBoundariesInExtent(dataset, useSelectedFeatures, envMgr, useAnalysisExtent, out featureCount);
		}

		/// <summary>
		/// The function looks for the next available directory starting with a
		/// specified folder and adding a numeric suffix to it 
		/// </summary>
		/// <param name="folder"></param>
		/// <param name="filenameTemplate">prefix + extension</param>
		/// <returns></returns>
		public static string GetFreeFilename(string folder, string filenameTemplate)
		{
			// Returns a file name only. The highest N among existing files and folders named
			// prefix + one character + N + extension is raised by one; without such a name the
			// template comes back unchanged. Example: "Rep.mdb" with "Rep_2.mdb" and "Rep_7.mdb"
			// present gives "Rep_8.mdb". Gaps are not reused.
			int suffix = 0;
			string extension = Path.GetExtension(filenameTemplate);
			string prefix = Path.GetFileNameWithoutExtension(filenameTemplate);
			ArrayList suffices = new ArrayList();
      
			ArrayList filenames = new ArrayList();
			filenames.AddRange(Directory.GetFiles(folder, prefix + "*" + extension));
			filenames.AddRange(Directory.GetDirectories(folder, prefix + "*" + extension));
			for (int i = 0; i < filenames.Count; i++)
			{
				try
				{
					string suffixStr = Path.GetFileNameWithoutExtension((string)filenames[i]);
					suffixStr = suffixStr.Remove(0, prefix.Length);

					if (suffixStr.Length > 1)	// at least "_N" is required
					{
						// Tails that are not a number, or that are too large for an int, are
						// ignored by the catches below.
						int newSuffix = int.Parse(suffixStr.Substring(1));
						suffices.Add (newSuffix);
					}
				}
				catch (FormatException)
				{}
				catch (OverflowException)
				{}
			}

			suffices.Sort();
			if (suffices.Count > 0)
			{
				suffix = (int)suffices[suffices.Count - 1] + 1;
			}
            
			//get new file name with extension
			string fileName = string.Empty;
			if (suffix != 0)
			{
				fileName = string.Format("{0}_{1}{2}", prefix, suffix, extension);
			}
			else
			{
				fileName = filenameTemplate;
			}
		
			return fileName;
		}

		#region Find bds

		public static IBDSSummarizations ReadCalcSumms(string path)
		{
			IBDSReader bdsReader = (IBDSReader)((IBDSReaderProvider2)new BDSReaderProviderClass()).GetBDSReader2(path, true);

			return bdsReader.Summarizations;
		}
		#endregion Find bds

		#region Template XML Functions
		/// <summary>
		/// Gets report template directory by template name (not title!). 
		/// The method looks through all directories to find directory that contains metadata with the corresponding template name.
		/// </summary>
		/// <param name="templateName">template name</param>
		/// <returns>Path to the found template or empty string if specified template hasn't been found.</returns>
		/// <exception cref="BAGPException">In thrown case.</exception>
		public static string GetReportTemplateMetadataDir(string templateName)
		{
            // Matches the template folder's own name, ignoring case. An empty name, or no match,
            // gives an empty string.
            if (string.IsNullOrEmpty(templateName))
                return string.Empty;
            
			//look for a template						
			foreach(string templateCandidatePath in Directory.GetDirectories(Utilities.GetReportTemplatesFolderPath()))
			{
                if (string.Compare(Path.GetFileName(templateCandidatePath), templateName, true) == 0)
                    return templateCandidatePath;
			}

			return string.Empty;
		}

		/// <summary>
		/// Finds the template directory by name and reads its metadata.
		/// </summary>
		/// <param name="templateName"></param>
		/// <returns></returns>
		/// <exception cref="BAGPException">In thrown case.</exception>
		public static ReportTemplateMetadata FindReportTemplateMetadata(string templateName)
		{
			string fullTemplateName = GetReportTemplateMetadataDir(templateName);
			if (string.IsNullOrEmpty(fullTemplateName))
				return null;

			return ReportTemplateMetadata.Deserialize(fullTemplateName);
		}

		#endregion Template XML Functions
		
		/// <summary>
		/// gets a list of templates that can be used for the given demographic file.
		/// </summary>
		/// <param name="bdsDS"></param>
		/// <returns></returns>
		/// <exception cref="BAUserInfoException">A requested template does not exist.</exception>
		/// <exception cref="BAGPException">A COM Error occured.</exception>
		/// <exception cref="ArgumentException">An argument timestamp is an invalid type.</exception>
        /// <exception cref="BAException">Reports folder, within which <paramref name="bdsDS"/> is located, has no access rights for processes with non-elevated privileges.</exception>
        public static string[] GetReportTemplates(IDataset bdsDS)
		{
			return GetReportTemplates(bdsDS, null);
		}

		/// <param name="metadataCache">When not null, this property-bag will be searched before loading each template metadata and each loaded metadata stored in it.</param>
		/// <exception cref="BAUserInfoException">A requested template does not exist.</exception>
		/// <exception cref="BAGPException">A COM Error occured.</exception>
		/// <exception cref="ArgumentException">An argument timestamp is an invalid type.</exception>
        public static string[] GetReportTemplates(IDataset bdsDS, IDictionary<string, IReportTemplateMetadata> metadataCache)
		{
			// A layer is unwrapped to its feature class. Anything that is not a BDS, has no
			// workspace, or has no summarizations gives an empty array. The first layer of the
			// hierarchy supplies the summarizations a template's fields must match. A
			// segmentation-sensitive template also needs segmentation data whenever the reader can
			// report it.
			if (bdsDS == null)
			{
				return new string[0];
			}

			if (bdsDS is IFeatureLayer)
			{
				bdsDS = ((IFeatureLayer)bdsDS).FeatureClass as IDataset;
			}

			if (bdsDS == null)
			{
				return new string[0];
			}

			if (bdsDS.Workspace == null)
			{
				return new string[0];
			}

			// Does not need to be a BDS - we don't know the calculations in the pre-sets...
			if (!Utilities.IsFeatureClassBDS(bdsDS as IFeatureClass))
				return new string[0];
			
			// in case this is one of the individual block groups we can split from the main layer...
			IFeatureClass firstLayer = Utilities.GetFirstLayerInHierarchy(bdsDS as IFeatureClass);
			if (firstLayer != null)
				bdsDS = firstLayer as IDataset;

			IBDSReader bdsReader = Utilities.GetBDSReader(bdsDS as IFeatureClass);
			IBDSReader2 bdsReader2 = bdsReader as IBDSReader2;

			// get the actual summarizations 
			IBDSSummarizations theSummaryList = bdsReader.Summarizations;
			if (theSummaryList == null || theSummaryList.Count == 0)
				return new string[0];

			return GetReportTemplates(x => bdsReader2 == null || !x.TemplateInfo.SegDataSensitive || bdsReader2.IsSegDataAvailable,
									  x => theSummaryList.FindSummarization(x) >= 0,
									  metadataCache);
		}

		/// <summary>
		/// Clears every dataset's entry, then rebuilds the one for datasetID. A BDS file and each
		/// of its geography level files share one set of MapTo names, so a level file finds the
		/// same fields as its BDS. Calculators on the same BDS add to that one set.
		/// </summary>
		private static void ReinitCache(string datasetID)
		{
			s_bds2MaptoFieldsCache.Clear();
			var caches = new Dictionary<string, HashSet<string>>();
			foreach (var collection in DataCollectionHelper.DataCollections)
			{
				foreach (var calc in collection.Calculators.OfType<DemographicMeta>())
				{
					DesktopBdsReference brr = calc.Data.GetDesktopReference();
					HashSet<string> mapToHash = null;
					string bdsFilePath = brr.BdsFile.ToLower();
					if (!caches.TryGetValue(bdsFilePath, out mapToHash))
					{
						mapToHash = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
						caches[bdsFilePath] = mapToHash;

						// memorise referenced layers section
						// [CRA 7788] MUST have these or standard geographies, like ZCTAs, will be left out of the report list...
						try
						{
							IBDSHierarchy h = Utilities.GetBDSHierarchy(bdsFilePath);
							if (h != null)
							{
								string folderPath = Path.GetDirectoryName(h.FileName);
								for (int i = 0; i < h.GeographyLevelCount; i++)
								{
									string path = h.get_GeographyLevel(i).FileName;
									string key = Path.Combine(folderPath, path).ToLower();
									if (!caches.ContainsKey(key))
										caches[key] = mapToHash;
								}
							}
						}
						catch // Safe failure. For instance, disk may not be present or network may be down ...
						{
						}
					}

					// memorise mapTo section
					foreach (FieldMeta field in calc.Fields)
					{
						if (!string.IsNullOrEmpty(field.MapTo))
						{
							mapToHash.Add(field.MapTo);
						}
					}
					foreach (FieldMeta field in calc.CalculatedFields)
					{
						if (!string.IsNullOrEmpty(field.MapTo))
						{
							mapToHash.Add(field.MapTo);
						}
					}
				}
			}

			s_bds2MaptoFieldsCache[datasetID] = caches;
		}

		/// <summary>
		/// Finds all templates suitable for passed IDataset.
		/// </summary>
		/// <exception cref="BAUserInfoException">A requested template does not exist.</exception>
		/// <exception cref="BAGPException">A COM Error occured.</exception>
		/// <exception cref="ArgumentException">An argument timestamp is an invalid type.</exception>
		public static string[] GetReportTemplates(string bdsLayerPath)
		{
			// Unlike the other overloads, this one returns null rather than an empty array when
			// the path still has no cache entry after a rebuild.
			if (string.IsNullOrEmpty(bdsLayerPath))
				return new string[0];
			HashSet<string> mapToHash = null;
			Dictionary<string, HashSet<string>> cache = null;
			if (!s_bds2MaptoFieldsCache.TryGetValue(DatasetUtilities.CurrentDatasetID, out cache))
			{
				ReinitCache(DatasetUtilities.CurrentDatasetID);
				if (!s_bds2MaptoFieldsCache.TryGetValue(DatasetUtilities.CurrentDatasetID, out cache))
					return null;
			}

			if (!cache.TryGetValue(bdsLayerPath.ToLower(), out mapToHash))
			{
				// Maybe it was just added ...
				ReinitCache(DatasetUtilities.CurrentDatasetID);
				if (!s_bds2MaptoFieldsCache.TryGetValue(DatasetUtilities.CurrentDatasetID, out cache) || !cache.TryGetValue(bdsLayerPath.ToLower(), out mapToHash))
					return null;
			}

			return GetReportTemplates(null, x => mapToHash.Contains(x), null);
		}

		/// <summary>
		/// Lists the folder names of templates that pass both filters, in directory order and
		/// without duplicates. fieldFilter is applied to every MapTo field and to every field used
		/// by a calculated summarization. A null filter lets everything pass.
		/// </summary>
		public static string[] GetReportTemplates(Predicate<IReportTemplateMetadata> templateFilter, Predicate<string> fieldFilter, IDictionary<string, IReportTemplateMetadata> metadataCache)
		{
			string pathToCheck = Utilities.GetReportTemplatesFolderPath();
			if (!Directory.Exists(pathToCheck))
			{
				return new string[0];
			}

			string[] templateDirectories = Directory.GetDirectories(pathToCheck);
			if (templateDirectories == null || templateDirectories.Length == 0)
			{
				return new string[0];
			}
			
			ArrayList list = new ArrayList();

			// verbose is fixed at false, so checking stops at the first missing field and no
			// difference text is built.
			const bool verbose = false;
			var diffString = "";
			foreach (string tmplt in templateDirectories)
			{
                var templateName = Path.GetFileName(tmplt);
				IReportTemplateMetadata metadata = null;

				// Metadata taken from the cache skips the header check. Only freshly loaded
				// Standard or Custom templates are read and cached.
				if (metadataCache != null)
				{
                    metadata = metadataCache.ContainsKey(templateName) ? metadataCache[templateName] : null;
				}

				if (metadata == null)
				{
                    var header = FusionReportMetaHeader.FromDirectory(tmplt);
                    if (header == null || (header.Type != "Standard" && header.Type != "Custom"))
                        continue;

                    metadata = ReportTemplateMetadata.Deserialize(tmplt);
                    if (metadataCache != null) { metadataCache[templateName] = metadata; }
				}
				
				if (metadata == null) continue;

                if (metadata.TemplateInfo.Type != esriBAReportTemplateType.esriBADemographicsReportTemplate &&
                    metadata.TemplateInfo.Type != esriBAReportTemplateType.esriBACustomReportTemplate)
                {
                    continue;
				}
				
				if (templateFilter != null && !templateFilter(metadata))
				{
					continue;
				}

			    var fields = metadata.FieldsMapTo;
				var metaCalcSumms = metadata.CalculatedSummarizations;
                if ((null == fields) && ((metaCalcSumms == null) || (metaCalcSumms.Count < 1)))
                {
					continue;
				}
				
				Hashtable fieldsToCheck = new Hashtable();
				if (fields != null)
				{
					for (int j = 0; j < fields.Count; j++)
					{
						string fieldMapTo = fields.get_Element(j);
						if (!fieldsToCheck.Contains(fieldMapTo))
							fieldsToCheck.Add(fieldMapTo, 0);
					}
				}

				if (metaCalcSumms != null)
				{
					for (int j=0; j<metaCalcSumms.Count; j++)
					{
						var membersUsed = Utilities.SplitUsedFields(((IBDSSummarization) metaCalcSumms.GetSum(j)).UsedFields);
						foreach(string field in membersUsed)
						{
							if (!fieldsToCheck.Contains(field))
								fieldsToCheck.Add(field, 0);
						}
					}
				}

				bool hasUnavailableFields = false;
				var diffstring = "";
				foreach(DictionaryEntry de in fieldsToCheck)
				{
					string field = (string)de.Key;

					// REGION_ID is exempt, and so is a missing field that the template itself
					// computes as a summarization.
					if (field == REGION_ID_FIELDNAME)
						continue;

					if (fieldFilter != null)
					{
						if (!fieldFilter(field))
						{
							// If this calc is also a calcSumm - we don't need to return an error...it will be computed on the fly for each area...
							if (metaCalcSumms == null || metaCalcSumms.FindSummarization(field) < 0)
							{
								hasUnavailableFields = true;
								if (!verbose) break;
								diffstring += (string)de.Key + ";";
							}
						}
					}
				}

				if (hasUnavailableFields)
				{
					if (verbose)
					{
						diffString += templateName + "\n\t" + diffstring +"\n";
					}
				}
				else
				{
                    string templateTitle = Path.GetFileName(metadata.FolderPath);
					if (!list.Contains(templateTitle))
						list.Add(templateTitle);
				} 	// failed / pass
			}

			string[] templateNames = new string[list.Count];
			list.CopyTo(templateNames);
			list.Clear();
			list = null;
			return templateNames;
		}

		/// <summary>
		/// Finds all templates suitable for passed IDataset.
		/// </summary>
		/// <exception cref="BAUserInfoException">A requested template does not exist.</exception>
		/// <exception cref="BAGPException">A COM Error occured.</exception>
		/// <exception cref="ArgumentException">An argument timestamp is an invalid type.</exception>
		public static string[] GetBusinessReportTemplates(IDataset busDS)
		{
			return GetBusinessReportTemplates(busDS, null);
		}

		/// <param name="metadataCache">When not null, this property-bag will be searched before loading each template metadata and each loaded metadata stored in it.</param>
		/// <exception cref="BAUserInfoException">A requested template does not exist.</exception>
		/// <exception cref="BAGPException">A COM Error occured.</exception>
		/// <exception cref="ArgumentException">An argument timestamp is an invalid type.</exception>
		public static string[] GetBusinessReportTemplates(IDataset busDS, IDictionary<string, IReportTemplateMetadata> metadataCache)
		{
			// Only point layers qualify. A template qualifies when its header type is Business,
			// its metadata type is business, and every mapped field of its first data table, apart
			// from these header columns, exists in the layer under the field's own name.
			List<string> headerTableFields = new List<string>(new[]
			{
				AREA_ID_FIELDNAME, AREA_DESC_FIELDNAME, STORE_ID_FIELDNAME, STORE_NAME_FIELDNAME
			});
			
			if (busDS == null)
			{
				return new string[0];
			}
			if (busDS is IFeatureLayer)
			{
				busDS = ((IFeatureLayer)busDS).FeatureClass as IDataset;
			}
			if (busDS == null)
			{
				return new string[0];
			}
			if (busDS.Workspace == null)
			{
				return new string[0];
			}

			// If the aggregation layer isn't a point file, can't use business reports...
			IFeatureClass fc = busDS as IFeatureClass;
			if (fc.ShapeType != esriGeometryType.esriGeometryPoint)
				return new string[0];

			IFieldsWrapper fieldsWrapper = new FieldsWrapperClass();

			IFields fields = fc.Fields;
			fieldsWrapper.Init(fields);

			string pathToCheck = Utilities.GetReportTemplatesFolderPath();
			string[] templateDirectories = Directory.GetDirectories(pathToCheck);
			if (templateDirectories == null || templateDirectories.Length == 0)
			{
				return new string[0];
			}

			ArrayList list = new ArrayList();

			for (int i =0 ; i < templateDirectories.Length; i++)
			{
				string tmplt = templateDirectories[i];
				var templateName = Path.GetFileName(tmplt);

				IReportTemplateMetadata meta = null;
				if (metadataCache != null)
				{
					metadataCache.TryGetValue(templateName, out meta);
				}

				var header = FusionReportMetaHeader.FromDirectory(tmplt);
				if (header == null || header.Type != "Business")
					continue;

				if (meta == null)
				{
					meta = ReportTemplateMetadata.Deserialize(tmplt);				
					if (metadataCache != null) { metadataCache[templateName] = meta; }
				}

				if (meta == null) continue;
				if ((esriBAReportTemplateType.esriBABusinessTemplate != meta.TemplateInfo.Type) || (meta.DataTableInfos.Count == 0))
				{
                    continue;
                }
				var availableMapToFields = new List<string>();
				foreach (ReportTemplateMetadata.ReportTableInfo.FieldInfo availableField in ((ReportTemplateMetadata.ReportTableInfo)meta.DataTableInfos.get_item(0)).Fields)
				{
					if(!headerTableFields.Contains(availableField.Name) && !string.IsNullOrEmpty(availableField.MapTo) && !availableMapToFields.Contains(availableField.Name))
						availableMapToFields.Add(availableField.Name);
				}
				
				if (availableMapToFields.Count == 0)
				{
					continue;
				}

				//fields' availability
				bool hasUnavailableFields = false;
				foreach (string availableField in availableMapToFields)
				{
					if (fieldsWrapper.FindField(availableField) < 0)
					{
						hasUnavailableFields = true;
						break;
					}
				}
				
				if (!hasUnavailableFields)
				{
                    var templateTitle = Path.GetFileName(meta.FolderPath);
					if (!list.Contains(templateTitle))
						list.Add(templateTitle);
				} 	//fail or pass
			}

			string[] templateNames = new string[list.Count];
			list.CopyTo(templateNames);
			list.Clear();
			list = null;

			return templateNames;
		}

		/// <summary>
		/// used by business reports.
		/// </summary>
		public static BoundaryData CalculateBusinessReportValues(
				IBoundaryInfo boundary,
				ref ArrayList fieldColl,
				string AreaIDPrefix,
				IGPEnvironmentManager envMgr,
				bool useAnalysisExtent,
				ITrackCancel trackCancel,
				IFeatureLayer busLayer)
		{
			// Summarization options decide the entries. None gives one entry per boundary feature,
			// All gives one "Whole Layer" entry, and Each gives both, with the whole-layer entry
			// last. NoBoundary gives one entry over the whole business layer. A null fieldColl
			// returns an empty result without lists, while an empty entry list throws
			// ERR_NO_VALUES.
			BoundaryData retValue = new BoundaryData();

			//sanity check
			if (fieldColl == null)
				return retValue;

			if (!boundary.NoBoundary)
			{
				if (boundary.FeatureClass == null)
					throw new BAException("Bad BoundaryInfo parameter");
			}

			retValue.layerData = new ArrayList();
			retValue.LayerInfo = new List<BoundaryInfoData>();

			// We need to cache fields indices – because attribute – will make it fast – we need each BT to be called very fast!
			BoundaryInfoIndexes boundaryInfoIndexes = ((IBoundaryInfo3)boundary).GetFieldIndexes(false);

			IFeatureCursor feats = null;
			if(!boundary.NoBoundary)
			{
				if (useAnalysisExtent)
				{
					SpatialFilter filter = new SpatialFilterClass();
					Utilities.ApplySAGeometryFilter(filter, boundary.FeatureClass);
					feats = Utilities.GetFeatureCursor((boundary.Layer != null ? (IDataset) boundary.Layer : (IDataset) boundary.FeatureClass),
						boundary.UseSelectedFeatures, filter);
				}
				else
				{
					feats = Utilities.GetFeatureCursor((boundary.Layer != null ? (IDataset) boundary.Layer : (IDataset) boundary.FeatureClass),
						boundary.UseSelectedFeatures, new QueryFilterClass());
				}
			}

			Hashtable htCalcSumms = new Hashtable();
			IFieldsWrapper fieldsWrapper = new FieldsWrapperClass();
			IGeoFeatureLayer gflBusinessLayer = busLayer as IGeoFeatureLayer;
			IFeatureClass bfc = gflBusinessLayer.DisplayFeatureClass;
			IFields fields = bfc.Fields;
			fieldsWrapper.Init(fields);
			StringBuilder fieldNameStr = new StringBuilder();
			// Only names present in the business layer go into the query's subfields.
			foreach (string fieldName in fieldColl)
			{
				if (fieldsWrapper.FindField(fieldName) != -1)
				{
					if (fieldNameStr.Length > 0)
						fieldNameStr.Append(",");

					fieldNameStr.Append(fieldName);
				}
			}
			IQueryFilter pQF2 = null;
			if (!boundary.NoBoundary)
			{
				ISpatialFilter spatialFilter = new SpatialFilterClass();
				spatialFilter.GeometryField = bfc.ShapeFieldName;
				spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
				pQF2 = spatialFilter;
			}
			else
			{
				pQF2 = new QueryFilterClass();
			}
			pQF2.SubFields = fieldNameStr.ToString();
			ISpatialReference busLayerSR = (bfc as IGeoDataset).SpatialReference;

			BusinessReportData wholeData = null;

			if (boundary.SummarizationOptions != esriBAReportSummarizationOptions.esriBAReportSummarizationNone && !boundary.NoBoundary)
			{
				wholeData = new BusinessReportData();
			}

			if(!boundary.NoBoundary)
			{
				int demogIdx = 0;
				IFeature boundaryFeature;
				while (feats != null && (boundaryFeature = feats.NextFeature()) != null)
				{
					long startTicks = DateTime.Now.Ticks;

					// Progress advances one step per feature, plus two more when the feature gets
					// its own entry.
					if (trackCancel != null)
						ProgressorUtilities.DoStep(trackCancel);

					BusinessReportData businessData = GetBusinessReportData(fieldColl, fieldsWrapper, gflBusinessLayer, pQF2, busLayerSR, boundaryFeature);

					if (boundary.SummarizationOptions != esriBAReportSummarizationOptions.esriBAReportSummarizationAll)
					{
						if (trackCancel != null)
						{
							ProgressorUtilities.DoStep(trackCancel);
							ProgressorUtilities.DoStep(trackCancel);
						}

						retValue.layerData.Add(businessData);
						BoundaryInfoData areaInfo = ReportFrameworkUtilities.CreateAreaInfo(boundaryFeature, demogIdx, boundaryInfoIndexes, AreaIDPrefix, null, null);
						retValue.LayerInfo.Add(areaInfo);
					}
					
					if (boundary.SummarizationOptions != esriBAReportSummarizationOptions.esriBAReportSummarizationNone)
					{
						wholeData.AppendNoDuplicates(businessData);
					}

                    // A tick is 100 ns, so dividing by 10000 gives milliseconds.
                    Logger.TraceUnconditionally("New Calculation  of one feature took = " + ((DateTime.Now.Ticks - startTicks)/10000).ToString() + " millisecs");

					demogIdx++;
				}

				if (Marshal.IsComObject(feats))
					Marshal.ReleaseComObject(feats);
			}
			else
			{
				var businessData = GetBusinessReportData(fieldColl, fieldsWrapper, gflBusinessLayer, pQF2, busLayerSR, null);

				retValue.layerData.Add(businessData);
				BoundaryInfoData areaInfo = new BoundaryInfoData();
				areaInfo.AreaId = gflBusinessLayer.Name;
				areaInfo.DemogId = "-1";
				areaInfo.StoreId = "";
				areaInfo.RingId = "";
				areaInfo.AreaDescription = gflBusinessLayer.Name;
				areaInfo.StoreName = "";
				areaInfo.StoreAddress = "";
				areaInfo.AreaDescription2 = "";
				areaInfo.StoreLatitude = "";
				areaInfo.StoreLongitude = "";
				areaInfo.SiteName = "";
				retValue.LayerInfo.Add(areaInfo);
			}

			// boundary.Layer must be set here, because its name labels the whole-layer entry.
			if (boundary.SummarizationOptions != esriBAReportSummarizationOptions.esriBAReportSummarizationNone && !boundary.NoBoundary)
			{
				retValue.layerData.Add(wholeData);
				BoundaryInfoData areaInfo = new BoundaryInfoData();
				areaInfo.AreaId = "Whole Layer";
				areaInfo.DemogId = "-1";
				areaInfo.StoreId = "Whole Layer";
				areaInfo.RingId = "1";
				areaInfo.AreaDescription = string.Format("Whole Layer ({0})", boundary.Layer.Name);
				areaInfo.StoreName = "";
				areaInfo.StoreAddress = "";
				areaInfo.AreaDescription2 = string.Format("Whole Layer ({0})", boundary.Layer.Name);
				areaInfo.StoreLatitude = "";
				areaInfo.StoreLongitude = "";
				areaInfo.SiteName = "";
				retValue.LayerInfo.Add(areaInfo);
			}

			if (retValue.layerData != null && retValue.layerData.Count == 0)
				throw new BAException("ERR_NO_VALUES");

			return retValue;
		}

		/// <summary>
		/// The shared filter is reused. Each call sets its geometry to the boundary, projected into
		/// the business layer's reference from ShapeCopy so the feature stays untouched, and sets
		/// its subfields to every name in fieldColl. Without a boundary, every display feature is
		/// read.
		/// </summary>
		private static BusinessReportData GetBusinessReportData(ArrayList fieldColl, IFieldsWrapper busFieldsWrapper, IGeoFeatureLayer busGFL,
			IQueryFilter busQF, ISpatialReference busSR, IFeature boundaryFeature)
		{
			var businessData = new BusinessReportData();
			if (boundaryFeature != null)
			{
				var geomFilter = busQF as ISpatialFilter;
				var geom = boundaryFeature.ShapeCopy;
				geom.Project(busSR);
				geomFilter.Geometry = geom;

				if (fieldColl.Count > 0)
				{
					geomFilter.SubFields = ((string)fieldColl.ToArray().Aggregate((x, y) => x + "," + y));
				}
			}

			var busCursor = busGFL.SearchDisplayFeatures(busQF, true);
			var busFeature = busCursor.NextFeature();

			while (busFeature != null)
			{
				ArrayList businessRow = new ArrayList();
				// Each row holds one value per fieldColl entry, in that order, with "Missing
				// Value" for a field the layer lacks, so row positions match field list positions.
				foreach (string fieldname in fieldColl)
				{
					int idx = busFieldsWrapper.FindField(fieldname);
					if (idx != -1)
						businessRow.Add(busFeature.get_Value(idx));
					else
						businessRow.Add("Missing Value");
				}
				businessData.Businesses.Add(businessRow);
				busFeature = busCursor.NextFeature();
			}
			if (Marshal.IsComObject(busCursor))
				Marshal.ReleaseComObject(busCursor);
			return businessData;
		}

		/// <summary>
		/// Gets the registry value name holding the resolution of the given image format.
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		private static string GetResolutionRegValName(string format)
		{
			// Unknown formats, as well as "tiff", use the tif value name.
			switch(format.ToLower())
			{
				case "jpeg":
					return "jpg_Resolution";
				case "bmp":
					return "bmp_Resolution";
				case "gif":
					return "gif_Resolution";
				case "emf":
					return "emf_Resolution";
				case "png":
					return "png_Resolution";
				case "tiff":
				default:
					return "tif_Resolution";
			}
		}
		/// <summary>
		/// The resolution is stored as a string value and read back with the current culture.
		/// </summary>
		public static void SetFormatResolution(string format, double value)
		{
			string valueName = GetResolutionRegValName(format);
            Registry.SetValue("HKEY_CURRENT_USER\\" + resolutionKeyName, valueName, value, RegistryValueKind.String);   
		}

		/// <summary>
		/// Gets format resolution using default value.
		/// </summary>
		public static double GetFormatResolution(string format)
		{
			// Defaults are 300 for emf and 96 for every other format.
			double defaultResolution;

			switch (format.ToLower())
			{
				case "jpeg":
					defaultResolution = 96;
					break;
				case "bmp":
					defaultResolution = 96;
					break;
				case "gif":
					defaultResolution = 96;
					break;
				case "emf":
					defaultResolution = 300;
					break;
				case "png":
					defaultResolution = 96;
					break;
				case "tiff":
				default:
					defaultResolution = 96;
					break;
			}

			return GetFormatResolution(format, defaultResolution);
		}

		/// <summary>
		/// Gets format resolution from regestry.
		/// </summary>
		public static double GetFormatResolution(string format, double defaultResolution)
		{
			string valueName = GetResolutionRegValName(format);

			RegistryKey key = Registry.CurrentUser.OpenSubKey(resolutionKeyName);

			double result = defaultResolution;
			try
			{
				if (key != null)
				{
					object resolution = key.GetValue(valueName, defaultResolution);
					if (resolution != null)
					{
						// A missing key or a value that does not parse gives the default.
						result = Convert.ToDouble(resolution, NumberFormatInfo.CurrentInfo);
					}
				}
			}
			catch
			{
				return defaultResolution;
			}

			return result;
		}

		#endregion Matchings in BusinessAnalyst
		
		/// <summary>
		/// Blob and DateTime map to each other in both directions. Round trips: Integer and
		/// SmallInteger go to Number and back as Integer; Single goes to Double and back as Double;
		/// OID goes to Number and back as Integer. Any other type throws NotSupportedException.
		/// </summary>
		public static DataType GetDataType(esriFieldType fieldType)
		{
			switch(fieldType)
			{
				case esriFieldType.esriFieldTypeBlob:
					return DataType.DateTime;
				case esriFieldType.esriFieldTypeInteger:
				case esriFieldType.esriFieldTypeSmallInteger:
					return DataType.Number;
				case esriFieldType.esriFieldTypeSingle:
				case esriFieldType.esriFieldTypeDouble:
					return DataType.Double;
				case esriFieldType.esriFieldTypeString:
					return DataType.String;
				case esriFieldType.esriFieldTypeOID:
					return DataType.Number; // We won't need to map OIDs anyway, but let this be for the future
				default:
					throw new NotSupportedException();
			}
		}

		public static esriFieldType GetEsriType(DataType dataType)
		{
			switch(dataType)
			{
				case DataType.Number:
					return esriFieldType.esriFieldTypeInteger;
				case DataType.DateTime:
					return esriFieldType.esriFieldTypeBlob;
				case DataType.Double:
					return esriFieldType.esriFieldTypeDouble; 
				case DataType.String:
					return esriFieldType.esriFieldTypeString;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Returns the first file with that extension in the folder of Report.FileName, or null
		/// when there is none. With several files, directory enumeration order decides which one.
		/// </summary>
		public static string GetReportFileByFormat(IReportMetadata rm, string format)
		{
			string format2 = null;
			string[] files = Directory.GetFiles(Path.GetDirectoryName(rm.Report.FileName), "*." + format);
			if (files != null && files.Length > 0)
				format2 = files[0];
			return format2;
		}
        
        /// <summary>
        /// Lazily yields every existing file of that name in the folders DemographyDataDir0 to
        /// DemographyDataDir99; unset or missing folders are skipped.
        /// </summary>
        public static IEnumerable<string> FindBds(string fileName)
        {
            IBA9PropertySet datasetProperties = Common.BAPropertiesUtilities.GetCurrentDatasetProperties();
            for (var i = 0; i < 100; i++)
            {
                var dir = datasetProperties.GetProperty("DemographyDataDir" + i) as string;
                string candidate;
                if (Directory.Exists(dir) && File.Exists(candidate = Path.Combine(dir, fileName)))
                    yield return candidate;
            }
        }

        /// <summary>
        /// Order of preference: the first exported pdf, then Report.Filename, then the first
        /// exported file. Returns false when none of them exists or the file cannot be opened.
        /// </summary>
        public static bool OpenReportFile(ReportMetadata metadata)
        {
            var candidates =
                from er in metadata.ExportedReports
                select Path.Combine(metadata.FolderPath, er.FileName);

            var fileToView = candidates.FirstOrDefault(path => string.Equals(Path.GetExtension(path), ".pdf", StringComparison.OrdinalIgnoreCase));
            if (!File.Exists(fileToView))
                fileToView = Path.Combine(metadata.FolderPath, metadata.Report.Filename);
            if (!File.Exists(fileToView))
                fileToView = candidates.FirstOrDefault();

            return File.Exists(fileToView) && OpenReportFileExactly(fileToView);
        }

        protected static bool OpenReportFileExactly(string fileToView)
        {
            // A pdf needs a ".pdf" entry in HKEY_CLASSES_ROOT; without it an error message is
            // shown and false returned. Any other file opens with its associated program.
            if (string.Equals(Path.GetExtension(fileToView), ".pdf", StringComparison.OrdinalIgnoreCase) &&
                !BARegistryUtilities.KeyExists(RegistryRoots.ClassRoot, ".pdf"))
            {
                MsgUtilities.ShowErrorMessage(Utilities.GetApplicationObject(), res.localization.IDS_ADOBEREADERISNOTINSTALLED);
                return false;
            }

            Process.Start(fileToView);
            return true;
        }
	}
}
