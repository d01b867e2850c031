namespace dalraRa.ReportTemplates
{
  //: For the sum expressions.
  public enum SumType
  {
    /// <summary>
    /// Explicit numbers keep each member's value fixed even if the members are reordered.
    /// </summary>
    Sum = 0,
    Count = 1,
    Points = Sum,
    PointCount = Count
  }
}
