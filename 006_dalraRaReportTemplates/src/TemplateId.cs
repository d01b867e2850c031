namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// Identifies a template or data collection in a repository.
  /// </summary>
  public class TemplateId
  {
    public TemplateId(string name)
    {
      Name = name;
    }

    public string Name { get; private set; }

    public override string ToString()
    {
      return Name;
    }
  }
}
