using System;
using System.IO;
using System.Text.RegularExpressions;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// Base of the writers that take the rendered sections page by page. The renderer calls
    /// StartSubreport once per template, StartNewPage at every page start and WriteSection for
    /// each rendered section; the measure pass calls the Measure* members instead, which do
    /// nothing unless a writer needs the layout before it writes.
    /// </summary>
    abstract class LayoutWriter
    {
        public ReportDataSource Data { get; set; }

        public IReportOutput Output { get; private set; }

        public virtual void Init(IReportOutput output)
        {
            this.Output = output;
        }

        /// <summary>
        /// Opens the output stream; the writer owns it from then on.
        /// </summary>
        protected Stream OpenOutput()
        {
            return Output.Open();
        }

        public abstract void Close();
        public abstract void StartNewPage();
        public abstract void StartSubreport(PageSetup pageSetup, int subreportIndex);
        public abstract void WriteSection(Section section);
        public abstract void WriteSkip(int height);

        public virtual void StartMeasureSubreport(PageSetup pageSetup, int subreportIndex)
        {
        }

        public virtual void MeasureSection(Section section)
        {
        }

        public virtual void MeasureSkip(int height)
        {
        }

        /// <summary>
        /// Makes a link address absolute: an address without a scheme, such as "www.site.com/a",
        /// is taken as a web address ("http://www.site.com/a"); null and empty stay as they are.
        /// </summary>
        public static string FixURL(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }
            url = url.Trim();
            if (url.StartsWith("\\\\") || (url.Length > 2 && url[1] == ':' && (url[2] == '\\' || url[2] == '/')))
            {
                // UNC and drive paths become file addresses
                return new Uri(url).AbsoluteUri;
            }
            if (Regex.IsMatch(url, "^[A-Za-z][A-Za-z0-9+.-]+:"))
            {
                return url;
            }
            return "http://" + url;
        }
    }
}
