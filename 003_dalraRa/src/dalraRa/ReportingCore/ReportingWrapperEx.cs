/*
 * Builds several reports in one output, each with its own template and data containers held in
 * rti_list. Files go to a report by index, or through AddFile to the last report in the list. If a
 * TOC template path was set, CreateReport puts a table-of-contents entry at the front. After
 * rendering the list always resets, so one instance can run a fresh sequence of calls.
 */
using dalraRa.ReportingCore;
using dalraRa.ReportingCoreBase;
using System;
using System.Collections.Generic;
using System.IO;

namespace dalraRa.ReportingCore
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("AADBC8E3-7288-4502-8659-C73B48BF9548")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class ReportingWrapperEx : CommonFuncs, IReportingWrapper2, IReportingWrapper
    {
        /// <summary>
        /// Empty means no table of contents. AddTOC sets it and Reset clears it.
        /// </summary>
        public string path_toc_template { get; private set; }

        List<ReportTemplateInfo> rti_list;

        public ReportingWrapperEx()
            : base()
        {
            rti_list = new List<ReportTemplateInfo>();
            path_toc_template = "";
        }

        public void Reset()
        {
            rti_list.Clear();
            path_toc_template = "";
        }

        public int AddReport()
        {
            int report_idx = -1;

            // The new report's index is the count before Add. For example, with two reports
            // already present it returns 2.
            report_idx = rti_list.Count;
            try
            {
                rti_list.Add(new ReportTemplateInfo());
                rti_list[report_idx].TemplateDirectory =
                    new InMemoryFileContainer();
                rti_list[report_idx].DataDirectory =
                    new InMemoryFileContainer();
            }
            catch (Exception ex)
            {
                report_idx = -1;
                throw ex;
            }

            return report_idx;
        }

        public void InsertReport(int idx)
        {
            // Each inserted report gets empty containers, the same as one from AddReport. Indexes
            // returned earlier for reports at or after idx move up by one.
            rti_list.Insert(idx, new ReportTemplateInfo());
            rti_list[idx].TemplateDirectory =
                new InMemoryFileContainer();
            rti_list[idx].DataDirectory =
                new InMemoryFileContainer();
        }

        public void AddFileAt(int idx, string fileName, byte[] file, FileType fileType)
        {
            switch (fileType)
            {
                case FileType.Static:
                    (rti_list[idx].TemplateDirectory as InMemoryFileContainer).AddFile(fileName, file);
                    break;
                case FileType.Dynamic:
                    (rti_list[idx].DataDirectory as InMemoryFileContainer).AddFile(fileName, file);
                    break;
            }
        }

        public void AddTitleAt(int idx, string TOCTitle)
        {
            rti_list[idx].TocTitle = TOCTitle;
        }

        public void AddTOC(string pathToTemplate)
        {
            path_toc_template = pathToTemplate;
        }

        public void AddFile(string fileName, byte[] file, FileType fileType)
        {
            int report_idx = -1;
            // With no reports yet, one is created. Otherwise the file goes to the last report by
            // position, not to the one added most recently. After AddReport (0), AddReport (1) and
            // InsertReport(0), it goes to index 2.
            if (rti_list.Count <= 0)
            {
                report_idx = AddReport();
            }
            else
            {
                report_idx = rti_list.Count - 1;
            }
            AddFileAt(report_idx, fileName, file, fileType);
        }

        public byte[] CreateReport(string reportFormat)
        {
            // Stays null when no report was added. The list is still reset in that case.
            byte[] ret_val = null;
            if (rti_list.Count > 0)
            {
                // Freeze containers
                foreach (ReportTemplateInfo rti_tmp in rti_list)
                {
                    (rti_tmp.TemplateDirectory as InMemoryFileContainer).Freeze();
                    (rti_tmp.DataDirectory as InMemoryFileContainer).Freeze();
                }

                // Insert TOC
                if (path_toc_template.Length > 0)
                {
                    // Every content report is flagged for the TOC before the TOC entry goes in, so
                    // the entry itself is not flagged.
                    foreach (ReportTemplateInfo rti_tmp in rti_list)
                    {
                        rti_tmp.IncludeIntoToc = true;
                    }

                    rti_list.Insert(0, new ReportTemplateInfo());
                    rti_list[0].IsToc = true;
                    // Only the TOC entry reads its template from disk. It has no data directory
                    // set.
                    rti_list[0].TemplateDirectory =
                        new FileBasedFileContainer(path_toc_template);
                }

                MemoryOutput memoryOutput = new MemoryOutput(reportFormat);
                Renderer.CreateReport(rti_list.ToArray(), new IReportOutput[] { memoryOutput });

                int outLenth = System.Convert.ToInt32(memoryOutput.ms.Length);
                ret_val = new byte[outLenth];
                memoryOutput.ms.Seek(0, SeekOrigin.Begin);
                memoryOutput.ms.Read(ret_val, 0, outLenth);

                memoryOutput.ms.CloseEx();
            }
            // Clears reports, containers and the TOC path, so the next report starts from scratch.
            Reset();
            return ret_val;
        }

        public void put_ViewStyle(string style)
        {
            // The style goes only to reports already in the list. Reports added after this call
            // don't get it.
            foreach (ReportTemplateInfo rti_tmp in rti_list)
            {
                rti_tmp.Style = style;
            }
        }
    }
}
