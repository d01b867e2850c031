using System.Text;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// UTF-8 without a byte order mark, for the metadata files.
    /// </summary>
    public static class UTF8
    {
        public static readonly Encoding NoBOM = new UTF8Encoding(false);
    }
}
