/*
 * Builds and fills a report data source for the desktop environment. The constructor takes
 * culture, currency format and report variables from the current dataset's "Reports" task when one
 * is present, and otherwise falls back to localized defaults. SetLocation binds the source to a
 * file container, either inside a folder item or in a plain directory, and then calls a virtual
 * hook for derived classes. FromReportTemplateMetadata builds the table and column schema from
 * template metadata. SaveITables copies the queried records into one geodatabase table per
 * template table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;

using dalraRa.ReportingCoreBase;
using dalraRa.Shared;
using dalraRa.Common;
using dalraRa.Common.DataAccess;
using BACommonInterfacesLib;
using dalraRa.ReportingRuntime.res;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using BAInterfaces;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// Represents a data source for the reports in the desktop environment.
    /// </summary>
    /// <remarks>
    /// Although data can be set individually, in most cases
    /// <see cref="FromReportTemplateMetadata"/> can be used and enough to create a data source.
    /// </remarks>
	/// <preliminary/>
    public class DesktopReportDataSource : ReportDataSource
    {
        /// <summary>
        /// Pairs a source column in the queried records with the destination table and column that
        /// SaveITables writes its value into.
        /// </summary>
        private struct FieldMap
        {
            public FieldReference From;
            public FieldReference To;
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="DesktopReportDataSource"/> class.
        /// </summary>
        public DesktopReportDataSource()
        {
            this.Subtitle2 = ReportFrameworkUtilities.ReportSubtitle2FieldValue;
            ChartImageFormat = GlobalProperties.ChartImageFormat.ToString();
            ChartImageDpi = GlobalProperties.ChartImageDpi;
            // An empty or missing dataset property counts as absent, so the localized online-data
            // format is used in that case.
            CurrencyFormat = TryReadPropertyFromDataset("CurrencyFormat", localization.IDS_CURRENCY_FORMAT_FROM_ONLINE_DATA);
            // Fallback order is the dataset's "Culture" property, then the localized culture name,
            // then the current thread culture when the localized name is empty.
            Culture = new CultureInfo(TryReadPropertyFromDataset("Culture", !String.IsNullOrEmpty(localization.IDS_CULTURE_FROM_ONLINE_DATA) ? localization.IDS_CULTURE_FROM_ONLINE_DATA : CultureInfo.CurrentCulture.Name));
            // Uses the indexer rather than Add, so a predefined variable replaces any existing
            // entry with the same key instead of throwing.
            foreach (KeyValuePair<String, String> kv in PredefinedReportVariables)
            {
                this.Variables[kv.Key] = kv.Value;
            }
        }

        /// <summary>
        /// Looks up a simple property on the dataset's "Reports" task and returns defaultValue if
        /// there is no dataset, no such task, no simple properties, or the value is null or empty.
        /// </summary>
        private static String TryReadPropertyFromDataset(string propertyName, string defaultValue)
        {
            if (DatasetUtilities.CurrentDataset != null)
            {
                IDSTask task = DatasetUtilities.CurrentDataset.Tasks.FindTaskByID("Reports");
                if (task != null)
                {
                    IDSSimpleProperties simpleProperties = task.SimpleProperties;
                    if (simpleProperties != null)
                    {
                        string propertyValue;
                        if (TryGetDatasetProperty(simpleProperties, propertyName, out propertyValue))
                        {
                            return propertyValue;
                        }
                    }
                }
            }
            return defaultValue;
        }
        private static Boolean TryGetDatasetProperty(IDSSimpleProperties properties, string name, out string value)
        {
            value = properties.GetValueByName(name);
            // Treats an empty string the same as a missing property, so a blank value in the
            // dataset can never override the default.
            return !string.IsNullOrEmpty(value);
        }
        /// <summary>
        /// Gets the predefined report variables.
        /// </summary>
        /// <value>The predefined report variables.</value>
        public static IEnumerable<KeyValuePair<String, String>> PredefinedReportVariables
        {
            get
            {
                // A fresh list is built on every read, so callers get a snapshot and changes to it
                // do not persist.
                List<KeyValuePair<String, String>> variables = new List<KeyValuePair<String, String>>();
                if (DatasetUtilities.CurrentDataset != null)
                {
                    IDSTask task = DatasetUtilities.CurrentDataset.Tasks.FindTaskByID("Reports");
                    // When a dataset exists but lacks the task, the complex properties, the
                    // "ReportVariables" property or its simple properties, the result is an empty
                    // list and the localized defaults are not used.
                    if (task == null || task.ComplexProperties == null)
                        return variables;
                    IDSComplexProperty prop = task.ComplexProperties.GetPropertyByName("ReportVariables");
                    if (prop == null)
                        return variables;
                    IDSSimpleProperties props = prop.SimpleProperties;
                    if (props == null)
                        return variables;
                    // Properties are read by index as name/value pairs, and their dataset order is
                    // kept.
                    for (Int32 i = 0; i < props.Count; i++)
                    {
                        String key = props.get_PropertyName(i);
                        String value = props.get_PropertyValue(i);
                        // Entries with a null or empty name are dropped, but an empty value is
                        // kept.
                        if(!String.IsNullOrEmpty(key))
                            variables.Add(new KeyValuePair<String, String>(key, value));
                    }
                }
                else
                {
                    // Only the exact code "US" selects the fixed census and forecast years below;
                    // any other country takes its years from localization.
                    bool isUS = GlobalProperties.DefaultGeoenrichmentCountry == "US";

                    String onlineDataSource = "U.S. Census Bureau, Census 2010 Data. Northwind forecasts for 2016 and 2021";
                    // Source is the localized label for US data; for other countries it is emitted
                    // only when it differs from the fixed US source text, otherwise it is an empty
                    // string.
                    String altLocalDataSource = localization.IDS_DATA_SOURCE_LABEL_FOR_ONLINE_DATA;

                    Func<String, String, KeyValuePair<String, String>> createKVP = (k, v) => new KeyValuePair<String, String>(k, v);
                    variables.AddRange(new KeyValuePair<String, String>[]
                    {
                        createKVP("ProductLabel", localization.IDS_PRODUCT_LABEL_IN_REPORTS_FOR_ONLINE_DATA),
                        createKVP("ProductUrl", localization.IDS_PRODUCT_URL_IN_REPORTS_FOR_ONLINE_DATA),
                        createKVP("PhoneNumber", localization.IDS_PHONE_NUMBER_IN_REPORTS_FOR_ONLINE_DATA),
                        createKVP("TrialUrl", localization.IDS_TRIAL_URL_IN_REPORTS_FOR_ONLINE_DATA),
                        createKVP("TrialUrlText", localization.IDS_TRIAL_LABEL_IN_REPORTS_FOR_ONLINE_DATA),
                        createKVP("Copyright", String.Concat("©", DateTime.Now.Year.ToString(), " ", localization.IDS_COPYRIGHT_HOLDER_IN_REPORTS_FOR_ONLINE_DATA)),
                        // TRICKY: display the census year and two forecast years
                        createKVP("CensusYear", isUS ? "2010" : localization.IDS_YEAR_IN_PAST_OF_NON_US_ONLINE_DATA),
                        createKVP("CurrentYear", isUS ? "2016" : localization.IDS_CURRENT_YEAR_OF_NON_US_ONLINE_DATA),
                        createKVP("FutureYear", isUS ? "2021" : localization.IDS_FUTURE_YEAR_OF_NON_US_ONLINE_DATA),
                        createKVP("Source", isUS || altLocalDataSource != onlineDataSource ? altLocalDataSource : ""),
                    });
                }

                return variables;
            }
        }

        /// <summary>
        /// Specifies the location of the data source.
        /// </summary>
        /// <param name="path">Reference to an item (report, template or demographic portfolio).</param>
        /// <param name="subdirectory">Path to the subdirectory.</param>
        public void SetLocation(IFolderItemPath path, String subdirectory)
        {
            // Opens the referenced item and uses its file container as the root; the cast fails if
            // the opened item is not a FolderItem.
            FileContainer container = ((FolderItem)ReportItem.Open(path)).Files;
            if (String.IsNullOrEmpty(subdirectory))
            {
                this.Directory = container;
            }
            else
            {
                this.Directory = new SubdirectoryFileContainer(container, subdirectory);
            }
            // The hook runs after Directory is assigned, so an override can already read files
            // from the new location.
            OnSetLocation(path, subdirectory);
        }

        /// <summary>
        /// Allows the derived data source to deal with additional information associated with the path.
        /// </summary>
        /// <param name="path">Reference to an item (report, template or demographic portfolio).</param>
        /// <param name="subdirectory">Path to the subdirectory.</param>
        protected virtual void OnSetLocation(IFolderItemPath path, String subdirectory)
        {
        }

		/// <summary>
		/// Specifies the location of the data source.
		/// </summary>
		/// <param name="directory">Path to the directory with the actual data.</param>
		public void SetLocation(string directory)
		{
            // Creates the directory on demand, so a new output folder can be passed without
            // preparing it first.
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }
			this.Directory = new FileBasedFileContainer(directory);
            // Same ordering as the folder-item overload: Directory is set before the derived class
            // is notified.
            OnSetLocation(directory);
		}

		/// <summary>
		/// Allows the derived data source to deal with additional information associated with the path.
		/// </summary>
		/// <param name="directory">Path to the directory with the actual data.</param>
		protected virtual void OnSetLocation(string directory)
		{ }

		/// <summary>
		/// Stores a list of virtual tables in the specified target directory.
		/// </summary>
		/// <param name="templateMeta">The template meta.</param>
		/// <param name="targetDirectory">The target directory.</param>
		/// <param name="allStandardFields">if set to <c>true</c> all standard fields will be stored additionally to the headers.</param>
		/// <returns>The tables that have been created.</returns>
        public ITable[] SaveITables(ReportTemplateMetadata templateMeta, String targetDirectory, Boolean allStandardFields)
        {
			// map fields from sources to output locations
			List<FieldMap> fieldMaps = new List<FieldMap>();

			// create output schema
			List<IField> fields = new List<IField>(allStandardFields ? 16 : 1);
			{
				// add headers
				IFieldEdit field = new FieldClass();
				// AREA_ID is always written; the other twelve standard fields are added only when
				// allStandardFields is true, giving either 1 or 13 columns per output table.
				field.Name = "AREA_ID";
				field.Type = esriFieldType.esriFieldTypeString;
				fields.Add(field);
				if (allStandardFields)
				{
					// add standard fields
					field = new FieldClass();
					field.Name = "AREA_DESC";
					field.Type = esriFieldType.esriFieldTypeString;
					fields.Add(field);
					field = new FieldClass();
					field.Name = "DEMOG_ID";
					field.Type = esriFieldType.esriFieldTypeSmallInteger;
					fields.Add(field);
					field = new FieldClass();
					field.Name = "STORE_ID";
					field.Type = esriFieldType.esriFieldTypeString;
					fields.Add(field);
					field = new FieldClass();
					field.Name = "RING";
					field.Type = esriFieldType.esriFieldTypeString;
					fields.Add(field);
					field = new FieldClass();
					field.Name = "STORE_NAME";
					field.Type = esriFieldType.esriFieldTypeString;
					fields.Add(field);
					field = new FieldClass();
					field.Name = "STORE_ADDR";
					field.Type = esriFieldType.esriFieldTypeString;
					fields.Add(field);
					field = new FieldClass();
                    field.Name = "AREA_DESC2";
					field.Type = esriFieldType.esriFieldTypeString;
					fields.Add(field);
					field = new FieldClass();
					field.Name = "STORE_LAT";
					field.Type = esriFieldType.esriFieldTypeString;
					fields.Add(field);
					field = new FieldClass();
					field.Name = "STORE_LONG";
					field.Type = esriFieldType.esriFieldTypeString;
					fields.Add(field);
					field = new FieldClass();
					field.Name = "SITE_NAME";
					field.Type = esriFieldType.esriFieldTypeString;
					fields.Add(field);
                    field = new FieldClass();
                    field.Name = "REGION_ID";
                    field.Type = esriFieldType.esriFieldTypeString;
                    fields.Add(field);
                }
			}

			// Keyed by table name; Dictionary.Add throws if two table infos share a name.
			Dictionary<String, ITable> rows = new Dictionary<String, ITable>(templateMeta.DataTableInfos.Count);
			Dictionary<FieldReference, Int32> fieldIndices = new Dictionary<FieldReference, Int32>();

			// create tables and their schemes
			foreach (ReportTemplateMetadata.ReportTableInfo item in templateMeta.DataTableInfos)
			{
				// Each template table receives the same header schema, and CreateITable is
				// expected to set item.ITable, which is read on the next line.
				item.CreateITable(targetDirectory, fields.ToArray());
				rows.Add(item.Name, item.ITable);
				foreach (IField field in fields)
				{
					String fieldName = field.Name;
					// Header values come from the "headers" table under the same field name, for
					// example headers.AREA_ID maps to T.AREA_ID in every output table T.
					FieldReference from = new FieldReference("headers", fieldName);
					FieldReference to = new FieldReference(item.Name, fieldName);
					fieldMaps.Add(new FieldMap() { From = from, To = to });
					// The index is resolved in the created table by name; a value of -1 means the
					// column is missing there, and the fill step then skips it.
					fieldIndices[to] = item.ITable.FindField(fieldName);
				}
                // Template fields take their index from the metadata, not from a name lookup; a
                // template field named like a header field overwrites the header's index entry.
                foreach (ReportTemplateMetadata.ReportTableInfo.FieldInfo field in item.Fields)
                {
                    FieldReference to = new FieldReference(item.Name, field.Name);
                    fieldIndices[to] = field.FieldIndex;
                    // The source reference carries only the field name, so the value is looked up
                    // by column name in the queried record without a table qualifier.
                    FieldReference from = new FieldReference(field.Name);
                    fieldMaps.Add(new FieldMap() { From = from, To = to });
                }
			}

			// store data per feature
            ReportDataQuery query = new ReportDataQuery();
            // When a "headers" table is registered, records combine header columns with joined
            // demographics; otherwise only demographic columns are available and header mappings
            // find no value.
            if (Tables.ContainsKey("headers"))
            {
                query.Table = "headers";
                query.Joins.Add(new DataJoin() { Table = "demographics" });
            }
            else
            {
                query.Table = "demographics";
            }
            // Each queried record produces exactly one row in every output table; for example, 2
            // template tables and 3 records give 6 stored rows.
            foreach (var record in QueryData(query))
			{
				// per feature create rows
                Dictionary<String, IRow> featureRows = new Dictionary<String, IRow>(rows.Count);
				foreach (KeyValuePair<String, ITable> item in rows)
				{
					featureRows.Add(item.Key, item.Value.CreateRow());
                }
                // fill rows
				foreach (FieldMap fieldMap in fieldMaps)
				{
					// A missing index and a negative index are handled alike, so a destination
					// column that cannot be resolved is simply left unset.
					Int32 fi;
					if (!fieldIndices.TryGetValue(fieldMap.To, out fi))
						fi = -1;
					// Columns absent from the record are skipped, so the row keeps its default
					// value for that field.
					if (fi >= 0 && record.HasColumn(fieldMap.From))
					{
                        object value = record.GetValue(fieldMap.From);
                        featureRows[fieldMap.To.Table].set_Value(fi, value);
					}
				}
				// save rows
				foreach (var row in featureRows.Values)
				{
					// Rows are stored only after every mapping has been applied, so each row is
					// written once with all of its values.
					row.Store();
				}
			}
			// The tables are returned in dictionary enumeration order, not necessarily in template
			// order.
			return rows.Values.ToArray();
		}

        /// <summary>
        /// Creates a DTS data source based on the report meta.
        /// </summary>
        /// <param name="meta">A report meta information.</param>
        /// <returns>A fully initialized DTS data source.</returns>
        public static DesktopReportDataSource FromReportTemplateMetadata(ReportTemplateMetadata meta)
        {
            if (meta == null)
                throw new ArgumentException();
            DesktopReportDataSource ds = new DesktopReportDataSource();
            // Items that are not ReportTableInfo are ignored silently.
            foreach (object item in meta.DataTableInfos)
            {
                if (item is ReportTemplateMetadata.ReportTableInfo)
                {
                    ReportTemplateMetadata.ReportTableInfo metaTable = (ReportTemplateMetadata.ReportTableInfo)item;
                    ReportDataTable table = new ReportDataTable(metaTable.Name);
                    // A second table info with a name already present does not replace the table
                    // that was registered first.
                    if (!ds.Tables.ContainsKey(table.Name))
                        ds.Tables.Add(table.Name, table);
                    foreach (object column in metaTable.Fields)
                    {
                        // Columns that do not implement IReportFieldInfo are skipped.
                        if (column is IReportFieldInfo)
                        {
                            IReportFieldInfo metaColumn = (IReportFieldInfo)column;
                            DataType columnType;
                            try
                            {
                                columnType = DesktopReportDataSource.GetDataTypeFromEsriFieldType(metaColumn.Type);
                            }
                            catch (ArgumentException ex)
                            {
                                // Wraps the type mapping failure in an exception whose message
                                // names the field, the table and the geodatabase type, and keeps
                                // the original as the inner exception.
                                throw new Exception(String.Format(RMW.GetStr("IDS_ERR_REPORT_FIELD_HAS_UNSUPPORTED_TYPE", typeof(DesktopReportDataSource)), metaColumn.Name, table.Name, metaColumn.Type.ToString()), ex);
                            }
                            // A repeated column name within one table is added only once, using
                            // the type of its first occurrence.
                            if (!table.Columns.Contains(metaColumn.Name))
                            {
                                table.Columns.AddNew(metaColumn.Name, columnType);
                            }
                        }
                    }
                }
            }
            return ds;
        }
        /// <summary>
        /// Gets a type of an attribute field for the specified type in ESRI geodatabase.
        /// </summary>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        public static DataType GetDataTypeFromEsriFieldType(esriFieldType fieldType)
        {
            // Maps a geodatabase field type to a report column type; the integer kinds, including
            // object IDs, share one report type.
            switch (fieldType)
            {
                case esriFieldType.esriFieldTypeString:
                    return DataType.StringDataType;
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeOID:
                case esriFieldType.esriFieldTypeSmallInteger:
                    return DataType.NumericDataType;
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeSingle:
                    return DataType.ColumnDataType;
                case esriFieldType.esriFieldTypeBlob:
                    return DataType.DateTimeDataType;
                // Any unlisted field type throws ArgumentException, which
                // FromReportTemplateMetadata catches and reports for the offending column.
                default:
                    throw new ArgumentException();
            }
        }
    }
}
