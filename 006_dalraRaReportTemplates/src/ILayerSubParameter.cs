namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// A parameter that depends on the layer parameter it names.
  /// </summary>
  public interface ILayerSubParameter
  {
    string LayerParameter { get; set; }
  }
}
