
using System;

namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// A report of the repository.
	/// </summary>
	public static class ReportItem
	{
		/// <summary>The item of the path.</summary>
		public static FolderItem Open(IFolderItemPath path)
		{
			throw new NotImplementedException("The report repository comes with the report builders.");
		}
	}
}
