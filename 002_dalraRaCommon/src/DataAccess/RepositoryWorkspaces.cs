
using System;

namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// The workspaces of the repository, by name; a workspace holds projects, a project folders.
	/// </summary>
	public class RepositoryWorkspaces
	{
		public RepositoryWorkspace this[string name]
		{
			get { throw new NotImplementedException("The report repository comes with the report builders."); }
		}
	}
}
