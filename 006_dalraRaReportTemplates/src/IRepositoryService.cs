using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using dalraRa.ReportingCoreBase;
using System;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// Contract for listing, opening, creating and backing up report templates and data collections,
  /// and for the package open and save dialogs.
  /// </summary>
  public interface IRepositoryService
  {
    /// <summary>
    /// Retrieves the list of report templates which can be used to run report. The catalog IDs are not be prefixed with suffixes.
    /// </summary>
    /// <returns>All runnable templates.</returns>
    Task<IEnumerable<TemplateHeader>> GetRunnableTemplates(CancellationToken? cancellationToken = null);
    /// <summary>
    /// Every async member takes a nullable token that defaults to null, so callers may omit
    /// cancellation entirely.
    /// </summary>
    Task<TemplateId> GetDefaultTemplate(CancellationToken? cancellationToken = null);
    Task<FileContainerHandle> OpenBlankTemplate(CancellationToken? cancellationToken = null);
    Task<IEnumerable<TemplateHeader>> GetEditableTemplates(CancellationToken? cancellationToken = null);
    /// <summary>
    /// CreateTemplate and OpenTemplate both take a TemplateId and return a handle to a file
    /// container.
    /// </summary>
    Task<FileContainerHandle> CreateTemplate(TemplateId id, CancellationToken? cancellationToken = null);
    Task<FileContainerHandle> OpenTemplate(TemplateId id, CancellationToken? cancellationToken = null);
    /// <summary>
    /// Resolves to a bool, so callers can check for an existing template before calling
    /// CreateTemplate.
    /// </summary>
    Task<bool> TemplateExists(TemplateId id, CancellationToken? cancellationToken = null);
    /// <summary>
    /// Creates a backup template of the given template container.
    /// </summary>
    /// <param name="directory">The template container.</param>
    /// <returns>Catalog ID of the backup template file.</returns>
    Task<string> BackupTemplate(FileContainer directory, CancellationToken? cancellationToken = null);
    /// <summary>
    /// Data collection counterparts of the template members: list the editable ones, open one by
    /// id, create one by id.
    /// </summary>
    Task<IEnumerable<TemplateHeader>> GetEditableDCs(CancellationToken? cancellationToken = null);
    Task<FileContainerHandle> OpenDC(TemplateId id, CancellationToken? cancellationToken = null);
    Task<FileContainerHandle> CreateDC(TemplateId id, CancellationToken? cancellationToken = null);
    /// <summary>
    /// Open dialog to select the package to open.
    /// </summary>
    /// <param name="hwndOwner">handle of the dialog owerwindow</param>
    bool OpenPackDialog(IntPtr hwndOwner, out FileContainerHandle dirHandle, out string fileName);

    /// <summary>
    /// Open dialog to select the package to save.
    /// </summary>
    bool SavePackDialog(IntPtr hwndOwner, out FileContainerHandle dirHandle, out string fileName);
  }
}
