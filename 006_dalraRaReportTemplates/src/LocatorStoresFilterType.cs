namespace dalraRa.ReportTemplates
{
  //: Public enum for the LocateStores parameters.
  public enum LocatorStoresFilterType
  {
    /// <summary>
    /// All is the default value (0) that an unset field holds.
    /// </summary>
    All,
    ById,
    ByName,
    Selected
  }
}
