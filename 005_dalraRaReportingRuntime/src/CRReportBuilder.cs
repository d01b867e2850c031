/*
 * Builds one report from a report template: it prepares a report folder, creates the template's
 * data and header tables in it, and renders the output files. Calls must come in order. Init loads
 * the template metadata and resets state; CreateReportFolder creates the folder, the empty tables
 * and the report metadata; callers fill tables obtained through GetDataTable or GetHeaderTable;
 * BuildReport renders the chosen formats. Folders and files created along the way are recorded in
 * CreatedFiles. Each table is stored as a dBASE file, a personal geodatabase table or a file
 * geodatabase table, chosen by its file name, and Shutdown drops the held references.
 */
using System;
using System.Runtime.InteropServices;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using System.IO;

using BAInterfaces;
using BACommonInterfacesLib;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None), Guid("2F56FE77-E772-4989-A56E-5D60330ED06F")]
	public class CRReportBuilder : LogSupport
        , IReportBuilder, IReportBuilder2, IReportFormatOptions
	{
		/// <summary>
		/// Caches the tables opened by GetDataTable and GetHeaderTable, keyed by their table info
		/// object, so each is opened once until Shutdown clears the cache.
		/// </summary>
		private Hashtable m_tableInfo2esriTable = new Hashtable();

		/// <summary>
		/// Created in Init. It is null before Init and after Shutdown.
		/// </summary>
		ESRI.ArcGIS.esriSystem.IStringArray m_createdFiles;
		IReportTemplateMetadata m_templateMeta;
		IReportMetadata m_reportMeta;
        private ArrayList m_subReportBuilders = new ArrayList();
        string m_templateName;
        private bool m_isBuilt;

        /// <summary>
        /// The output format names passed to rendering. They are replaced only through the
        /// ReportFormats setter.
        /// </summary>
        string[] m_reportFormats = ReportFormatDescriptions.DefaultReportFormats;
		
		public CRReportBuilder()
		{
		}

		#region IReportBuilder Members

		public void Init(string folderPath)
		{
			// The list is null after Shutdown, so Init rebuilds it, which lets one builder be set
			// up again.
			if (m_subReportBuilders == null)
				m_subReportBuilders = new ArrayList();
			m_subReportBuilders.Clear();
            m_isBuilt = false;
            m_createdFiles = new ESRI.ArcGIS.esriSystem.StrArrayClass();
			m_templateMeta = dalraRa.Common.ReportTemplateMetadata.Deserialize(folderPath);
		}

		public void CreateReportFolder(string reportFolderPath, string reportFileName, string reportTitle)
		{
			bool folderCreated = false;
			try
			{
                // Without a prior Init there is no template, and the call returns without doing
                // anything. A missing file name becomes Report.rpt.
                if (m_templateMeta == null) return;
                if (string.IsNullOrEmpty(reportFileName))
                    reportFileName = "Report.rpt";
				// Only a folder that this call creates is recorded and can be deleted again on
				// failure; an existing folder is left alone.
				if (!Directory.Exists(reportFolderPath))
				{
					IOUtilities.CreateFoldersChain(reportFolderPath);
					m_createdFiles.Add(reportFolderPath);
					folderCreated = true;
				}

				// create empty tables
				CreateReportTables(reportFolderPath);

				// create report metadata
				m_reportMeta = new ReportMetadata(m_templateMeta, reportFolderPath);
				m_reportMeta.Report.FileName = reportFileName;
				m_reportMeta.Report.Title = reportTitle;

				// add template tables to report metadata and copy static tables
				IReportTableInfos infos = m_templateMeta.StaticTableInfos;
				for (int i = 0; i < infos.Count; i++)
				{
					IReportTableInfo templateTableInfo, reportTableInfo;
					string tableFileName, to;

					templateTableInfo = infos[i];
					reportTableInfo = m_reportMeta.Tables.CreateItem();
					reportTableInfo.Name = templateTableInfo.Name;
					reportTableInfo.FileName = templateTableInfo.FileName;
					tableFileName = templateTableInfo.FileName;
					// A personal geodatabase table name holds the .mdb path plus a table name, so
					// the name is cut just after .mdb and the whole database file is copied. For
					// example, Static.mdb\Tbl gives IndexOf 6 and Substring(0, 10), which is
					// Static.mdb.
					if (ReportFrameworkUtilities.IsMDBPath(tableFileName))
					{
						int len = tableFileName.ToLower(System.Globalization.CultureInfo.InvariantCulture).IndexOf(".mdb");
						tableFileName = tableFileName.Substring(0, len + 4);
					}

					string from = Path.Combine(m_templateMeta.FolderPath, tableFileName);
					to = Path.Combine(reportFolderPath, tableFileName);
					// An existing file of the same name in the report folder is overwritten.
					File.Copy(from, to, true);

					m_reportMeta.Tables.Add(reportTableInfo);
				}

                ReportFrameworkUtilities.CopyTemplateFiles(m_templateMeta, m_reportMeta.FolderPath);

				// set version
				try
        		{
        			// If the current dataset is not an IDSDataset3, or the lookup throws, both the
        			// version and the template name are left unset and folder creation still goes
        			// on.
        			IDSDataset3 ds = (IDSDataset3)DatasetUtilities.CurrentDataset;
        			m_reportMeta.Version = ds.Version;
                    m_reportMeta.Report.TemplateName = m_templateMeta.TemplateName;
                }
				catch{}

				m_reportMeta.Serialize(reportFolderPath);
				// The folder path is added again here, so a newly created folder appears twice in
				// CreatedFiles.
				m_createdFiles.Add(reportFolderPath);
			}
			catch (Exception ex)
			{
				// On any failure a folder that this call created is removed, and then the exception
				// is rethrown.
				if (folderCreated)
					Directory.Delete(reportFolderPath, true);
				throw ex;
			}
		}

        public void BuildReport()
		{
            List<object> outFiles;

			// Requires CreateReportFolder to have run, since m_reportMeta is passed to the
			// renderer.
			ReportFrameworkUtilities.CreateReport(
			    m_reportMeta,
			    m_templateMeta, 
                true,
                out outFiles,
				GlobalProperties.DefaultReportStyle,
                m_reportFormats);

            if (m_subReportBuilders.Count > 0)
            {
                BAInterfaces.IReportMetadata[] m = new BAInterfaces.IReportMetadata[m_subReportBuilders.Count + 1];
                m[0] = m_reportMeta;
                for (int i = 0; i < m_subReportBuilders.Count; i++)
                {
                    IReportBuilder sbuilder = m_subReportBuilders[i] as IReportBuilder;
                    if (sbuilder.IsReportCreated)
                    {
                        m[i + 1] = sbuilder.ReportMetadata;
                    }
                }
            }
            
            // Only the string entries of outFiles are recorded as created files.
            foreach (var fileName in outFiles.OfType<string>())
            {
                m_createdFiles.Add(fileName);
            }

            // The builder counts as built only when rendering returned without throwing.
            m_isBuilt = true;
		}

		public IReportMetadata ReportMetadata
		{
			get{ return m_reportMeta; }
		}

		public IReportTemplateMetadata ReportTemplateMetadata
		{
			get{ return m_templateMeta; }
		}

		public ESRI.ArcGIS.esriSystem.IStringArray CreatedFiles
		{
			get{ return m_createdFiles; }
		}

        public bool IsReportCreated
        {
            get { return m_isBuilt; }
        }

        public string TemplateName
        {
            get { return m_templateName; }
            set { m_templateName = value; }
        }

        public ITable GetDataTable(string progName)
		{
			IReportTableInfo info;

			// Requires CreateReportFolder first, because opening a table uses the report folder. A
			// repeated prog name returns the cached table instead of opening it again.
			info = m_templateMeta.GetDataTableByProgName(progName);
			if (m_tableInfo2esriTable.ContainsKey(info) == false)
				m_tableInfo2esriTable[info] = OpenITable(info);
			return m_tableInfo2esriTable[info] as ITable;
		}

		public ITable GetHeaderTable(string progName)
		{
			IReportTableInfo info;

			info = m_templateMeta.GetHeaderTableByProgName(progName);
			if (m_tableInfo2esriTable.ContainsKey(info) == false)
				m_tableInfo2esriTable[info] = OpenITable(info);
			return m_tableInfo2esriTable[info] as ITable;
		}

        public void AddSubReport(BAInterfaces.IReportBuilder subReportBuilder)
        {
            m_subReportBuilders.Add(subReportBuilder);
        }

		public void AddImageFile(string fileName, string suppressCondition)
		{
			IImageInfo info;

			// Needs the report metadata from CreateReportFolder. An empty suppress condition
			// leaves the image's condition untouched.
			info = m_reportMeta.Images.CreateItem();
			info.FileName = fileName;
			if (!string.IsNullOrEmpty(suppressCondition))
				info.SuppressCondition = suppressCondition;
			m_reportMeta.Images.Add(info);
		}

        public void GetMapImageRect(string imageObjectName, out int x, out int y)
        {
            // An empty object name falls back to the template's map image; the x and y of the
            // returned point are passed out.
            if (string.IsNullOrEmpty(imageObjectName))
                imageObjectName = m_templateMeta.MapInfo.Name;
            tagPOINT r = ReportFrameworkUtilities.GetExportRect(m_templateMeta, imageObjectName, true);
            x = r.x;
            y = r.y;
        }

        public void Shutdown()
        {
            // Clearing the references and then collecting twice around the finalizer wait lets the
            // runtime wrappers of released COM objects be finalized now. Init can set the builder
            // up again afterwards.
            if (m_tableInfo2esriTable != null)
            {
                m_tableInfo2esriTable.Clear();
            }
            m_templateMeta = null;
            m_subReportBuilders = null;
            m_reportMeta = null;
            m_createdFiles = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        public IReportFormatDescription GetFormatDescription(string sFormatName)
        {
            return ReportFormatDescriptions.GetFormatByName(sFormatName);
        }

        public IStringArray GetSupportedFormatNames()
        {
            var result = new StrArrayClass();
            // Each format in SupportedFormats is listed by its HtmlExtType.
            foreach (FormatDescription item in ReportFormatDescriptions.SupportedFormats)
            {
                result.Add(item.HtmlExtType);
            }
            return result;
        }

        public IStringArray ReportFormats
        {
            set
            {
                // A null value is ignored and keeps the current formats. Otherwise the elements
                // are copied, so later changes to the passed array do not affect this builder; the
                // getter likewise returns a new copy.
                if (value == null) return;
                m_reportFormats = new string[value.Count];
                for (int i = 0; i < m_reportFormats.Length; i++)
                {
                    m_reportFormats[i] = value.get_Element(i);
                }
            }
            get
            {
                var result = new StrArrayClass();
                for (int i = 0; i < m_reportFormats.Length; i++)
                {
                    result.Add(m_reportFormats[i]);
                }
                return result;
            }
        }

        #endregion

		private void CreateReportTables(string reportFolderPath)
		{
			// Data tables are created before header tables, and both add their file paths to
			// m_createdFiles.
			CreateDataTables(reportFolderPath);
			CreateHeaderTables(reportFolderPath);
		}

		private void CreateDataTables(string reportFolderPath)
		{
			IReportTableInfos infos;

			infos = m_templateMeta.DataTableInfos;
			for (int i = 0; i < infos.Count; i++)
			{
				IReportTableInfo info;
                info = infos[i];
				CreateITable(info, reportFolderPath);
				m_createdFiles.Add(Path.Combine(reportFolderPath, info.FileName));
			}
		}

		private void CreateHeaderTables(string reportFolderPath)
		{
			IReportTableInfos infos;

			infos = m_templateMeta.HeaderTableInfos;
			for (int i = 0; i < infos.Count; i++)
			{
				IReportTableInfo info;
				ITable headerTable;

				info = infos[i];
				// Each header table gets at most one row. Fields whose template value is non-empty
				// are written; if none are, no row is inserted and the table stays empty.
				headerTable = CreateITable(info, reportFolderPath) as ITable;
				m_createdFiles.Add(Path.Combine(reportFolderPath, info.FileName));

				ICursor headerCursor = null;
				try
				{
					Logger.Indent();
					Logger.Trace("Table " + info.Name);
					headerCursor = headerTable.Insert(false);
					Logger.Trace("(fHeaderCursor==null) = " + (headerCursor == null));
					IRowBuffer headerRB = headerTable.CreateRowBuffer();

					bool change = false;
					Logger.Indent();
					IReportFieldInfos fInfos = info.Fields;
					for (int j = 0; j < fInfos.Count; j++)
					{
						IReportFieldInfo fInfo = fInfos[j];
						string value = fInfo.Value;
						if (value != null && value != "")
						{
							headerRB.set_Value(fInfo.FieldIndex, value);
							change = true;
							Logger.Trace(string.Format("'{0}' = '{1}'", fInfo.Name, fInfo.Value));
						}
					}
					Logger.Unindent();
					if (change == true)
					{
						headerCursor.InsertRow(headerRB);
						Logger.Trace("InsertRow - ok");
					}
					else
					{
						Logger.Trace("don't InsertRow");
					}
				}
				finally
				{
					Logger.Unindent();
					// The insert cursor is released here whether or not writing the row succeeded.
					if (headerCursor != null)
						Marshal.ReleaseComObject(headerCursor);
				}
			}
		}

		// Rebuild fields
		private ITable CreateITable(IReportTableInfo tableInfo, string path)
		{
			// Turns a template table description into a new physical table, then updates the
			// description with the created table's location and column indexes. Geodatabase
			// targets (mdb or file geodatabase) get an extra ObjectID field; dBASE targets do not.
			const string oidFieldName = "ObjectID";

			ITable iTable = null;
			try
			{
				// create ESRI native fields
				IFieldsEdit esriFields = new FieldsClass();
				IReportFieldInfos fInfos = tableInfo.Fields;
				for (int i = 0; i < fInfos.Count; i++)
				{
					esriFields.AddField(fInfos[i].GetEsriField());
				}


			    bool isMDB = ReportFrameworkUtilities.IsMDBPath(tableInfo.FileName);
                bool isFGDB = ReportFrameworkUtilities.IsFGDBPath(tableInfo.FileName);
				if (isMDB || isFGDB)
				{
					// add OID field
                    IFieldEdit oidField = new FieldClass();
					oidField.Name = oidFieldName;
					oidField.Type = esriFieldType.esriFieldTypeOID;
					esriFields.AddField((IField)oidField);
				}

				// create physical model
				string tableName, wsPath;
				IFeatureWorkspace fws;
				IEnumFieldError fError;
				IFields validatedFields;
				fws = CreateWorkspace(tableInfo, path, out wsPath) as IFeatureWorkspace;
				FieldCheckerClass fieldChecker = new FieldCheckerClass();
				fieldChecker.ValidateWorkspace = fws as IWorkspace;
				// The field checker may rename fields and the table to names that are legal in the
				// target workspace, so the later steps use validatedFields and tableName rather
				// than the template names.
				fieldChecker.Validate((IFields)esriFields, out fError, out validatedFields);
				fieldChecker.ValidateTableName(tableInfo.Name, out tableName);

			    // remove a semi-created table
			    try
			    {
			        // Any table left under the same name is deleted first. A failure here, such as
			        // when no table exists, is only traced.
			        IDataset dataset = fws.OpenTable(tableName) as IDataset;
			        if (dataset != null)
			            dataset.Delete();
			    }
			    catch (Exception ex) { Logger.Trace(ex.ToString()); }

				iTable = fws.CreateTable(tableName, validatedFields, null, null, "");
				IFields templateFields = (IFields)esriFields;

				// Set up actual fields indexes
				ReportTemplateMetadata.ReportTableInfo rpti = tableInfo as ReportTemplateMetadata.ReportTableInfo;
                if (tableInfo == null)
                {
                    throw new BAException("unknown table object type!");
                }

                // Each template field is mapped to its created column. The template name gives a
                // position in esriFields, the field at that same position in validatedFields gives
                // the possibly renamed name, and FindField on the new table gives the index. This
                // relies on validation keeping the field order.
                foreach (IReportFieldInfo info in rpti.Fields)
				{
					info.FieldIndex = iTable.Fields.FindField( 
						validatedFields.get_Field(templateFields.FindField(info.Name)).Name);
				}

				// set up TableInfo file name attribute
			    if (isMDB || isFGDB)
				{
					tableInfo.FileName = Path.Combine(wsPath, tableName);
				}
				else
				{
					tableInfo.FileName = Path.Combine(wsPath, tableName + ".dbf");
				}
			}
			catch (BAException ex) { throw new BAException(ex.Message, ex); }
			catch (Exception e) { throw new BAException("Can't create table", e); }

			return iTable;
		}

		private IWorkspace CreateWorkspace(IReportTableInfo tableInfo,
			string path, out string wsPath)
		{
			string tableFileName = tableInfo.FileName;
			// For an MDB table only the database file name and the table name are kept, so the
			// workspace lands inside path. For example, with path C:\R and FileName X\Data.mdb\T,
			// fullPath is C:\R\Data.mdb\T and wsPath is C:\R\Data.mdb.
			if (ReportFrameworkUtilities.IsMDBPath(tableInfo.FileName))
			{
				tableFileName = GetMDBFileName(tableInfo.FileName);
			}
			string fullPath = Path.Combine(path, tableFileName);
			wsPath = Path.GetDirectoryName(fullPath);
			DBUtilities.WorkspaceType wsType;
			// The workspace type follows the name: .mdb gives a personal geodatabase, a file
			// geodatabase path gives a file geodatabase workspace, and anything else gives a file
			// system workspace.
			if (ReportFrameworkUtilities.IsMDBPath(tableFileName))
			{
				wsType = DBUtilities.WorkspaceType.esriLocalDatabaseWorkspace;
			}
			else if (ReportFrameworkUtilities.IsFGDBPath(tableFileName))
			{
				wsType = DBUtilities.WorkspaceType.esriFileGDBWorkspace;
			}
			else
			{
				wsType = DBUtilities.WorkspaceType.esriFileSystemWorkspace;
			}

		    return DBUtilities.CreateWorkspaceBase(wsPath, wsType);
		}

		private ITable OpenITable(IReportTableInfo tableInfo)
		{
			string folderPath, wsPath;
			folderPath = m_reportMeta.FolderPath;
			// Opens the table through the same workspace and table-name validation that
			// CreateITable used, so the validated name matches the created table.
			IFeatureWorkspace fws = CreateWorkspace(tableInfo, folderPath, out wsPath) as IFeatureWorkspace;
		    FieldCheckerClass fc = new FieldCheckerClass { ValidateWorkspace = fws as IWorkspace };
		    string tblName;
			fc.ValidateTableName(tableInfo.Name, out tblName);
        	return fws.OpenTable(tblName);
		}

        // mdbName\tableName
		private string GetMDBFileName(string path)
		{
			// Returns the last folder of the path, which is the database file, joined with the
			// table name. A non-MDB path gives an empty string.
			string tableName, mdbPath;
			if (ReportFrameworkUtilities.IsMDBPath(path))
			{
				tableName = Path.GetFileName(path);
				mdbPath = Path.GetDirectoryName(path);
                return Path.Combine(Path.GetFileName(mdbPath), tableName);
            }
			return "";
		}
    }
}
