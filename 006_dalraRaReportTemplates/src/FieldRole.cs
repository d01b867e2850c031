namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// The standard field a fields parameter stands for. Fields parameters of different roles are
  /// different parameters when templates are merged.
  /// </summary>
  public enum FieldRole
  {
    None = 0,
    AreaId = 1,
    StoreId = 2,
    AreaDesc = 3,
    RingId = 4,
    StoreName = 5,
    Header1 = 6,
    Header2 = 7
  }
}
