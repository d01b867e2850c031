namespace dalraRa.ReportTemplates
{
  //: Public enum for the RenumberPoints and ClipLayer  tools.
  public enum LayerType
  {
    /// <summary>
    /// None is the default value (0) that an unset field holds.
    /// </summary>
    None,
    Boundaries,
    Stores,
    Customers
  }
}
