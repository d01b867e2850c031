/*
 * Combines the reports of several builders into one stitched report in the chosen formats. Callers
 * fill Reports with builders, set TemplateName and optionally ReportFormats, and then call
 * BuildReport. BuildReport first renders any builder that has report metadata but is not yet
 * built, then passes all report and template metadata to the shared report generator.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;

using BAInterfaces;
using dalraRa.Common;


namespace dalraRa.ReportingRuntime
{
	[ComVisible(true)]
	[Guid("FA290F32-01ED-4ead-AB09-77483F0C8C5E")]
	[ClassInterface(ClassInterfaceType.None)]
	public class CRStitchReportBuilder: IStitchReportBuilder, IReportFormatOptions
    {
		IReportBuilders m_builders = new CRReportBuilders();
		string m_templateName;

        string[] m_reportFormats = ReportFormatDescriptions.DefaultReportFormats;

        public CRStitchReportBuilder()
		{
		}

		#region IStitchReportBuilder Members

		public void BuildReport(string folderPath, string reportFileName)
		{
			// Get template metadata
            IReportMetadata[] reportsMetadata = new IReportMetadata[m_builders.Count];
            IReportTemplateMetadata[] templatesMetadata = new IReportTemplateMetadata[m_builders.Count];

            // A builder without report metadata is not built. Its slot in reportsMetadata, and its
            // title, stay null, while its template metadata is still passed.
            for (int i = 0; i < m_builders.Count; i++)
            {
                var reportBuilder = m_builders[i];
                if (!(reportBuilder.IsReportCreated) && reportBuilder.ReportMetadata != null)
                {
                    reportBuilder.BuildReport();
                }
                reportsMetadata[i] = m_builders[i].ReportMetadata;
                templatesMetadata[i] = m_builders[i].ReportTemplateMetadata;
            }

			// Array index i pairs report metadata with template metadata from the same builder.
			// The report titles are the contents titles, so that a builder on the "Table of
			// Contents" template (one without a report folder) lists the others.
			ReportFrameworkUtilities.GenerateBaseReport(
			    folderPath,
                reportsMetadata,
                templatesMetadata, 
                TemplateName, 
                reportFileName,
				GlobalProperties.DefaultReportStyle, 
                reportsMetadata.Select(m => m == null ? null : m.Report.Title).ToList(),
                m_reportFormats);

            // Releasing the arrays and forcing collection lets the COM objects they referenced be
            // finalized before the method returns.
            reportsMetadata = null;
            templatesMetadata = null;
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
		}

		public IReportBuilders Reports
		{
			get{ return m_builders; }
		}

		public string TemplateName
		{
			get{ return m_templateName; }
			set{ m_templateName = value; }
		}

        public IReportFormatDescription GetFormatDescription(string sFormatName)
        {
            return ReportFormatDescriptions.GetFormatByName(sFormatName);
        }

        public IStringArray GetSupportedFormatNames()
        {
            IStringArray result = new StrArrayClass();
            // Lists the formats in SupportedFormatsForStitchReport rather than the single-report
            // list, each by its HtmlExtType.
            foreach (FormatDescription item in ReportFormatDescriptions.SupportedFormatsForStitchReport)
            {
                result.Add(item.HtmlExtType);
            }
            return result;
        }

        public IStringArray ReportFormats
        {
            set
            {
                // A null value keeps the current formats. The setter copies the elements, and the
                // getter returns a new copy each time.
                if (value == null) return;
                m_reportFormats = new string[value.Count];
                for (int i = 0; i < m_reportFormats.Length; i++)
                {
                    m_reportFormats[i] = value.get_Element(i);
                }
            }
            get
            {
                IStringArray result = new StrArrayClass();
                for (int i = 0; i < m_reportFormats.Length; i++)
                {
                    result.Add(m_reportFormats[i]);
                }
                return result;
            }
        }

	    #endregion
    }
}
