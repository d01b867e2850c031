using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// A BDS reference as a template stores it: its text and, when known, its file. Two references
    /// with the same text and file are equal.
    /// </summary>
    public class BdsReference : IBdsReference
    {
        /// <summary>
        /// A reference by file; the file name is also its text.
        /// </summary>
        public BdsReference(string bdsFile)
            : this(bdsFile, bdsFile)
        {
        }

        public BdsReference(string text, string bdsFile)
        {
            Text = text;
            BdsFile = bdsFile;
        }

        public string Text { get; private set; }

        public string BdsFile { get; private set; }

        public IBdsHierarchyReference Hierarchy
        {
            get { return null; }
        }

        public ScriptLanguage ScriptLanguage
        {
            get { return ScriptLanguage.Unknown; }
        }

        public override bool Equals(object obj)
        {
            var other = obj as BdsReference;
            return other != null && other.Text == Text && other.BdsFile == BdsFile;
        }

        public override int GetHashCode()
        {
            return (Text ?? "").GetHashCode();
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
