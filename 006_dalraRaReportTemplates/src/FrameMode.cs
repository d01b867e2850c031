namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// How a map series frames its images: one frame per boundary, or one frame per value of the
  /// FrameBy field. The names of older versions are kept as aliases.
  /// </summary>
  /// <remarks>
  /// The names are declared in an order for which ToString, which the metadata writer uses, gives
  /// IndividualFeatures and Grouped under Mono.
  /// </remarks>
  public enum FrameMode
  {
    Multiple = 0,
    IndividualFeatures = Multiple,
    ByBoundary = Multiple,
    ByValue = 1,
    Grouped = ByValue,
    ByField = ByValue
  }
}
