/*
 * Asynchronously fetches report variables as string key-value pairs; the optional cancellation
 * token defaults to null.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
  public interface IVariablesService
  {
    Task<IEnumerable<KeyValuePair<string, string>>> GetReportVariables(CancellationToken? cancellationToken = null);
  }
}
