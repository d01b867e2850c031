namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// A calculator that holds calculated fields besides its plain ones.
  /// </summary>
  public interface ICalculatedFields
  {
    FieldCollection CalculatedFields { get; }
  }
}
