namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// The standard field a fields parameter stands for.
  /// </summary>
  public enum FieldRole
  {
    None = 0,
    AreaId = 1,
    StoreId = 2
  }
}
