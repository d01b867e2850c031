/*
 * String constants naming template kinds; as const fields, their values are compiled into callers.
 */
namespace dalraRa.ReportTemplates
{
  public static class TemplateTypes
  {
    public const string Standard = "Standard";

    public const string Blank = "Blank";
    public const string Fusion = "Fusion";
    public const string Custom = "Custom";
  }
}
