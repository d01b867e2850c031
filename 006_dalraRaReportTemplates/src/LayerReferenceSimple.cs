using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// A layer reference known only by its text; equal to another one with the same text.
    /// </summary>
    public class LayerReferenceSimple : ILayerReference
    {
        public string Text { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as LayerReferenceSimple;
            return other != null && other.Text == Text;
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
