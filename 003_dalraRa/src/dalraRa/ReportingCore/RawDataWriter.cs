using System;
using System.IO;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// Base of the writers of formats without page layout: they get the template and its data
    /// and write everything in one Write call.
    /// </summary>
    abstract class RawDataWriter
    {
        private IReportOutput output;

        public ReportDataSource Data { get; set; }
        public ReportTemplate Template { get; set; }

        public void Init(IReportOutput output)
        {
            this.output = output;
        }

        protected Stream OpenOutput()
        {
            return output.Open();
        }

        public abstract void Write();
    }
}
