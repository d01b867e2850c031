namespace dalraRa.ReportTemplates
{
  // Started using this enum for findinput and converttoinputs.
  public enum ShapeType
  {
    /// <summary>
    /// Any is the default value (0), so an unset field matches every shape.
    /// </summary>
    Any,
    Polygon,
    Point
  }
}
