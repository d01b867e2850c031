
using System.Collections.Generic;
using System.IO;

namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// The workspaces of the repository, by name; a workspace holds projects, a project folders.
	/// </summary>
	public class RepositoryWorkspaces
	{
		private readonly string m_root;

		public RepositoryWorkspaces(string root)
		{
			m_root = root;
		}

		/// <summary>The workspace of the name; KeyNotFoundException when the repository has no such folder.</summary>
		public RepositoryWorkspace this[string name]
		{
			get { return new RepositoryWorkspace(RepositoryFolder.Existing(Path.Combine(m_root, name))); }
		}
	}
}
