using System.Drawing;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// A pen of an EMF picture; Width is in points.
    /// </summary>
    public class EmfPen
    {
        public Color Color { get; set; }

        public double Width { get; set; }
    }
}
