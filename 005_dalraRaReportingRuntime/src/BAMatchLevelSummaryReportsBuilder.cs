/*
 * Builds a match-level summary report from a point feature layer. It counts the layer's rows,
 * either all of them or only the selected ones, by the value of a match-code field, turns the
 * counts into percentages, and writes them into a report template's tables and variables.
 * BuildInternal drives the order of work. SummirizeCustLyr first fills m_totalCustomers, m_codes
 * and _matchCodes. Then a CRReportBuilder opened on ReportTemplatePath is passed in turn to
 * InitStringsTable, GenerateOutput, FillReportTable and FillHintsTable, with a cancel check
 * between each stage, and finally built in the chosen formats. The codes and their order come from
 * the current dataset's Segmentation task properties, and the report rows follow that order.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;

using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
    public class BAMatchLevelSummaryReportsBuilder : BAReportsBuilder, BAInterfaces.IBAMatchLevelSummaryReportsBuilder
    {
        /// <summary>
        /// Preferred per-row field holding the match value; SummirizeCustLyr falls back to
        /// GEOLEVEL_FIELD only when this field is absent, and throws when neither exists.
        /// </summary>
        public const string MATCH_CODE_FIELD = "Loc_name";
        public const string GEOLEVEL_FIELD = "GEOLEVEL";
        /// <summary>
        /// Key passed to SSUtilities.GetTemplateSourceFromDataset; the result becomes the template
        /// title in GenerateOutput.
        /// </summary>
        public const string GPNAME = "MatchLevelSR";

        private bool m_useSelectedFeatures = false;
        private IFeatureLayer m_custLayer = null;
        private string m_custLyrDescr = null;
        private string m_reportTemplatePath = null;
        private string m_reportTitle = null;
        /// <summary>
        /// Number of rows the cursor returned in SummirizeCustLyr, including rows whose value
        /// matches no configured code; it is the divisor for every percentage, and zero makes
        /// BuildInternal stop.
        /// </summary>
        private int m_totalCustomers = 0;

        /// <summary>
        /// Created empty by Init and returned as-is by BuildInternal; the paths of the produced
        /// report files go to m_outputFileNames instead.
        /// </summary>
        private IStringArray m_reports = null;
        /// <summary>
        /// Static cache, so every instance shares the value after the first successful lookup.
        /// </summary>
        private static string m_templateSourceFromDataset = "";
        /// <summary>
        /// Maps a code key to the short code written into the report's Code column; cleared and
        /// reloaded on each SummirizeCustLyr call.
        /// </summary>
        private Dictionary<string, string> _matchCodes = new Dictionary<string, string>();
        /// <summary>
        /// One counter per configured code, kept in configuration order; an item's position becomes
        /// its row ID in the report table and its suffix in the MatchName/MatchPerc/MatchNum
        /// variables.
        /// </summary>
        private CodeCollection m_codes = new CodeCollection();

        #region class CodeCollection
        /// <summary>
        /// Ordered list of counters keyed by code string; lookups scan the list linearly, and keys
        /// never added through AddItem are ignored.
        /// </summary>
        private class CodeCollection
        {
            #region class Item
            public class Item
            {
                public string Descr;
                public string Key;
                public int Count;
                public double Per;

                public Item()
                {
                }
                public Item(string key, int count, string descr)
                {
                    Descr = descr;
                    Key = key;
                    Count = count;
                }
            }
            #endregion

            #region members

            List<Item> m_list = new List<Item>();
            #endregion

            #region public methods
            /// <summary>
            /// The key is trimmed and compared case-sensitively with the first item having the same
            /// key. A value with no matching item, such as "Parcel" when no item has that key, adds
            /// nothing here, while the caller still counts the row in the total, so the percentages
            /// then sum to less than 100.
            /// </summary>
            public void IncreaseCount(string key)
            {
                key = key.Trim();

                Item itemToEdit = null;

                // look for item
                foreach (Item aItem in m_list)
                {
                    if (aItem.Key == key)
                    {
                        itemToEdit = aItem;
                        break;
                    }
                }
                if (itemToEdit != null)
                    itemToEdit.Count++;
            }

            public void AddItem(string key, string description)
            {
                m_list.Add(new Item(key, 0, description));
            }

            /// <summary>
            /// Per is the item's share of totalCount, rounded to two decimals; for example, 7 of 30
            /// gives 23.333… and becomes 23.33. With a zero total, the double division yields NaN
            /// or infinity rather than throwing.
            /// </summary>
            public void ProcessItems(int totalCount)
            {
                foreach (Item item in m_list)
                {
                    item.Per = 100.0 * (double)item.Count / (double)totalCount;
                    item.Per = Math.Round(item.Per, 2);
                }
            }

            /// <summary>
            /// Returns null for a position at or past the end; a negative position would throw from
            /// the list indexer.
            /// </summary>
            public Item GetItem(int pos)
            {
                if (pos < m_list.Count)
                    return m_list[pos];
                return null;
            }

            public int Count()
            {
                return m_list.Count;
            }

            #endregion
        }
        #endregion

        /// <summary>
        /// Defaults the layer description so the LYRDESCR variable has a value even when the caller
        /// never sets one.
        /// </summary>
        public BAMatchLevelSummaryReportsBuilder()
            : base()
        {
            m_custLyrDescr = RMW.CustomerAlias;
        }

        #region IBAMatchLevelSummaryReportsBuilder Members

        public bool UseSelectedFeatures
        {
            get
            {
                return m_useSelectedFeatures;
            }
            set
            {
                m_useSelectedFeatures = value;
            }
        }

        public IFeatureLayer FeatureLayer
        {
            get
            {
                return m_custLayer;
            }
            set
            {
                m_custLayer = value;
            }
        }

        public string LayerDescription
        {
            get
            {
                return m_custLyrDescr;
            }
            set
            {
                m_custLyrDescr = value;
            }
        }

        public string ReportTemplatePath
        {
            get
            {
                return m_reportTemplatePath;
            }
            set
            {
                m_reportTemplatePath = value;
            }
        }

        public string ReportTitle
        {
            get
            {
                return m_reportTitle;
            }
            set
            {
                m_reportTitle = value;
            }
        }

        /// <summary>
        /// The order matters: counting must finish before any stage reads m_totalCustomers or
        /// m_codes, and the report tables must be filled before BuildReport runs. The cancel checks
        /// let a cancel request stop the build between stages.
        /// </summary>
        protected override IStringArray BuildInternal()
        {
            try
            {
                SummirizeCustLyr();

                // Stops before any template is opened when the layer (or its selection) has no
                // rows.
                if (0 == m_totalCustomers)
                {
                    throw new BAGPUserInfoException(80246);
                }

                BAInterfaces.IReportBuilder reportBuilder = new CRReportBuilder();

                reportBuilder.Init(ReportTemplatePath);

                ProgressorUtilities.CheckCancel(TrackCancel);

                InitStringsTable(reportBuilder);

                ProgressorUtilities.CheckCancel(TrackCancel);

                GenerateOutput(reportBuilder);

                ProgressorUtilities.CheckCancel(TrackCancel);

                FillReportTable(reportBuilder);

                ProgressorUtilities.CheckCancel(TrackCancel);

                FillHintsTable(reportBuilder);

                ProgressorUtilities.CheckCancel(TrackCancel);

                // When no formats were given, the defaults are used and also stored back into
                // ReportFormats.
                if (ReportFormats == null)
                    ReportFormats = ReportFormatDescriptions.DefaultReportFormats;


                // The formats are copied into a COM string array because IReportFormatOptions
                // takes an IStringArray.
                IStringArray finalFormats = new StrArrayClass();
                foreach (string format in ReportFormats)
                    finalFormats.Add(format);

                ((BAInterfaces.IReportFormatOptions)reportBuilder).ReportFormats =
                  finalFormats;


                reportBuilder.BuildReport();

                // Every file the builder reports as created is appended to the output list in the
                // builder's order.
                IStringArray createdFiles = reportBuilder.CreatedFiles;
                for (int j = 0; j < createdFiles.Count; ++j)
                {
                    m_outputFileNames.Add(createdFiles.get_Element(j));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return m_reports;
        }

        /// <summary>
        /// Runs before each build: it gives a fresh report array and restores the default layer
        /// description if the property was set to null or empty.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            m_reports = new StrArrayClass();

            if (string.IsNullOrEmpty(m_custLyrDescr))
                m_custLyrDescr = RMW.CustomerAlias;
        }

        /// <summary>
        /// The layer must hold point geometry, and the template path must pass validation; an empty
        /// output folder throws before its path is checked.
        /// </summary>
        protected override void Validate()
        {
            base.Validate();

            ValidateFeatureClass(FeatureLayer.FeatureClass, esriGeometryType.esriGeometryPoint, null, null);
            ValidateReportTemplate(ReportTemplatePath);

            if (string.IsNullOrEmpty(OutputFolder))
                throw new BAGPException(80017);

            ValidatePath(OutputFolder);
        }

        /// <summary>
        /// Lazily fetches and caches the template source; because the check is IsNullOrEmpty, an
        /// empty result is looked up again on the next read.
        /// </summary>
        static private string GetTemplateSourceFromDataset
        {
            get
            {
                if (string.IsNullOrEmpty(m_templateSourceFromDataset))
                    m_templateSourceFromDataset = SSUtilities.GetTemplateSourceFromDataset(GPNAME);
                return m_templateSourceFromDataset;
            }
        }
        #endregion

        /// <summary>
        /// Falls back to "UX" for any key not in the mapping, so it returns an empty string only
        /// when the mapping itself holds an empty value for the key.
        /// </summary>
        private string GetCodeNameFromLoc(string locName)
        {
            if (_matchCodes.ContainsKey(locName))
                return _matchCodes[locName];
            return "UX";
        }

        /// <summary>
        /// Writes one row per code item, with ID equal to its position (0, 1, 2 …), its
        /// description, short code, count and percent. It then writes a totals row with ID 99, the
        /// overall row count and percent 100. It also fills template variables named by position
        /// when the template defines them, for example MatchName2, MatchPerc2 and MatchNum2 for the
        /// third item.
        /// </summary>
        void FillReportTable(BAInterfaces.IReportBuilder reportBuilder)
        {
            BAInterfaces.IReportTableInfo ReportTableInfo = reportBuilder.ReportTemplateMetadata.GetDataTableByProgName("MatchLevel");
            ITable ReportTable = reportBuilder.GetDataTable("MatchLevel");
            BAInterfaces.IReportVariableInfos variables = reportBuilder.ReportTemplateMetadata.ReportVariableInfos;

            for (int i = 0; i < m_codes.Count(); i++)
            {
                ESRI.ArcGIS.Geodatabase.IRowBuffer rowBuff = ReportTable.CreateRowBuffer();
                CodeCollection.Item item = m_codes.GetItem(i);

                SSUtilities.SetValue(rowBuff, ReportTableInfo.GetFieldByProgName("ID").FieldIndex, i);
                SSUtilities.SetValue(rowBuff, ReportTableInfo.GetFieldByProgName("Descript").FieldIndex, item.Descr);

                // "(blank field)" appears only when the code mapping holds an empty value for this
                // item's key.
                if (GetCodeNameFromLoc(item.Key) != "")
                    SSUtilities.SetValue(rowBuff, ReportTableInfo.GetFieldByProgName("Code").FieldIndex, GetCodeNameFromLoc(item.Key));
                else
                    SSUtilities.SetValue(rowBuff, ReportTableInfo.GetFieldByProgName("Code").FieldIndex, "(blank field)");

                SSUtilities.SetValue(rowBuff, ReportTableInfo.GetFieldByProgName("Number_").FieldIndex, item.Count);
                SSUtilities.SetValue(rowBuff, ReportTableInfo.GetFieldByProgName("Percent_").FieldIndex, item.Per);

                SSUtilities.InsertRow(ReportTable, rowBuff);

                BAInterfaces.IReportVariableInfo variable = variables.GetByName("MatchName" + i.ToString());
                if (variable != null)
                    variable.Text = item.Descr;

                variable = variables.GetByName("MatchPerc" + i.ToString());
                if (variable != null)
                    variable.Text = item.Per.ToString();

                variable = variables.GetByName("MatchNum" + i.ToString());
                if (variable != null)
                    variable.Text = item.Count.ToString();
            }
            // The totals row uses ID 99 and a fixed 100 percent, regardless of whether the item
            // percentages add up to 100.
            ESRI.ArcGIS.Geodatabase.IRowBuffer rowBuff2 = ReportTable.CreateRowBuffer();
            SSUtilities.SetValue(rowBuff2, ReportTableInfo.GetFieldByProgName("ID").FieldIndex, 99);
            SSUtilities.SetValue(rowBuff2, ReportTableInfo.GetFieldByProgName("Descript").FieldIndex, "");
            SSUtilities.SetValue(rowBuff2, ReportTableInfo.GetFieldByProgName("Code").FieldIndex, "");
            SSUtilities.SetValue(rowBuff2, ReportTableInfo.GetFieldByProgName("Number_").FieldIndex, m_totalCustomers);
            SSUtilities.SetValue(rowBuff2, ReportTableInfo.GetFieldByProgName("Percent_").FieldIndex, 100);
            SSUtilities.InsertRow(ReportTable, rowBuff2);
        }

        /// <summary>
        /// Writes six hint rows, all with ID 100, through one buffered insert cursor. An exception
        /// while building any hint quietly ends the sequence; rows inserted before it are still
        /// flushed in finally.
        /// </summary>
        void FillHintsTable(BAInterfaces.IReportBuilder reportBuilder)
        {
            BAInterfaces.IReportTableInfo ReportTableInfo = reportBuilder.ReportTemplateMetadata.GetDataTableByProgName("Hints");
            ITable ReportTable = reportBuilder.GetDataTable("Hints");

            BAInterfaces.IReportFieldInfo IDFieldInfo = ReportTableInfo.GetFieldByProgName("ID");
            BAInterfaces.IReportFieldInfo HintFieldInfo = ReportTableInfo.GetFieldByProgName("Hint");

            string hint = "";
            string ds = "";
            int id = 100;

            IRowBuffer rowBuff = ReportTable.CreateRowBuffer();

            // A buffered insert cursor; rows reach the table when Flush runs in finally.
            ICursor insCur = ReportTable.Insert(true);
            try
            {
                // hint 1
                ds = DBUtilities.GetDatasetFilePath(m_custLayer as IDataset);
                hint = RMW.GetStr("IDS_SEG_GP_MATCH_LEVEL_CALLOUT_A", this) + " " + ds;
                InsertRowToHintsTable(hint, rowBuff, insCur, IDFieldInfo.FieldIndex, HintFieldInfo.FieldIndex, id);

                // hint 2
                CodeCollection.Item bestMatchCode = m_codes.GetItem(0);
                hint = RMW.GetStr("IDS_SEG_GP_MATCH_LEVEL_CALLOUT_B", this) + " " + bestMatchCode.Descr;
                // Turns the phrase "Address Points" inside the description into its singular form,
                // "Address Point", for the sentence.
                hint = hint.Replace("Address Points", "Address Point");
                InsertRowToHintsTable(hint, rowBuff, insCur, IDFieldInfo.FieldIndex, HintFieldInfo.FieldIndex, id);

                // hint 3
                hint = RMW.GetStr("IDS_SEG_GP_MATCH_LEVEL_CALLOUT_C", this);
                InsertRowToHintsTable(hint, rowBuff, insCur, IDFieldInfo.FieldIndex, HintFieldInfo.FieldIndex, id);

                // hint 4
                hint = RMW.GetStr("IDS_SEG_GP_MATCH_LEVEL_CALLOUT_D", this);
                // Each @NAME@ placeholder in the resource text is replaced with a computed value.
                hint = hint.Replace("@TOTAL_CUSTS@", m_totalCustomers.ToString());
                InsertRowToHintsTable(hint, rowBuff, insCur, IDFieldInfo.FieldIndex, HintFieldInfo.FieldIndex, id);

                // hint 5
                CodeCollection.Item secondMatchCode = m_codes.GetItem(1);
                hint = RMW.GetStr("IDS_SEG_GP_MATCH_LEVEL_CALLOUT_E", this);
                hint = hint.Replace("@SECOND_LINE_NUMBER@", secondMatchCode.Count.ToString());
                hint = hint.Replace("@SECOND_LINE_MATCH_CODE@", secondMatchCode.Descr);
                hint = hint.Replace("Address Points", "Address Point");
                InsertRowToHintsTable(hint, rowBuff, insCur, IDFieldInfo.FieldIndex, HintFieldInfo.FieldIndex, id);

                // hint 6
                hint = RMW.GetStr("IDS_SEG_GP_MATCH_LEVEL_CALLOUT_F", this);
                // The percent of the first two items is added, for example 45.5 + 30.25 gives
                // "75.75".
                hint = hint.Replace("@BEST_PERCENTS@", (bestMatchCode.Per + secondMatchCode.Per).ToString());
                hint = hint.Replace("@BEST_MATCH_DESCR@", bestMatchCode.Descr);
                hint = hint.Replace("@SECOND_MATCH_DESCR@", secondMatchCode.Descr);
                hint = hint.Replace("Address Points", "Address Point");
                InsertRowToHintsTable(hint, rowBuff, insCur, IDFieldInfo.FieldIndex, HintFieldInfo.FieldIndex, id);
            }
            catch
            {
            }
            finally
            {
                // Flush and COM release run whether or not every hint was written.
                insCur.Flush();
                if (Marshal.IsComObject(insCur))
                    Marshal.ReleaseComObject(insCur);
            }
        }

        /// <summary>
        /// The same buffer is reused for every hint, so both fields are overwritten before each
        /// insert.
        /// </summary>
        private void InsertRowToHintsTable(string hint,
                                  IRowBuffer rowBuff,
                                  ICursor insCur,
                                  int IDIndex,
                                  int hintIndex,
                                  int id)
        {
            SSUtilities.SetValue(rowBuff, IDIndex, id);
            SSUtilities.SetValue(rowBuff, hintIndex, hint);
            insCur.InsertRow(rowBuff);
        }

        /// <summary>
        /// Sets the LYRDESCR, CUSTLYR and TOTALNUM variables only where the template defines them;
        /// TOTALNUM needs SummirizeCustLyr to have run first.
        /// </summary>
        void InitStringsTable(BAInterfaces.IReportBuilder reportBuilder)
        {
            var templateMetadata = reportBuilder.ReportTemplateMetadata;
            if (templateMetadata != null)
            {
                BAInterfaces.IReportVariableInfo var = templateMetadata.ReportVariableInfos.GetByName("LYRDESCR");
                if (var != null)
                    var.Text = m_custLyrDescr;

                var = templateMetadata.ReportVariableInfos.GetByName("CUSTLYR");
                if (var != null)
                    var.Text = DBUtilities.GetDatasetFilePath(m_custLayer as IDataset);

                var = templateMetadata.ReportVariableInfos.GetByName("TOTALNUM");
                if (var != null)
                    var.Text = m_totalCustomers.ToString();
            }
        }

        /// <summary>
        /// Counts rows per configured code and computes percentages, filling m_totalCustomers,
        /// m_codes and _matchCodes for the later report stages.
        /// </summary>
        private void SummirizeCustLyr()
        {
            m_totalCustomers = 0;

            ITable table = (ITable)m_custLayer.FeatureClass;

            // The zip type field is optional: "TYPE" is tried first, then "ZIP4_TYPE", and a
            // negative index means neither exists.
            int zipIndex = table.Fields.FindField("TYPE");
            if (zipIndex < 0)
                zipIndex = table.Fields.FindField("ZIP4_TYPE");
            int loc_name = table.Fields.FindField(MATCH_CODE_FIELD);
            if (-1 == loc_name)
                loc_name = table.Fields.FindField(GEOLEVEL_FIELD);
            if (-1 == loc_name)
            {
                throw new BAGPException(80247, null, MATCH_CODE_FIELD, GEOLEVEL_FIELD);
            }

            // Only the match field and, if present, the zip type field are fetched per row.
            IQueryFilter qf = new QueryFilter();
            qf.SubFields = table.Fields.get_Field(loc_name).Name;
            if (zipIndex >= 0)
                qf.AddField(table.Fields.get_Field(zipIndex).Name);

            ICursor cursor = null;
            try
            {
                // With UseSelectedFeatures, only the layer's current selection is read; otherwise
                // the whole feature class is read.
                if (UseSelectedFeatures)
                {
                    ((IFeatureSelection)m_custLayer).SelectionSet.Search(qf, true, out cursor);
                }
                else
                {
                    cursor = table.Search(qf, true);
                }

                // Each name/value pair under the MatchlevelSR Codes property becomes a code key
                // and its description, in property order.
                BACommonInterfacesLib.IDSTask task = DatasetUtilities.CurrentDataset.Tasks.FindTaskByID("Segmentation")
                    .SubTasks.FindTaskByID("Segmentation.SegmentationStudy");
                BACommonInterfacesLib.IDSSimpleProperties codesList =
                  task.ArrayProperties.GetPropertyByName("MatchlevelSR").GetPropertyByName("Codes").SimpleProperties;

                for (int i = 0; i < codesList.Count; i++)
                {
                    m_codes.AddItem(codesList.get_PropertyName(i), codesList.get_PropertyValue(i));
                }
                
                var arrayProperty = task.ArrayProperties.GetPropertyByName("MatchlevelSR");
                BACommonInterfacesLib.IDSComplexProperty matchCodesProperty = arrayProperty.GetPropertyByName("Match Codes");

                // A configured "Match Codes" property replaces the built-in defaults entirely.
                // Dictionary.Add throws on a duplicate key, and that exception is not a
                // COMException, so it is not wrapped below.
                _matchCodes.Clear();
                if (matchCodesProperty != null)
                {
                    var simpleProperty = matchCodesProperty.SimpleProperties;
                    for (int i = 0; i < simpleProperty.Count; ++i)
                        _matchCodes.Add(simpleProperty.get_PropertyName(i), simpleProperty.get_PropertyValue(i));
                }
                else
                {
                  _matchCodes.Add("Address_Points", "MA");
                  _matchCodes.Add("Street_Address", "MS");
                  _matchCodes.Add("Zip4", "M4");
                  _matchCodes.Add("Zip2", "M2");
                  _matchCodes.Add("Zipcode", "MZ");
                  _matchCodes.Add("", "UX");
                }

                IRow aRow = null;
                while (null != (aRow = cursor.NextRow()))
                {
                    ProgressorUtilities.CheckCancel(TrackCancel);
                    m_totalCustomers++;

                    object val = aRow.get_Value(loc_name);
                    // A null value is treated as an empty string, and DBNull also converts to an
                    // empty string through ToString.
                    string codeValue = val == null ? "" : val.ToString();
                    // Zip4 and Zip2 rows are reclassified by the zip type field: "2" counts as
                    // Zip2, "1" as Zip4, and anything else counts under the empty key. For
                    // example, a "Zip4" row with type "2" is counted as Zip2. Without a type
                    // field, zipType stays "0" and the row goes under the empty key.
                    if (codeValue == "Zip4" || codeValue == "Zip2")
                    {
                        string zipType = "0";
                        if (zipIndex >= 0)
                            zipType = Convert.ToString(aRow.get_Value(zipIndex));
                        switch (zipType.Trim())
                        {
                            case "2":
                                m_codes.IncreaseCount("Zip2");
                                break;
                            case "1":
                                m_codes.IncreaseCount("Zip4");
                                break;
                            default:
                                m_codes.IncreaseCount("");
                                break;
                        }
                        continue;
                    }
                    m_codes.IncreaseCount(codeValue);
                }
                // Percentages are computed only after every row has been counted.
                m_codes.ProcessItems(m_totalCustomers);
            }
            catch (COMException ex)
            {
                throw new BAGPException(80248, ex);
            }
            finally
            {
                if (cursor != null && System.Runtime.InteropServices.Marshal.IsComObject(cursor))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
            }
        }

        /// <summary>
        /// Sets the template title from the dataset's template source, then creates the report
        /// folder under OutputFolder with the fixed file name and m_reportTitle.
        /// </summary>
        protected void GenerateOutput(BAInterfaces.IReportBuilder reportBuilder)
        {
            ProgressorUtilities.SetMessage(TrackCancel, RMW.GetStr("IDS_GENERATE_REPORT", this));

            reportBuilder.ReportTemplateMetadata.TemplateInfo.Title = GetTemplateSourceFromDataset;
            // output file name always 'Report.rpt'

            reportBuilder.CreateReportFolder(OutputFolder, "Report.rpt", m_reportTitle);
        }
    }
}
