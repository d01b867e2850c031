using System;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// The services a template editor works against in one mode: the BDS service for demographic
  /// data and the data-collections service.
  /// </summary>
  public class ReportEditorConnection
  {
    public enum ReportEditorMode
    {
      Desktop,
      Online
    }

    private readonly IBdsService bdsService;
    private readonly IDataCollectionsService dataCollectionsService;

    public ReportEditorConnection(ReportEditorMode mode, IBdsService bdsService, IDataCollectionsService dataCollectionsService = null)
    {
      Mode = mode;
      this.bdsService = bdsService;
      this.dataCollectionsService = dataCollectionsService;
    }

    public ReportEditorMode Mode { get; private set; }

    /// <summary>
    /// Throws InvalidOperationException when the connection has no BDS service.
    /// </summary>
    public IBdsService GetBdsService()
    {
      if (bdsService == null)
        throw new InvalidOperationException("The connection has no BDS service");
      return bdsService;
    }

    /// <summary>
    /// Throws InvalidOperationException when the connection has no data-collections service.
    /// </summary>
    public IDataCollectionsService GetDataCollectionsService()
    {
      if (dataCollectionsService == null)
        throw new InvalidOperationException("The connection has no data-collections service");
      return dataCollectionsService;
    }
  }
}
