using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BAInterfaces;
using BABusinessObjectsLib;
using BACommonInterfacesLib;
using BDSLib;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;
using static dalraRa.Common.ReportTemplateMetadata;
using dalraRa.Shared;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// Generates the data for an ArcReader report.
    /// </summary>
    public class ReportDataXmlWriter
    {
        #region Constructor(s)

        /// <summary>
        /// Creates and initializes a new instance the <see cref="ReportDataXmlWriter"/> class.
        /// </summary>
        /// <param name="templateMeta"><see cref="IReportTemplateMetadata"/> of the Template</param> 
        public ReportDataXmlWriter(IReportTemplateMetadata templateMeta)
        {
            m_templateMeta = templateMeta;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets the name of the DataXml file to be written.
        /// </summary>
        public string DataFileName
        {
            get { return m_dataXmlFileName; }
            set { m_dataXmlFileName = value; }
        }

        /// <summary>
        /// Get or sets the default report subtitle value. This is the value that would be used for the &lt;ReportTitle/&gt; element
        /// when a metadata object is not provided for reading.
        /// </summary>
        public string DefaultReportSubtitle { get; set; }


        #endregion

        #region Public methods

        /// <summary>
        /// Writes a DataXml file.
        /// <para>This overload is used by metadata-driven BA5(9) special reports and Infosource reports only, so 
        /// the report metadata and collection of data tables is simple and small enough to iterate through and process 
        /// in a straightforward way, without returning to the data model.</para>
        /// </summary>
        /// <param name="reportMeta">Legacy report metadata.</param>
        /// <returns>Full path of the new data.xml file.</returns>
        public string Write(IReportMetadata reportMeta)
        {
            m_reportMeta = reportMeta;
            m_folderPath = m_reportMeta.FolderPath;
            string dataFilePath = Path.Combine(m_folderPath, m_dataXmlFileName);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // No declaration is written, because WriteToStream can also write into an existing
            // stream.
            settings.OmitXmlDeclaration = true;
            settings.NewLineOnAttributes = true;
            settings.Indent = true;
            settings.NewLineChars = "\r\n";
            // Entitize writes CR characters inside values as entities, so line breaks in values
            // survive reading back.
            settings.NewLineHandling = NewLineHandling.Entitize;

            XmlWriter w = XmlWriter.Create(dataFilePath, settings);

            WriteToStream(w);
            w.Close();
            return dataFilePath;
        }

        /// <summary>
        /// Writes a DataXml file.
        /// <para>This overload is used by Business reports, as a special case.</para>
        /// <para>Business reports have arrays of business data of varying sizes and a dynamic table layout. Rather than 
        /// create a data model similar to the practice for other reports, this method instead uses the existing report 
        /// messaging to move the data into xml.</para>
        /// </summary>
        /// <param name="reportMeta">Legacy report metadata.</param>
        /// <param name="data">Report message data.</param>
        /// <param name="allMapToFields">Aggregated column names.</param>
        /// <param name="templateIndex">Index of the current template.</param>
        /// <returns></returns>
        public string Write(IReportMetadata reportMeta, BoundaryData[] data, ArrayList allMapToFields, int templateIndex)
        {
            m_reportMeta = reportMeta;
            m_folderPath = m_reportMeta.FolderPath;
            string dataFilePath = Path.Combine(m_folderPath, m_dataXmlFileName);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            settings.NewLineOnAttributes = true;
            settings.Indent = true;
            settings.NewLineChars = "\r\n";
            settings.NewLineHandling = NewLineHandling.Entitize;

            XmlWriter w = XmlWriter.Create(dataFilePath, settings);
            DataSet ds = CreateDataSetFromBoundaryData(data, allMapToFields, templateIndex);
            WriteToStream(w, ds);
            w.Close();
            return dataFilePath;
        }


        public void WriteToStream(XmlWriter w)
        {
            WriteToStream(w, null);
        }

        /// <summary>
        /// Writes the report data to an existing xml stream.
        /// </summary>
        /// <param name="w">Stream positioned before the &lt;Report&gt; element. See <see cref="XmlWriter.Create(string)"/></param>
        public void WriteToStream(XmlWriter w, DataSet ds)
        {
            // Without a DataSet or report metadata, only the report info is written and ReportData
            // stays empty.
            if (ds == null && m_reportMeta != null)
            {
                ds = CreateDatasetFromReportMetadata();
            }

            w.WriteStartElement("Report");
            WriteReportInfo(w, ds);
            w.WriteStartElement("ReportData");

            if (ds != null)
            {
                // The schema is written inline, so the reader can rebuild column types as well as
                // values.
                ds.WriteXml(w, XmlWriteMode.WriteSchema);
            }

            w.Flush();

            w.WriteEndElement(); // between ReportData and Report
            w.WriteEndElement(); // after Report
            w.Flush();
        }

        #endregion //Public methods

        #region Private methods

        private void WriteReportInfo(XmlWriter w, DataSet ds)
        {
            w.WriteStartElement("ReportInfo");
            // The report title falls back to DefaultReportSubtitle only when no report metadata
            // was given, and then to an empty string.
            w.WriteElementString("ReportTitle", m_reportMeta == null ? (DefaultReportSubtitle ?? "") : m_reportMeta.Report.Title);
            switch (m_templateMeta.TemplateInfo.Type)
            {
                case esriBAReportTemplateType.esriBAReportTemplateStandardMetadataDriven:
                case esriBAReportTemplateType.esriBAReportTemplateCustomMetadataDriven:
                    //special and infosource reports ...
                    w.WriteElementString("ReportName", m_templateMeta.TemplateInfo.Title);
                    break;

                default:
                    //other reports ...
                    w.WriteElementString("ReportName", m_reportMeta == null? "" : m_reportMeta.SubTitle);
                    break;
            }

            w.WriteElementString("TemplateName", m_templateMeta.TemplateName);

            // DataPath names the first table, which is the main data table in both build paths.
            if (ds != null && ds.Tables.Count > 0)
            {
                w.WriteElementString("DataPath", ds.Tables[0] != null ? ds.Tables[0].TableName : m_dataTableElementName);
            }

            switch (m_templateMeta.TemplateInfo.Type)
            {
                case esriBAReportTemplateType.esriBAReportTemplateICAMetadataDriven:
                    w.WriteElementString("ReportType", "AnalysisBased");
                    break;
                case esriBAReportTemplateType.esriBAReportTemplateBusinessMetadataDriven:
                    w.WriteElementString("ReportType", "Business");
                    break;
                case esriBAReportTemplateType.esriBAReportTemplateCustomMetadataDriven:
                    w.WriteElementString("ReportType", "Custom");
                    break;
                case esriBAReportTemplateType.esriBAReportTemplatePAMMetadataDriven:
                    w.WriteElementString("ReportType", "PointAndMarketBased");
                    break;
                case esriBAReportTemplateType.esriBAReportTemplateSegmentationMetadataDriven:
                    w.WriteElementString("ReportType", "Segmentation");
                    break;
                case esriBAReportTemplateType.esriBAReportTemplateStandardMetadataDriven:
                    w.WriteElementString("ReportType", "Standard");
                    break;
            }

            //you must set the value of the following through some source.
            w.WriteElementString("ReportTitle2", ReportFrameworkUtilities.ReportSubtitle2FieldValue);

            //write other graphic-related parameters used for easier integration.
            w.WriteElementString("ChartImageFormat", GlobalProperties.ChartImageFormat.ToString());
            w.WriteElementString("ChartImageDpi", GlobalProperties.ChartImageDpi.ToString());

            w.WriteStartElement("TextObjects");

            for (int i = 0; i < m_templateMeta.TextObjectInfos.Count; i++)
            {
                var toInfo = m_templateMeta.TextObjectInfos[i];

                w.WriteStartElement("TextObject");
                w.WriteAttributeString("name", toInfo.Name);
                w.WriteAttributeString("progName", toInfo.ProgName);
                w.WriteAttributeString("text", toInfo.Text);
                w.WriteEndElement();
            }

            w.WriteEndElement();

            // Template variables come first. Dataset variables of the same name then replace them.
            var reportVariables = new Dictionary<string, string>(m_templateMeta.ReportVariableInfos.Count);

            // Report variables from the template.
            for (int i = 0; i < m_templateMeta.ReportVariableInfos.Count; i++)
            {
                var rvInfo = m_templateMeta.ReportVariableInfos[i];
                reportVariables[rvInfo.Name] = rvInfo.Text;
            }

            // Report variables of the current dataset override those of the template.
            foreach (var kv in DatasetReportVariables)
            { 
                reportVariables[kv.Key] = kv.Value; 
            }

            w.WriteStartElement("ReportVariables");
            foreach (var kv in reportVariables)
            {
                writeReportVariable(w, kv.Key, kv.Value);
            }
            w.WriteEndElement();
            w.WriteEndElement();
        }

        /// <summary>
        /// Current dataset's report variables for this report's task.
        /// </summary>
        static IEnumerable<KeyValuePair<string, string>> DatasetReportVariables
        {
            get
            {
                // A dataset without a Reports task, or without a ReportVariables property, adds no
                // variables.
                var task = DatasetUtilities.IsDatasetAvailable ? DatasetUtilities.CurrentDataset.Tasks.FindTaskByID("Reports") : null;
                var prop = task != null && task.ComplexProperties != null ?
                    task.ComplexProperties.GetPropertyByName("ReportVariables") : null;
                var simples = prop != null ? prop.SimpleProperties : null;
                if (simples != null)
                {
                    for (int i = 0; i < simples.Count; i++)
                    {
                        var name = simples.get_PropertyName(i);
                        var value = simples.get_PropertyValue(i);

                        // Entries with an empty name are skipped, because a name is needed as the
                        // dictionary key.
                        if (!string.IsNullOrEmpty(name))
                        {
                            yield return new KeyValuePair<string, string>(name, value);
                        }
                    }
                }
            }
        }

        private void writeReportVariable(XmlWriter writer, string name, string value)
        {
            writer.WriteStartElement("ReportVariable");
            writer.WriteAttributeString("name", name);
            writer.WriteAttributeString("progName", name);
            writer.WriteAttributeString("text", value);
            writer.WriteEndElement();
        }

        private DataSet CreateDatasetFromReportMetadata()
        {
            string folderPath = m_folderPath;

            DataSet ds = new DataSet("ReportData");

            // Special reports keep each result table as its own DataTable. Other reports join
            // everything into one table named by m_dataTableElementName.
            if (((ReportTemplateInfo)m_templateMeta.TemplateInfo).IsSpecial)
            {
                for (int tableIdx = 0; tableIdx < m_reportMeta.Tables.Count; tableIdx++)
                {
                    IReportTableInfo legacyTableInfo = m_reportMeta.Tables[tableIdx];
                    ITable esriTable = DBUtilities.OpenDataset(Path.Combine(folderPath, legacyTableInfo.FileName)) as ITable;
                    DataTable dataTable = CreateDataTable(esriTable, GetTableInfoFromTemplateByName(legacyTableInfo.Name));

                    // Give the datatable the same name as the RICA report table.  Needed for the XSL.
                    dataTable.TableName = legacyTableInfo.Name;

                    // The template table info is taken by the same index as the report table. This
                    // relies on both lists being in the same order.
                    esriBAReportTableType tableType = m_templateMeta.DataTableInfos[tableIdx].Type;

                    if (tableType == esriBAReportTableType.esriBAReportTableNormal)
                    {
                        AddSummarizations(dataTable);
                    }

                    ds.Tables.Add(dataTable);
                }
            }
            else // not special
            {
                DataTable t = null;
                if (m_reportMeta.Tables.Count > 0)
                {
                    // The first Normal table is the main table that all others join onto. If there
                    // is none, index 0 is skipped in the loop below while tableInfo holds the last
                    // entry.
                    int mainTableIdx = 0;
                    IReportTableInfo tableInfo = null;
                    for (int tableIdx = 0; tableIdx < m_templateMeta.DataTableInfos.Count; tableIdx++)
                    {
                        tableInfo = m_templateMeta.DataTableInfos[tableIdx];
                        if (tableInfo.Type == esriBAReportTableType.esriBAReportTableNormal)
                        {
                            mainTableIdx = tableIdx;
                            break;
                        }
                    }

                    ITable esriTable = DBUtilities.OpenDataset(Path.Combine(folderPath, tableInfo.FileName)) as ITable;
                    t = CreateDataTable(esriTable, tableInfo);

                    for (int tableIdx = 0; tableIdx < m_templateMeta.DataTableInfos.Count; tableIdx++)
                    {
                        tableInfo = m_templateMeta.DataTableInfos[tableIdx];

                        // Have already processed the main table.  Skip this iteration.
                        if (tableIdx == mainTableIdx)
                        {
                            continue;
                        }

                        esriBAReportTableType tableType = tableInfo.Type;
                        esriTable = DBUtilities.OpenDataset(Path.Combine(folderPath, GetTableInfoFromReportMetadataByName(tableInfo.Name).FileName)) as ITable;
                        DataTable secondTable = CreateDataTable(esriTable, tableInfo);
                        switch (tableType)
                        {
                            case esriBAReportTableType.esriBAReportTableNormal:
                                // Normal tables join on all of area, store and ring, so rows match
                                // only for the same area and ring of the same store.
                                t = JoinTable(m_dataTableElementName, t, secondTable, c_joinFields, c_joinFields, new string[0]);
                                break;
                            case esriBAReportTableType.esriBAReportTableMapTotal:
                                // Map totals are per store, so they join on STORE_ID alone and
                                // repeat for every ring of that store.
                                t = JoinTable(m_dataTableElementName, t, secondTable, new string[] { "STORE_ID" }, new string[] { "STORE_ID" }, new string[0]);
                                break;
                            case esriBAReportTableType.esriBAReportTableReportTotal:
                                t = JoinReportTotals(m_dataTableElementName, t, secondTable);
                                break;
                        }
                    }
                }

                if (t != null)
                {
                    t.TableName = m_dataTableElementName; // this is the name that data.xsl expects.
                    ds.Tables.Add(t);
                }
            }

            // Write the images.
            DataTable images = CreateImagesDataTable();
            if (images != null)
            {
                ds.Tables.Add(images);
            }

            return ds;
        }

        private static readonly string[] c_joinFields = {
                                                   "AREA_ID",
                                                   "AREA_DESC",
                                                   "STORE_ID",
                                                   "STORE_NAME",
                                                   "RING"
                                               };

        private DataTable CreateImagesDataTable()
        {
            if (m_reportMeta.Images.Count > 0)
            {
                DataTable t = new DataTable("images");
                t.Columns.Add("ID", typeof(string)); // typed as a string due to the value the output map id could have.
                t.Columns.Add("ImagePath", typeof(string)); //typed as a string beause it is just a path
           
                string id;

                for (int i = 0; i < m_reportMeta.Images.Count; i++)
                {
                    IImageInfo2 imageInfo = m_reportMeta.Images[i] as IImageInfo2;

                    // checks to eliminate chart images ...
                    if (string.IsNullOrEmpty(imageInfo.ImageObjectName) ||
                        (m_templateMeta.MapInfo.Name == imageInfo.ImageObjectName && m_templateMeta.MapInfo.Insert == true))
                    {
                        DataRow dr = t.NewRow();
                        // Only the file name is kept, so the image is expected to sit next to the
                        // data file.
                        dr["ImagePath"] = Path.GetFileName(imageInfo.FileName);

                        if (!string.IsNullOrEmpty(imageInfo.SuppressCondition))
                        {
                            // The ID is the quoted value of a condition shaped like ({NAME} <>
                            // 'value'). For example, ({MAP_ID} <> 'Map1') gives ID "Map1". A
                            // condition in any other shape leaves ID as DBNull.
                            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(imageInfo.SuppressCondition, @"\({(.+?)}\s*\<\>\s*'(.*?)'\)");

                            if (m.Success)
                            {
                                id = m.Groups[2].Value;
                                dr["ID"] = id;
                            }
                        }

                        t.Rows.Add(dr);
                    }
                }
  
                return t;
            }

            return null;
        }




        /// <summary>
        /// Gets all the geography-level (i.e. STD.US.STATE) summarizations.
        /// </summary>
        IEnumerable<IReportFieldInfo> MainTableFields
        {
            get
            {
                foreach (var ti in SimpleTables)
                {
                    var fields = ti.Fields;
                    for (int j = 0; j < fields.Count; j++)
                    {
                        yield return fields[j];
                    }
                }
            }
        }

        IEnumerable<IReportTableInfo> SimpleTables
        {
            get
            {
                for (int i = 0; i < m_templateMeta.DataTableInfos.Count; i++)
                {
                    var ti = m_templateMeta.DataTableInfos[i];
                    if (ti.Type == esriBAReportTableType.esriBAReportTableNormal)
                    {
                        yield return ti;
                    }
                }
            }
        }

        /// <summary>
        /// Adds calculated summaries from an optional calc_summs.bds in the template folder. If the
        /// file is missing, the table is left unchanged.
        /// </summary>
        private void AddSummarizations(DataTable dataTable)
        {
            BDSSummarizationCollection variableSummCol = null;
            string path = Path.Combine(m_templateMeta.FolderPath, "calc_summs.bds");
            if (File.Exists(path))
            {
                BDSReader r = new BDSReader();

                r.Load(path);
                variableSummCol = new BDSSummarizationCollection((IBDSSummarizations)r.Summarizations);
            }
            if (variableSummCol != null)
            {
                foreach (var legacyFieldInfo in MainTableFields)
                {
                    string fieldName = legacyFieldInfo.Name;

                    // Columns are added only for variable summaries that the data does not already
                    // carry.
                    if (!dataTable.Columns.Contains(fieldName) && variableSummCol.Contains(fieldName))
                    {
                        IBDSSummarization4 summ = (IBDSSummarization4)variableSummCol[fieldName];

                        // note: variable summarizations are described as esriFloatingPointType type, which does not result in a schema column type with enough precision.
                        // hence, unit values are typed as double to fit better.  however, currently, esriSummFields is described as esriSummFieldType type.
                        dataTable.Columns.Add(new DataColumn(fieldName, DBUtilities.EsriFieldTypeToSystemType(summ.Type, 4)));
                    }
                }

                foreach (DataRow row in dataTable.Rows)
                {
                    // Each row gets its own summary object. It is fed the row's standard values as
                    // weighted sums and then asked for the variable summaries. The object is
                    // released in finally.
                    IBADemoCalcSummary4 summ = new BADemoCalcSummaryClass();

                    try
                    {
                        //The standard summarizations must be in the row already
                        foreach (var legacyFieldInfo in MainTableFields)
                        {
                            string fieldName = legacyFieldInfo.Name;

                            if (dataTable.Columns.Contains(fieldName) && !variableSummCol.Contains(fieldName))
                            {
                                BDSSummarization bdsSumm = new BDSSummarizationClass();
                                bdsSumm.Name = fieldName;
                                bdsSumm.SummaryType = "SUM";

                                object o = row[fieldName];

                                // always weighted ...
                                summ.AddObjectValue(bdsSumm, o, 1d);
                            }
                        }

                        foreach (Shared.IBDSVariable var in variableSummCol)
                        {
                            BDSSummarization bdsSumm = ((BDSVariableSummarization)var).Summarization as BDSSummarization;

                            // always weighted ...
                            summ.AddValue(bdsSumm, 0, 1d);
                        }

                        IBADatasetInfo datasetInfo = summ as IBADatasetInfo;

                        if (datasetInfo != null)
                        {
                            // if the dataset is null, just keep it as the empty datasetID. does not hurt anything.
                            datasetInfo.ActiveDatasetID = DatasetUtilities.CurrentDatasetID;
                        }

                        // add net variable values (these differ for valid areas).
                        foreach (Shared.IBDSVariable var in variableSummCol)
                        {
                            string fieldName = ((BDSVariableSummarization)var).Name;
                            object obj = ReportFrameworkUtilities.GetSummaryValue(summ, fieldName);
                            row[fieldName] = obj;
                        }
                    }
                    finally
                    {
                        if (summ != null)
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(summ);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="IReportTableInfo"/> from the IReportTableInfos stored in the
        /// template metadata object with the matching <paramref name="tableName"/>.
        /// </summary>
        /// <param name="tableName">Name of the table to look for</param>
        /// <returns><see cref="IReportTableInfo"/> with the specified name.</returns>
        private IReportTableInfo GetTableInfoFromTemplateByName(string tableName)
        {
            for (int i = 0; i < m_templateMeta.DataTableInfos.Count; i++)
            {
                IReportTableInfo tableInfo = m_templateMeta.DataTableInfos[i];
                if (tableInfo.Name == tableName)
                {
                    return tableInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the <see cref="IReportTableInfo"/> from the IReportTableInfos stored in the
        /// legacy report metadata object with the matching <paramref name="tableName"/>.
        /// </summary>
        /// <param name="tableName">Name of the table to look for</param>
        /// <returns><see cref="IReportTableInfo"/> with the specified name.</returns>
        private IReportTableInfo GetTableInfoFromReportMetadataByName(string tableName)
        {
            for (int i = 0; i < m_reportMeta.Tables.Count; i++)
            {
                IReportTableInfo tableInfo = m_reportMeta.Tables[i];
                if (tableInfo.Name == tableName)
                {
                    return tableInfo;
                }
            }
            return null;
        }

        private byte[] StreamFile(string filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

            // Create a byte array of file stream length
            byte[] fileContents = new byte[fs.Length];

            //Read block of bytes from stream into the byte array
            fs.Read(fileContents, 0, System.Convert.ToInt32(fs.Length));

            //Close the File Stream
            fs.Close();
            return fileContents; //return the byte data
        }

        /// <summary>
        /// Inner-joins two tables into a new table named joinTableName. Only first-table rows with
        /// at least one match in secondTable are kept, and a row with several matches becomes
        /// several rows. The join fields are compared pairwise by position, so firstJoinFields and
        /// secondJoinFields must have the same length. Columns of the first table named in
        /// updatedFields are dropped from the result, so the second table's columns of those names
        /// win.
        /// </summary>
        private DataTable JoinTable(String joinTableName, DataTable firstTable, DataTable secondTable, string[] firstJoinFields, string[] secondJoinFields, string[] updatedFields)
        {
            DataTable joinTable = new DataTable(joinTableName);
            // we really only need this on the stack, until we are done joining the tables...
            using (DataSet ds = new DataSet())
            {
                // A DataTable can belong to only one DataSet, so the first table is copied. The
                // second table is added as it is and becomes owned by this temporary set.
                ds.Tables.Add(firstTable.Copy());
                ds.Tables.Add(secondTable);

                DataColumn[] firstColumns = new DataColumn[firstJoinFields.Length];
                for (int i = 0; i < firstColumns.Length; i++)
                {
                    firstColumns[i] = ds.Tables[0].Columns[firstJoinFields[i]];
                }

                DataColumn[] secondColumns = new DataColumn[secondJoinFields.Length];
                for (int i = 0; i < secondColumns.Length; i++)
                {
                    secondColumns[i] = ds.Tables[1].Columns[secondJoinFields[i]];
                }

                // The relation is built without constraints, so duplicate or missing keys on
                // either side do not throw. They just give no match or several matches.
                DataRelation relation = new DataRelation(string.Empty, firstColumns, secondColumns, false);
                ds.Relations.Add(relation);

                List<DataColumn> joinedTableCustomColumns = new List<DataColumn>();

                for (int i = 0; i < firstTable.Columns.Count; ++i)
                {
                    DataColumn dc = firstTable.Columns[i];

                    // we only want to modify the names of fields that are currency fields or area totals by name. this covers all total output ...
                    if (!updatedFields.Contains(dc.ColumnName))
                    {
                        DataColumn clone = new DataColumn(dc.ColumnName, dc.DataType);
                        clone.Caption = dc.Caption;
                        joinTable.Columns.Add(clone);
                    }
                    else
                    {
                        // This keeps a placeholder column in the position of the replaced
                        // first-table column, so the joined item arrays below still line up by
                        // index. The placeholder is removed after loading.
                        string newColumnName = c_CurrencyFieldPrefix + dc.ColumnName;
                        joinedTableCustomColumns.Add(joinTable.Columns.Add(newColumnName, dc.DataType));
                    }
                }

                for (int i = 0; i < secondTable.Columns.Count; ++i)
                {
                    DataColumn dc = secondTable.Columns[i];

                    // if this is an incoming field of the same name with an existing field, and it's not one of the duplicated, forced fields by the caller ... 
                    // alter the field name to distinguish it ...
                    if (joinTable.Columns.Contains(dc.ColumnName) && !updatedFields.Contains(dc.ColumnName))
                    {
                        // change the field name for the new instance because we do not want to keep both.
                        string newColumnName = c_CurrencyFieldPrefix + dc.ColumnName;
                        joinedTableCustomColumns.Add(joinTable.Columns.Add(newColumnName, dc.DataType));
                    }
                    else // otherwise ... 
                    {
                        DataColumn clone = new DataColumn(dc.ColumnName, dc.DataType);
                        clone.Caption = secondTable.Columns[i].Caption;
                        joinTable.Columns.Add(clone);
                    }
                }

                // we can gain a sizeable performance increase by not firing update and changed events until we build the complete dataset ...
                joinTable.BeginLoadData();

                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    DataRow[] children = dr.GetChildRows(relation);
                    if (children != null && children.Length > 0)
                    {
                        object[] leftArray = dr.ItemArray;
                        foreach (DataRow x in children)
                        {
                            object[] rightArray = x.ItemArray;
                            // The new row is the left item array followed by the right item array.
                            // This matches the column order built above only because every source
                            // column, kept or placeholder, added exactly one column in the same
                            // order. For example, 5 left values and 3 right values fill columns 0
                            // to 7.
                            object[] joinedRecord = new object[leftArray.Length + rightArray.Length];
                            Array.Copy(leftArray, 0, joinedRecord, 0, leftArray.Length);
                            Array.Copy(rightArray, 0, joinedRecord, leftArray.Length, rightArray.Length);
                            joinTable.LoadDataRow(joinedRecord, true);
                        }
                    }
                }

                joinTable.EndLoadData();

                // Placeholders are removed only after EndLoadData, because the item arrays above
                // need every position.
                foreach (DataColumn dc in joinedTableCustomColumns)
                {
                    joinTable.Columns.Remove(dc);
                }
            }
            return joinTable;
        }

        /// <summary>
        /// Copies the first row of reportTotalsTable into every row of firstTable. The totals table
        /// is expected to hold at least one row. Any rows after the first are ignored.
        /// </summary>
        private DataTable JoinReportTotals(String m_dataTableElementName, DataTable firstTable, DataTable reportTotalsTable)
        {
            // the copy already holds all the source columns.
            DataTable joinTable = firstTable.Copy();

            List<DataColumn> joinedTableCustomColumns = new List<DataColumn>();

            // clone new columns from the join table. if the column exists in the base, change its name
            for (int i = 0; i < reportTotalsTable.Columns.Count; i++)
            {
                DataColumn dc = reportTotalsTable.Columns[i];

                // if this is an incoming field of the same name with an existing field ...
                // alter the field name to distinguish it ...
                if (!joinTable.Columns.Contains(dc.ColumnName))
                {
                    DataColumn clone = new DataColumn(dc.ColumnName, dc.DataType);
                    clone.Caption = reportTotalsTable.Columns[i].Caption;
                    joinTable.Columns.Add(clone);
                }
                else
                {
                    // change the field name for the new instance because we do not want to keep both.
                    string newColumnName = c_CurrencyFieldPrefix + dc.ColumnName;
                    // The prefixed column only reserves the name. The copy loop below writes by
                    // the plain column name, so for a clashing name the value from the totals
                    // table overwrites the base column.
                    joinedTableCustomColumns.Add(joinTable.Columns.Add(newColumnName, dc.DataType));
                }
            }

            // For each row in the base source ...
            foreach (DataRow row in joinTable.Rows)
            {
                // for each column in the join table ...
                for (int i = 0; i < reportTotalsTable.Columns.Count; ++i)
                {
                    string columnName = reportTotalsTable.Columns[i].ColumnName;

                    // if the new column name is in the update table, update the base source's data.
                    if (joinTable.Columns.Contains(columnName))
                    {
                        // Only Rows[0] is read, because report totals are one row for the whole
                        // report.
                        row[columnName] = reportTotalsTable.Rows[0][columnName];
                    }
                }
            }

            foreach (DataColumn dc in joinedTableCustomColumns)
            {
                joinTable.Columns.Remove(dc);
            }

            return joinTable;
        }

        /// <summary>
        /// Converts an ArcObjects table into a DataTable, skipping object ID fields and fields with
        /// no mapped system type. Captions come from the aliases in the report field info.
        /// </summary>
        private DataTable CreateDataTable(ITable table, IReportTableInfo tableInfo)
        {
            //type used for string comparison
            Type stringTypeOf = typeof(string);

            //create a new data table to be returned.
            DataTable t = new DataTable();
            IFields fields = table.Fields;
            int fieldCount = fields.FieldCount;

            DataColumnCollection cols = t.Columns;
            int[] columnIndices = new int[fieldCount];
            Type[] columnTypes = new Type[fieldCount];

            for (int i = 0; i < fieldCount; i++)
            {
                IField field = fields.get_Field(i);

                //Skip object id fields...
                //IMPORTANT: Object id fields are skipped without updating the column index array.
                if (field.Type == esriFieldType.esriFieldTypeOID)
                    continue;

                //add the column to the data being returned ...
                Type columnType = DBUtilities.EsriFieldTypeToSystemType(field.Type, field.Length);
                columnTypes[i] = columnType;
                if (columnType == null)
                {
                    // -1 marks a field whose type has no DataTable mapping, so its values are
                    // never copied.
                    columnIndices[i] = -1;
                }
                else
                {
                    // This maps the source field position to the DataTable column position. The
                    // two differ once OID or unmapped fields have been skipped.
                    columnIndices[i] = cols.Count;
                    DataColumn dc = new DataColumn(field.Name, columnType);
                    string headerFieldAlias = "";
                    // An alias equal to the name means no real alias is set. The alias is then
                    // taken from the template by prog name. If that lookup throws, the field list
                    // is searched by name, and finally the field name itself is used.
                    if (field.Name == field.AliasName)
                    {
                        try
                        {
                            headerFieldAlias = tableInfo.GetFieldByProgName(field.AliasName).Alias;
                        }
                        catch
                        {
                            string n = field.Name;
                            IReportFieldInfos reportFieldInfos = tableInfo.Fields;
                            for (int j = 0; j < reportFieldInfos.Count; j++)
                            {
                                IReportFieldInfo rfi = reportFieldInfos[j];
                                if (rfi != null && rfi.Name == n)
                                {
                                    headerFieldAlias = reportFieldInfos[j].Alias;
                                    break;
                                }
                            }

                            if (string.IsNullOrEmpty(headerFieldAlias))
                                headerFieldAlias = n;
                        }
                    }
                    else
                        headerFieldAlias = field.AliasName;

                    dc.Caption = headerFieldAlias;

                    cols.Add(dc);
                }
            }

            // iterate through all of the values, and store them.
            ICursor cur = null;
            try
            {
                // table scan the components...
                cur = table.Search(null, true);
                IRow row;

                while ((row = cur.NextRow()) != null)
                {
                    DataRow dr = t.NewRow();
                    for (int i = 0; i < fieldCount; i++)
                    {
                        // this is the lookup here. a non-negative column index is an indicator to use the value of that field.
                        int columnIndex = columnIndices[i];
                        if (columnIndex >= 0)
                        {
                            object dbValue = row.get_Value(i);
                            if (dbValue != null && dbValue != DBNull.Value)
                            {
                                try
                                {
                                    Type targetType = columnTypes[i];

                                    if (targetType == typeof(byte[]))
                                    {
                                        // Handle blobs manually (primarily using BDS_BG_CODE="__ALL_BLOBS__" to dump a whole table directly).
                                        IBlobStream blobStream = dbValue as IBlobStream;
                                        if (blobStream != null)
                                        {
                                            dr[columnIndex] = ReadAllBytes(blobStream);
                                        }
                                    }
                                    else if (targetType != null)
                                    {
                                        // Trailing NUL characters are trimmed from strings, since
                                        // fixed-width text fields can be padded with them.
                                        dr[columnIndex] = targetType == stringTypeOf ? dbValue.ToString().TrimEnd('\0') : Convert.ChangeType(dbValue, targetType);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    // add this to the table...
                    t.Rows.Add(dr);
                }
            }

            finally
            {
                // The COM cursor is released explicitly so the underlying table is not held open
                // until finalization.
                if (cur != null)
                {
                    // Release the cursor.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(cur))
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(cur);
                    cur = null;
                }
            }
            return t;
        }

        private byte[] ReadAllBytes(IBlobStream blobStream)
        {
            // The blob size is cast to int, so a single blob is limited to int.MaxValue bytes.
            int size = (int)blobStream.Size;
            byte[] destinationBuffer = new byte[size];
            System.Runtime.InteropServices.ComTypes.IStream clrStream = (System.Runtime.InteropServices.ComTypes.IStream)blobStream;
            clrStream.Read(destinationBuffer, size, IntPtr.Zero);

            return destinationBuffer;
        }

        private DataSet CreateDataSetFromBoundaryData(BoundaryData[] data, ArrayList allMapToFields, int templateIndex)
        {
            // Only business templates provide data in BoundaryData form.
            if (m_templateMeta.TemplateInfo.Type != esriBAReportTemplateType.esriBAReportTemplateBusinessMetadataDriven)
            {
                throw new System.NotSupportedException();
            }

            DataSet ds = new DataSet("ReportData");

            // build all tables ...
            DataTable t = new DataTable(SimpleTables.First().Name);

            int currencyFieldsStartIdx;
            List<int> tableIdx2ValueIdx;
            AddRequiredDataTableColumns(t, allMapToFields, templateIndex, out tableIdx2ValueIdx, out currencyFieldsStartIdx);

            FillDataTableWithBoundaryData(ref t, data, tableIdx2ValueIdx, templateIndex, currencyFieldsStartIdx);

            // Summaries are added after filling, because they are calculated from the values
            // already in each row.
            AddSummarizations(t);
            ds.Tables.Add(t);

            // Write the images.
            DataTable images = CreateImagesDataTable();
            if (images != null)
            {
                ds.Tables.Add(images);
            }

            return ds;
        }

        /// <summary>
        /// Adds the fixed header columns and then one column per distinct template field name. For
        /// each added field column, one entry is appended to tableIdx2ValueIdx, giving that field's
        /// position in allMapToFields, or -1 if it is absent. Entry i therefore belongs to column
        /// calculatedValuesStartIdx + i.
        /// </summary>
        private void AddRequiredDataTableColumns(DataTable table, ArrayList allMapToFields, int templateIndex, out List<int> tableIdx2ValueIdx, out int calculatedValuesStartIdx)
        {
            Type fieldType = null;

            table.Columns.Add("AREA_ID", typeof(string));
            table.Columns.Add("AREA_DESC", typeof(string));

            fieldType = DBUtilities.EsriFieldTypeToSystemType(esriFieldType.esriFieldTypeSmallInteger, 4);
            table.Columns.Add("DEMOG_ID", fieldType);

            table.Columns.Add("STORE_ID", typeof(string));
            table.Columns.Add("RING", typeof(string));
            table.Columns.Add("STORE_NAME", typeof(string));
            table.Columns.Add("STORE_ADDR", typeof(string));
            table.Columns.Add("AREA_DESC2", typeof(string));
            table.Columns.Add("STORE_LAT", typeof(string));
            table.Columns.Add("STORE_LONG", typeof(string));
            table.Columns.Add("SITE_NAME", typeof(string));
            table.Columns.Add("REGION_ID", typeof(string));

            // This is the index of the first template field column. It is 12 here, from the twelve
            // header columns added above.
            calculatedValuesStartIdx = table.Columns.Count;

            tableIdx2ValueIdx = new List<int>();
            DataColumnCollection cols = table.Columns;

            // table of available table indices ...
            for (int tableIndex = 0; tableIndex < m_templateMeta.DataTableInfos.Count; tableIndex++)
            {
                IReportTableInfo rti = m_templateMeta.DataTableInfos[tableIndex];

                for (int i = 0; i < rti.Fields.Count; i++)
                {
                    IReportFieldInfo fld = rti.Fields[i];

                    // if it exists already -> skip it.
                    if (cols.Contains(fld.Name))
                    {
                        continue;
                    }

                    // add the column to the data being returned ...
                    fieldType = DBUtilities.EsriFieldTypeToSystemType(fld.Type, fld.Length);
                    DataColumn dc = new DataColumn(fld.Name, fieldType);
                    dc.Caption = fld.Alias;
                    cols.Add(dc);

                    // the fetch value ...
                    string mapTo = fld.MapTo;
                    if (string.IsNullOrEmpty(mapTo))
                    {
                        // A field with no MapTo is looked up under the calculated-summary name
                        // built from the template index and field name.
                        mapTo = ReportFrameworkUtilities.CalcSummName(templateIndex, fld.Name);
                    }

                    // get the standard value away
                    int allValIdx = allMapToFields.IndexOf(mapTo);

                    // add an index here, although it could be negative denoting the field is not available.
                    tableIdx2ValueIdx.Add(allValIdx);
                }
            }
        }

        /// <summary>
        /// Fills the main table from the server responses and builds the store totals and report
        /// totals tables. It then merges them, and may replace table with another table through
        /// ref.
        /// </summary>
        private void FillDataTableWithBoundaryData(ref DataTable table, BoundaryData[] data, 
            List<int> tableIdx2ValueIdx, int templateIndex, int currencyFieldsStartIdx)
        {
            DataRow newRow;
            // build all tables ...
            DataTable storeTable = new DataTable();
            DataTable reportTable = new DataTable();
            // pass one, build tables based on the type of data you recognize. the first of this type is all you need...
            for (int i = 0; i < table.Columns.Count; i++)
            {
                DataColumn dc = table.Columns[i];
                //Create an exact clone of the source column.
                DataColumn dcClone = new DataColumn(dc.ColumnName, dc.DataType);
                DataColumn dcClone2 = new DataColumn(dc.ColumnName, dc.DataType);
                dcClone.Caption = dc.Caption;
                dcClone2.Caption = dc.Caption;
                //Add the clone to the tables
                storeTable.Columns.Add(dcClone);
                reportTable.Columns.Add(dcClone2);
            }

            bool geoLvlAdded = false;

            bool storeNameRequired = m_templateMeta.IsStoreNameFieldRequired();

            string[] storeMergeFields = new string[0];
            string[] reportMergeFields = new string[0];

            // for every data table info (to make sure we do not try to pull out a currency field that is not requested)...
            for (int tableIdx1 = 0; tableIdx1 < m_templateMeta.DataTableInfos.Count; tableIdx1++)
            {
                IReportTableInfo dti = m_templateMeta.DataTableInfos[tableIdx1];
                int demogIdx = 0;

                // performance ...
                IReportFieldInfos dtiFields = dti.Fields;

                switch (dti.Type)
                {
                    case esriBAReportTableType.esriBAReportTableNormal:
                        #region Table Normal
                        // Only the first Normal table info produces rows. Every template field is
                        // already a column of the one main table, so later Normal entries would
                        // duplicate the rows.
                        if (geoLvlAdded)
                        {
                            continue;
                        }

                        // for every server response ...
                        for (int summaryIdx = 0; summaryIdx < data.Length; summaryIdx++)
                        {
                            // for every column of values ...
                            for (int tableIdx2 = 0; tableIdx2 < data[summaryIdx].layerData.Count; tableIdx2++)
                            {
                                newRow = table.NewRow();
                                BoundaryInfoData s = data[summaryIdx].LayerInfo[tableIdx2];

                                newRow["AREA_ID"] = s.AreaId;
                                newRow["AREA_DESC"] = s.AreaDescription;
                                newRow["DEMOG_ID"] = demogIdx;
                                newRow["STORE_ID"] = s.StoreId;
                                //the merged RING2 becomes the Ring field for tables that do not join their data
                                newRow["RING"] = s.RingId;
                                newRow["STORE_LAT"] = s.StoreLatitude;
                                newRow["STORE_LONG"] = s.StoreLongitude;
                                newRow["SITE_NAME"] = s.SiteName;
                                newRow["REGION_ID"] = s.RegionId;

                                string areaDescription2 = s.AreaDescription2;
                                string storeAddress = s.StoreAddress;
                                ReportTemplateInfo rti = m_templateMeta.TemplateInfo as ReportTemplateInfo;
                                // In multi-ring reports, standard geography rows get empty second
                                // header lines. Site rows take their second description from
                                // AreaDescription3.
                                if (rti != null && rti.MultiRingReport == true)
                                {
                                    if (s.IsStdGeoLevel == true)
                                    {
                                        areaDescription2 = "";
                                        storeAddress = "";
                                    }
                                    else
                                    {
                                        // overwrite areaDescription2 with this location : RING3               
                                        areaDescription2 = s.AreaDescription3;
                                    }
                                }

                                // Explicit headers from the response take priority over anything
                                // derived above.
                                if (s.Header1 != null)
                                {
                                    storeAddress = s.Header1;
                                }
                                if (s.Header2 != null)
                                {
                                    areaDescription2 = s.Header2;
                                }

                                // if this is a site report and the step 2 object is NULL, then we need to build the headers ourselves...
                                if (!s.IsStdGeoLevel && string.IsNullOrEmpty(storeAddress)
                                    && !string.IsNullOrEmpty(s.StoreId) && s.StoreId != "Whole Layer")
                                {
                                    storeAddress = string.Format(Common.RMW.GetStr("IDS_STORE_ID_REPORT_HEADER", typeof(ReportDataXmlWriter)), s.StoreId);
                                }

                                // store address 2 field for site report  (option only used by the carver)
                                // may add this to the default design if appropriate in the future.
                                newRow["AREA_DESC2"] = areaDescription2;
                                newRow["STORE_ADDR"] = storeAddress;
                                if (storeNameRequired)
                                {
                                    newRow["STORE_NAME"] = s.StoreName;
                                }

                                // for samba, I have had to change this from byte[] to arraylist.
                                object storeData = data[summaryIdx].layerData[tableIdx2];

                                if (storeData is BusinessReportData)
                                {
                                    // Business data gives one table row per business. Each row is
                                    // a copy of the header values with that business's values
                                    // written over the field columns.
                                    foreach (ArrayList dataRow in (storeData as BusinessReportData).Businesses)
                                    {
                                        DataRow newRow2 = table.NewRow();

                                        for (int i = 0; i < table.Columns.Count; ++i)
                                        {
                                            newRow2[i] = newRow[i];
                                        }

                                        //for tables that should not be joined, copy their values in ...
                                        for (int i = 0; i < tableIdx2ValueIdx.Count; i++)
                                        {
                                            // if the user did not request the table, it wont be here.
                                            if (tableIdx2ValueIdx[i] >= 0)
                                            {
                                                // The field columns start at currencyFieldsStartIdx
                                                // in the same order as tableIdx2ValueIdx. For
                                                // example, entry 3 goes to column 15 when the start
                                                // index is 12.
                                                int offset = i + currencyFieldsStartIdx;
                                                // A null business value is stored as DBNull, because
                                                // a DataRow does not accept null.
                                                newRow2[offset] = dataRow[tableIdx2ValueIdx[i]] ?? DBNull.Value;
                                            }
                                        }

                                        table.Rows.Add(newRow2);
                                    }
                                }
                                else
                                {
                                    object[] dataRow = storeData as object[];
                                    //for tables that should not be joined, copy their values in ...
                                    for (int i = 0; i < tableIdx2ValueIdx.Count; i++)
                                    {
                                        // if the user did not request the table, it wont be here.
                                        if (tableIdx2ValueIdx[i] >= 0)
                                        {
                                            int offset = i + currencyFieldsStartIdx;
                                            newRow[offset] = dataRow[tableIdx2ValueIdx[i]];
                                        }
                                    }

                                    table.Rows.Add(newRow);
                                }
                            }
                        }
                        geoLvlAdded = true;
                        break;
                        #endregion
                    case esriBAReportTableType.esriBAReportTableMapTotal:
                        #region Table Map Total

                        // these are on a per store base ...
                        storeMergeFields = new string[dti.Fields.Count];
                        for (int i = 0; i < dti.Fields.Count; i++)
                        {
                            storeMergeFields[i] = dti.Fields[i].Name;

                            // always let the summaryTable define the column data types...
                            if (!storeTable.Columns.Contains(dti.Fields[i].Name))
                            {
                                // Columns not in the main schema are added untyped (string), and
                                // take whatever values the totals rows carry.
                                storeTable.Columns.Add(new DataColumn(dti.Fields[i].Name));
                            }
                        }

                        // for every server response ...
                        for (int summaryIdx = 0; summaryIdx < data.Length; summaryIdx++)
                        {
                            foreach (DataRow summaryRow in data[summaryIdx].StoreTotals.Rows)
                            {
                                newRow = storeTable.NewRow();
                                // store ID -> the command you used
                                newRow["STORE_ID"] = summaryRow[0];

                                // iterate over all template variables in the data table ...
                                for (int fieldIdx = 0; fieldIdx < dti.Fields.Count; fieldIdx++)
                                {
                                    IReportFieldInfo rfi = dti.Fields[fieldIdx];
                                    // where to get these values from...
                                    string mapTo = rfi.MapTo;

                                    // if the map to name is not filled in, it usually means that the variable is using part of the implicit calculated
                                    // stuff the carver table normally includes...
                                    if (string.IsNullOrEmpty(mapTo))
                                    {
                                        mapTo = ReportFrameworkUtilities.CalcSummName(templateIndex, rfi.Name);
                                    }

                                    // if data is available, set it...
                                    if (data[summaryIdx].StoreTotals.Columns.Contains(mapTo))
                                    {
                                        newRow[rfi.Name] = summaryRow[mapTo];
                                    }
                                }
                                storeTable.Rows.Add(newRow);
                            }
                        }

                        break;
                        #endregion
                    case esriBAReportTableType.esriBAReportTableReportTotal:
                        #region Table Report Total
                        // these are on a per store base ...
                        reportMergeFields = new string[dti.Fields.Count];
                        for (int i = 0; i < dti.Fields.Count; i++)
                        {
                            reportMergeFields[i] = dti.Fields[i].Name;

                            // always let the summaryTable define the column data types...
                            if (!reportTable.Columns.Contains(dti.Fields[i].Name))
                            {
                                reportTable.Columns.Add(new DataColumn(dti.Fields[i].Name));
                            }
                        }

                        // for every server response ...
                        for (int summaryIdx = 0; summaryIdx < data.Length; summaryIdx++)
                        {
                            foreach (DataRow summaryRow in data[summaryIdx].ReportTotals.Rows)
                            {
                                newRow = reportTable.NewRow();
                                // store ID -> the command you used
                                newRow["STORE_ID"] = summaryRow[0];

                                // iterate over all template variables in the data table ...
                                for (int fieldIdx = 0; fieldIdx < dti.Fields.Count; fieldIdx++)
                                {
                                    IReportFieldInfo rfi = dti.Fields[fieldIdx];
                                    // where to get these values from...
                                    string mapTo = rfi.MapTo;

                                    // if the map to name is not filled in, it usually means that the variable is using part of the implicit calculated
                                    // stuff the carver table normally includes...
                                    if (string.IsNullOrEmpty(mapTo))
                                    {
                                        mapTo = ReportFrameworkUtilities.CalcSummName(templateIndex, rfi.Name);
                                    }

                                    // if data is available, set it...
                                    if (data[summaryIdx].ReportTotals.Columns.Contains(mapTo))
                                    {
                                        newRow[rfi.Name] = summaryRow[mapTo];
                                    }
                                }
                                reportTable.Rows.Add(newRow);
                            }
                        }

                        break;
                        #endregion
                }
                demogIdx++;
            }

            // discrete tables use implicit merge methods, where we know exactly what to merge this on (other than messy things like intersecting rings and such)
            // but we do not know where to locate all available layers (again, this is not a trivial problem, but there is a stable solution). The approach to take
            // in this situation is to use the merge with prejudice method with the least amount of fields selected up front.
            //just merge, get your data and get out... join the table into a data and send it back...
            if (table.Rows.Count <= 0)
            {
                // When there are no main rows, the store totals table becomes the result on its
                // own.
                table = storeTable;
            }
            else if (storeTable.Rows.Count > 0)
            {
                string[] mergeFields = new string[1] { "STORE_ID" };
                // Main rows are joined to store totals by STORE_ID. Main rows without store totals
                // are dropped by the inner join.
                table = JoinTable("WithStoreTotals", table, storeTable, mergeFields, mergeFields, storeMergeFields);
            }

            if (table.Rows.Count <= 0)
            {
                // With no rows at all, the report totals table becomes the result and no copy is
                // needed.
                table = reportTable;
                return;
            }

            if (reportTable.Rows.Count > 0)
            {
                foreach (DataRow dr in table.Rows)
                {
                    //this could easily not be applicable to MergePrejudice, because it could cascade in merging in problems when the column names are the same, but there are different values present.
                    // but in this specific case, where its implicitly set over again, its not an issue. There is a difference between get sebd all, then filter, and this also this is-probably-implicit-do-little-to-lose-merge.
                    for (int repIter = 0; repIter < reportMergeFields.Length; repIter++)
                    {
                        // Report totals are one set of values for the whole report, so the first
                        // row is copied into every row.
                        dr[reportMergeFields[repIter]] = reportTable.Rows[0][reportMergeFields[repIter]];
                    }
                }
            }

        }

        #endregion

        #region Data members

        private IReportMetadata m_reportMeta;
        private IReportTemplateMetadata m_templateMeta;
        private string m_folderPath = string.Empty;
        private string m_dataXmlFileName = "data.xml";
        private string m_dataTableElementName = "data";
        /// <summary>
        /// Prefix used to build temporary column names during joins. Every column carrying it is
        /// removed before a join returns, so it never reaches the output.
        /// </summary>
        private const string c_CurrencyFieldPrefix = "{26843E1B-43DB-47f8-96E3-CC1BD9227578}";
        #endregion
    }
}
