
using System;
using System.IO;

namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// The repository of the product's projects and reports: a folder (the global property
	/// RepositoryFolder, else "dalraRa Repository" in the user's documents) whose sub-folders are
	/// the workspaces, theirs the projects, theirs the project's folders (Reports, ...) and theirs
	/// the items.
	/// </summary>
	public static class Repository2
	{
		/// <summary>Always File: the repository keeps its items in folders.</summary>
		public static RepositoryType Type
		{
			get { return RepositoryType.File; }
		}

		/// <summary>The folder of the repository.</summary>
		public static string Root
		{
			get
			{
				return GlobalProperties.Get("RepositoryFolder",
					Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "dalraRa Repository"));
			}
		}

		public static RepositoryWorkspaces Workspaces
		{
			get { return new RepositoryWorkspaces(Root); }
		}
	}
}
