/*
 * A value type carrying one settable boolean, RecoveredFields, and no other state.
 */
namespace dalraRa.ReportTemplates {
  public struct LoadResult {
    public bool RecoveredFields { get; set; }
  }
}
