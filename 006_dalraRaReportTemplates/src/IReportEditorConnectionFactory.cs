/*
 * Builds a ReportEditorConnection for a given mode; ShowEditorModeUI returns a mode or null.
 */
namespace dalraRa.ReportTemplates
{
  public interface IReportEditorConnectionFactory
  {
    ReportEditorConnection CreateConnection(ReportEditorConnection.ReportEditorMode mode);
    ReportEditorConnection.ReportEditorMode? ShowEditorModeUI();
  }
}
