/*
 * Visibility choices for a parameter, with implicit values Visible 0, Auto 1 and Hidden 2.
 */
namespace dalraRa.ReportTemplates
{
  public enum ParameterVisibility
  {
    Visible,
    Auto,
    Hidden
  }
}
