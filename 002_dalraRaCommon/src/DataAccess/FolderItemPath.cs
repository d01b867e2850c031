
namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// The path of an item of the repository.
	/// </summary>
	public class FolderItemPath : IFolderItemPath
	{
		public string Workspace { get; set; }
		public string Project { get; set; }
		public string Item { get; set; }

		public FolderItemPath Clone()
		{
			return (FolderItemPath)MemberwiseClone();
		}
	}
}
