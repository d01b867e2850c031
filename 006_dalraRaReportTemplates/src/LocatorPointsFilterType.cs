/*
 * Three ways to filter locator points: by distance, by count or by selection.
 */
namespace dalraRa.ReportTemplates
{
  public enum LocatorPointsFilterType
  {
    Distance,
    Count,
    Selected
  }
}
