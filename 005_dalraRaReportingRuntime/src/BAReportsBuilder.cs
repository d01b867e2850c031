/*
 * Defines the shared skeleton for report builders: Build runs Init, which by default just calls
 * Validate, then the abstract BuildInternal, and on any failure deletes recorded output before
 * rethrowing. Subclasses supply templates, boundaries, progress tracking and output settings
 * through the properties, and they reuse the validation helpers for feature classes, template
 * folders and output paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using BDSLib;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.Common.DataAccess;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime.res;
using dalraRa.BACommon;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// Provides base settings and operations for reports builder classes
    /// </summary>
    public abstract class BAReportsBuilder : LogSupport
    {
        /// <summary>
        /// Paths recorded here, files or folders, are deleted if Build fails.
        /// </summary>
        protected List<string> m_outputFileNames = new List<string>();

        public BAReportsBuilder()
        {
        }

        #region Properties

        /// <summary>
        /// List of full paths to report templates
        /// </summary>
        public virtual IStringArray ReportTemplates { get; set; }

        public virtual ITrackCancel TrackCancel { get; set; }

        public virtual IBoundaryInfoCollection BoundaryInfos { get; set; }

        public virtual string OutputFolder { get; set; }

        public FolderItemPath OutputItem { get; set; }

        public string ReportStyle { get; set; }

        public string[] ReportFormats { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Init runs inside the try, so validation errors also go through the cleanup.
        /// </summary>
        public virtual IStringArray Build()
        {
            try
            {
                Init();
                PerformanceUtilities.NeedCategory("ProfileReports");
                return BuildInternal();
            }
            catch
            {
                //Among outputFileNames there may be directories
                //They need to be passed through another method
                List<string> dirFilePaths = new List<string>();
                // Each folder is expanded into the files it directly contains, and the folders and
                // files are all passed to DeleteUncommonOutput.
                foreach (var p in m_outputFileNames)
                    if (Directory.Exists(p))
                        dirFilePaths.AddRange(Directory.GetFiles(p));

                m_outputFileNames.AddRange(dirFilePaths);

                ReportFrameworkUtilities.DeleteUncommonOutput(m_outputFileNames);

                throw;
            }
        }

        protected abstract IStringArray BuildInternal();

        protected virtual void Init()
        {
            Validate();
        }

        protected virtual void Validate()
        {
        }

        /// <summary>
        /// fields and isRequireds are parallel arrays; only fields flagged true must exist, and a
        /// null fields array skips the field checks.
        /// </summary>
        protected void ValidateFeatureClass(IFeatureClass fc, esriGeometryType requiredGeom, string[] fields, bool[] isRequireds)
        {
            if (fc.ShapeType != requiredGeom)
                throw new BAGPException(esriBACommonExceptions.IDS_EXCEPTION_INVALID_BOUNDARY_DATA_SOURCE);

            if (fields != null)
                for (int i = 0; i < fields.Length; i++)
                {
                    var field = fields[i];
                    if (isRequireds[i] && fc.FindField(field) < 0)
                        throw new BAGPException(esriBACommonExceptions.IDS_REQUIRED_FIELD_MISSING, null, field);
                }
        }

        protected void ValidateReportTemplates(IStringArray m_reportTemplates)
        {
            for (int i = 0; i < m_reportTemplates.Count; i++)
            {
                string templateId = m_reportTemplates.get_Element(i);
                // Online template names are not folders and are not checked here.
                if (!OnlineReportsBuilder.IsOnlineTemplateName(templateId))
                    ValidateReportTemplate(templateId);
            }
        }

        protected void ValidateReportTemplate(string reportTmplFolderPath)
        {
            // A folder whose template metadata can't be deserialized fails validation.
            if (ReportTemplateMetadata.Deserialize(reportTmplFolderPath) == null)
                throw new BAGPException(esriBACommonExceptions.IDS_EXCEPTION_INCORRECT_TEMPLATE_STRUCTURE);
        }

        /// <summary>
        /// A path without a root, such as a relative one, is reported as incorrect; one that makes
        /// Path.GetPathRoot throw ArgumentException is reported as invalid.
        /// </summary>
        protected void ValidatePath(string path)
        {
            try
            {
                if (Path.GetPathRoot(path).Length == 0)
                    throw new BAGPException(esriBACommonExceptions.IDS_EXCEPTION_INCORRECT_OUTPUT_PATH);
            }
            catch (ArgumentException)
            {
                throw new BAGPException(esriBACommonExceptions.IDS_EXCEPTION_INVALID_OUTPUT_PATH);
            }
        }

        #endregion Methods
    }
}
