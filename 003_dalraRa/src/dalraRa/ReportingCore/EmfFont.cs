namespace dalraRa.ReportingCore
{
    /// <summary>
    /// A font of an EMF picture: Size in points, Angle in degrees counter-clockwise.
    /// </summary>
    public class EmfFont
    {
        public string Typeface { get; set; }

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public double Size { get; set; }

        public double Angle { get; set; }
    }
}
