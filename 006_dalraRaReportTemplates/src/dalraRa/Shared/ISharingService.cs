using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using dalraRa.ReportTemplates;

namespace dalraRa.Shared
{
  /// <summary>
  /// Contract for listing, opening, sharing and updating shared templates and for reading portal
  /// user info.
  /// </summary>
  public interface ISharingService
  {
    /// <summary>
    /// searchParams defaults to null, so callers may omit both search parameters and cancellation.
    /// </summary>
    Task<IEnumerable<TemplateHeader>> GetSharedTemplatesAsync(SearchParameters searchParams = null, CancellationToken? cancellationToken = null);
    Task<FileContainerHandle> OpenSharedTemplateAsync(TemplateId id, CancellationToken? cancellationToken = null);
    /// <summary>
    /// Share a template
    /// </summary>
    /// <param name="containerHandle">handle to the template or dc</param>
    /// <param name="templateName">optional template name</param>
    /// <param name="shareParams">optional sharing parameters</param>
    /// <param name="cancellationToken">cancellation token</param>
    /// <returns>item id</returns>
    Task<string> ShareTemplateAsync(FileContainerHandle containerHandle, string templateName, ShareParameters shareParams = null, CancellationToken? cancellationToken = null);
    /// <summary>
    /// Takes both a container handle and a TemplateId and resolves to a bool.
    /// </summary>
    Task<bool> UpdateTemplateAsync(FileContainerHandle containerHandle, TemplateId id, CancellationToken? cancellationToken = null);
    Task<PortalUserInfo> GetUserInfoAsync(CancellationToken? cancellationToken = null);
    /// <summary>
    /// The only member here without a cancellation token parameter.
    /// </summary>
    Task<IEnumerable<string>> GetRestrictedNamesAsync();
  }
}
