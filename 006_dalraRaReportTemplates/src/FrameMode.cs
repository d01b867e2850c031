namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// How a map series frames its images: one frame per boundary, or one frame per value of the
  /// FrameBy field. The names of older versions are kept as aliases.
  /// </summary>
  public enum FrameMode
  {
    IndividualFeatures = 0,
    Multiple = IndividualFeatures,
    ByBoundary = IndividualFeatures,
    Grouped = 1,
    ByValue = Grouped,
    ByField = Grouped
  }
}
