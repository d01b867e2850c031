
using dalraRa.ReportingCoreBase;

namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// An item of the repository: the files it holds.
	/// </summary>
	public class FolderItem
	{
		public FileContainer Files { get; set; }
	}
}
