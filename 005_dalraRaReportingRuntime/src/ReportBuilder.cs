/*
 * Collects report templates, outputs and a style that defaults to "Screen". Run validates these
 * settings and then passes the builder to an HtmlExtExecutor. Executor is the base for such
 * runners and keeps the builder they read from.
 */
using System;
using System.Collections.Generic;
using ARI = dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingRuntime
{
    public class ReportBuilder
    {
        public ReportBuilder()
        {
            Outputs = new List<ARI.IReportOutput>();
            Templates = new List<ReportInput>();
            this.ReportStyle = "Screen";
        }
        public String ReportStyle { get; set; }
        public List<ARI.IReportOutput> Outputs { get; private set; }
        public List<ReportInput> Templates { get; private set; }
        public void Run()
        {
            Validate();
            new HtmlExtExecutor(this).Run();
        }
        /// <summary>
        /// Throws InvalidOperationException at the first failed check, testing in order for no
        /// templates, no outputs, then any template that is not initialized.
        /// </summary>
        private void Validate()
        {
            if (Templates.Count == 0)
                throw new InvalidOperationException("No templates specified");
            if (Outputs.Count == 0)
                throw new InvalidOperationException("No outputs specified");
            foreach (var template in Templates)
            {
                if (!template.IsInitialized)
                    throw new InvalidOperationException("The report template is not specified");
            }
        }
        internal abstract class Executor
        {
            public abstract void Run();
            protected ReportBuilder Builder { get; private set; }

            public Executor(ReportBuilder builder)
            {
                this.Builder = builder;
            }
        }
    }
}
