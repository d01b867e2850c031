namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// What a repository lists about a template: its id, type, category (or owner) and title.
  /// </summary>
  public class TemplateHeader
  {
    public TemplateHeader(string id, string type, string category, string title)
    {
      Id = new TemplateId(id);
      Type = type;
      Category = category;
      Title = title;
    }

    public TemplateId Id { get; private set; }
    public string Type { get; private set; }
    public string Category { get; private set; }
    public string Title { get; private set; }
  }
}
