using System.Drawing;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// A solid brush of an EMF picture.
    /// </summary>
    public class EmfBrush
    {
        public Color Color { get; set; }
    }
}
