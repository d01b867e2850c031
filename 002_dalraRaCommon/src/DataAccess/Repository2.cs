
using System;

namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// The repository of the product's projects and reports.
	/// </summary>
	public static class Repository2
	{
		public static RepositoryType Type
		{
			get { throw new NotImplementedException("The report repository comes with the report builders."); }
		}

		/// <summary>The folder of the repository.</summary>
		public static string Root
		{
			get { throw new NotImplementedException("The report repository comes with the report builders."); }
		}

		public static RepositoryWorkspaces Workspaces
		{
			get { throw new NotImplementedException("The report repository comes with the report builders."); }
		}
	}
}
