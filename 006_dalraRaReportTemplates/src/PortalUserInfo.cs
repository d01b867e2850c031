namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// The signed-in portal user, as a sharing service reports it.
  /// </summary>
  public class PortalUserInfo
  {
  }
}
