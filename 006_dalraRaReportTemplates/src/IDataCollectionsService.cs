using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// Catalogue of data collections: the standard variables, the custom collections and the
  /// variables of chosen custom collections.
  /// </summary>
  public interface IDataCollectionsService
  {
    Task<IEnumerable<IDataCollectionVariable>> GetStandardVariablesAsync(CancellationToken? cancellationToken = null);
    Task<IEnumerable<IDataCollectionInfo>> GetCustomDataCollectionsAsync(CancellationToken? cancellationToken = null);
    /// <summary>
    /// The variables of the custom collections with the given IDs, in one list.
    /// </summary>
    Task<IEnumerable<IDataCollectionVariable>> GetCustomVariablesFlattenedAsync(IEnumerable<string> dataCollectionIds, CancellationToken? cancellationToken = null);
  }
}
