
using System.Collections.Generic;
using BACommonInterfacesLib;

namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// A workspace of the repository: the projects in its folder. As the desktop's repository it
	/// opens a project by its name.
	/// </summary>
	public class RepositoryWorkspace : IBARepository
	{
		private readonly string m_path;

		public RepositoryWorkspace(string path)
		{
			m_path = path;
		}

		/// <summary>The projects (sub-folders) of the workspace by name, in any case.</summary>
		public IDictionary<string, RepositoryProject> Projects
		{
			get { return RepositoryFolder.SubFolders(m_path, path => new RepositoryProject(path)); }
		}

		/// <summary>The project of the name; KeyNotFoundException when the workspace has none.</summary>
		public IBAProject GetProject(string name)
		{
			return Projects[name];
		}
	}
}
