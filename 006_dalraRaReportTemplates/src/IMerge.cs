/*
 * Contract for applying and reverting a merge, each taking an object array.
 */
namespace dalraRa.ReportTemplates
{
  public interface IMerge
  {
    void DoMerge(object[] dummy);
    void UndoMerge(object[] dummy);
  }
}
