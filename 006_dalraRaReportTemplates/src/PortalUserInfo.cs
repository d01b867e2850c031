namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// The signed-in portal user, as a sharing service reports it.
  /// </summary>
  public class PortalUserInfo
  {
    public string Username { get; set; }
    public string FullName { get; set; }
    /// <summary>The level of the user's account: "1" may only view, "2" may also create and share.</summary>
    public string Level { get; set; }
    public string Role { get; set; }
  }
}
