
using System.Collections.Generic;
using System.IO;
using BACommonInterfacesLib;

namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// A project of the repository: the folders in its folder, one of them Reports.
	/// </summary>
	public class RepositoryProject : IBAProject
	{
		/// <summary>The name of the folder of the project's reports.</summary>
		public const string ReportsFolderName = "Reports";

		private readonly string m_path;

		public RepositoryProject(string path)
		{
			m_path = path;
		}

		/// <summary>The folders of the project by name, in any case.</summary>
		public IDictionary<string, RepositoryFolder> Folders
		{
			get { return RepositoryFolder.SubFolders(m_path, path => new RepositoryFolder(path)); }
		}

		/// <summary>The Reports folder of the project.</summary>
		public IBAFolder ReportsFolder
		{
			get { return new RepositoryFolder(Path.Combine(m_path, ReportsFolderName)); }
		}
	}
}
