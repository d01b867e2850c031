namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// The field types a fields parameter accepts.
  /// </summary>
  public enum FieldTypes
  {
    All = 0
  }
}
