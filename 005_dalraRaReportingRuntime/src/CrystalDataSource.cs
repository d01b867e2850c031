/*
 * Gives a Crystal report a folder for its data tables and records which tables it wrote there. One
 * OnSetLocation overload sets DirectoryString, and Save then passes the stored template metadata
 * and that folder to SaveITables. Until a location is set, DirectoryString is null.
 */
using ESRI.ArcGIS.Geodatabase;
using System.IO;

namespace dalraRa.ReportingRuntime
{
	internal class CrystalDataSource : DesktopReportDataSource
	{
		public CrystalDataSource(dalraRa.Common.ReportTemplateMetadata templateMeta)
			: base()
		{
			this.templateMeta = templateMeta;
		}

		public override void Save()
		{
			// The tables returned by SaveITables are kept in CreatedTables so later code can reach
			// them.
			this.CreatedTables = SaveITables(templateMeta, DirectoryString, true);
		}

		private dalraRa.Common.ReportTemplateMetadata templateMeta;
		public string DirectoryString { get; private set; }
		public ITable[] CreatedTables { get; private set; }

		protected override void OnSetLocation(dalraRa.Common.DataAccess.IFolderItemPath path, string subdirectory)
		{
			switch (dalraRa.Common.DataAccess.Repository2.Type)
			{
				case dalraRa.Common.RepositoryType.File:
					// In a file repository the folder is
					// Root\Workspace\Project\Reports\Item\subdirectory; any other repository type
					// throws NotSupportedException.
					DirectoryString = Path.Combine(dalraRa.Common.DataAccess.Repository2.Root, path.Workspace + "\\" + path.Project + "\\Reports\\" + path.Item + "\\" + subdirectory);
					break;
				default:
					throw new System.NotSupportedException("Cannot create Crystal Report data source in the repository");
			}
		}

		protected override void OnSetLocation(string directory)
		{
			DirectoryString = directory;
		}
	}
}
