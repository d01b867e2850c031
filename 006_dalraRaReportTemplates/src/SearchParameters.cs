namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// Narrows a search for shared templates; a null owner searches all owners.
  /// </summary>
  public class SearchParameters
  {
    public string Owner { get; set; }
  }
}
