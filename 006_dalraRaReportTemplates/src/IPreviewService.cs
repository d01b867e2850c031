using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// Provides preview related functionality.
  /// </summary>
  public interface IPreviewService
  {
    /// <summary>
    /// Creates a preview from a <see cref="ReportTemplateEx"/>.
    /// </summary>
    /// <param name="template">Report Template</param>
    /// <param name="output">Report output to store the preview.</param>
    void CreatePreview(ReportTemplateEx template, IReportOutput output);
    /// <summary>
    /// Reads the fusion meta to figure out what kind of data the report requires.
    /// </summary>
    /// <param name="meta">Fusion meta.</param>
    /// <returns>Data source.</returns>
    ReportDataSource CalculatePreview(FusionReportMeta meta);
  }
}
