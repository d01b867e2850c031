namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// A calculator whose rows can be shown on a map: names the properties holding its layer and its
  /// union field.
  /// </summary>
  public interface IMappableCalculator
  {
    MetaProperty DetailsLayerProperty { get; }

    MetaProperty UnionByProperty { get; }
  }
}
