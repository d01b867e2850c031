using System.Threading.Tasks;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// A template folder that is already at hand: opening it gives the container itself.
  /// </summary>
  public class DirectContainerHandle : FileContainerHandle
  {
    private readonly FileContainer container;

    public DirectContainerHandle(FileContainer container)
    {
      this.container = container;
    }

    public override Task<FileContainer> Open()
    {
      return Task.FromResult(container);
    }
  }
}
