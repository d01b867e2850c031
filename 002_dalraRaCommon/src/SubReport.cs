
namespace dalraRa.Common
{
	/// <summary>
	/// A report of a segmentation study.
	/// </summary>
	public class SubReport
	{
		public string Title { get; set; }

		public string FolderName { get; set; }
	}
}
