using System.Threading.Tasks;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// A template folder that is opened on request, for example after a download.
  /// </summary>
  public abstract class FileContainerHandle
  {
    public abstract Task<FileContainer> Open();
  }
}
