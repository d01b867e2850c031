/*
 * Describes a report output by its format and a folder path in the repository; Open throws
 * NotSupportedException, so this output can't be written to as a stream.
 */
using System;
using dalraRa.ReportingCoreBase;
using dalraRa.Common.DataAccess;

namespace dalraRa.ReportingRuntime
{
    public class RepositoryOutput : IReportOutput
    {
        public String Format { get; set; }
        public IFolderItemPath Path { get; set; }
        #region IReportOutput Members


        public System.IO.Stream Open()
        {
            throw new NotSupportedException();
        }


        #endregion
    }
}
