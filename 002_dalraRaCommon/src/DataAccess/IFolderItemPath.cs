
namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// The path of an item of the repository: workspace, project and item name.
	/// </summary>
	public interface IFolderItemPath
	{
		string Workspace { get; }
		string Project { get; }
		string Item { get; }
	}
}
