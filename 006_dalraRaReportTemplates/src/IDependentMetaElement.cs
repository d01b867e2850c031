namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// An element that refers to other elements of its list by name; a rename of one of them is
  /// passed on through UpdateReference.
  /// </summary>
  public interface IDependentMetaElement
  {
    string[] References { get; }

    void UpdateReference(string oldName, string newName);
  }
}
