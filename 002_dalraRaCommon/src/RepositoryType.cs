namespace dalraRa.Common
{
	/// <summary>
	/// Where the repository keeps its items.
	/// </summary>
	public enum RepositoryType
	{
		File,
		Server
	}
}
