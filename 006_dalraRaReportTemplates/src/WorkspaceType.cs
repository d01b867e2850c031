namespace dalraRa.ReportTemplates
{
  //: For the RenumberPoints tool.
  public enum WorkspaceType
  {
    /// <summary>
    /// Explicit numbers keep each member's value fixed if the members are reordered.
    /// </summary>
    Shapefile = 0,
    MDB = 1,
    FGDB = 2,
    Personal = MDB,
    File = FGDB,
    SDE = 3
  }
}
