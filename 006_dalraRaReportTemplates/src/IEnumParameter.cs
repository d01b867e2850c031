namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// A parameter with an enumerated value; gives the display name of a value.
  /// </summary>
  public interface IEnumParameter
  {
    string GetValueAlias(object value);
  }
}
