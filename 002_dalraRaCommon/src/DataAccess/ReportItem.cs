
using System.IO;
using BACommonInterfacesLib;
using dalraRa.ReportingCoreBase;

namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// A report of the repository: the folder of its files in the Reports folder of its project,
	/// with its metadata.xml.
	/// </summary>
	public class ReportItem : FolderItem, IBAReportItem, IBAFolderItem, IBAPersistentItem
	{
		private string m_path;

		public ReportItem(string path)
		{
			m_path = path;
			Files = new FileBasedFileContainer(path);
		}

		/// <summary>
		/// The report of the path: Root\workspace\project\Reports\item. Its folder is made when
		/// a file is written into it.
		/// </summary>
		public static FolderItem Open(IFolderItemPath path)
		{
			return new ReportItem(Path.Combine(Repository2.Root, path.Workspace, path.Project, RepositoryProject.ReportsFolderName, path.Item));
		}

		/// <summary>The item's name; setting it renames its folder.</summary>
		public string Name
		{
			get { return Path.GetFileName(m_path); }
			set
			{
				m_path = Rename(m_path, value);
				Files = new FileBasedFileContainer(m_path);
			}
		}

		public string ReportFolder
		{
			get { return m_path; }
		}

		/// <summary>The report's metadata (its metadata.xml), read anew.</summary>
		public object Metadata
		{
			get { return ReportMetadata.DeserializeFromFile(Path.Combine(m_path, ReportMetadata.FileName)); }
		}

		public string Title
		{
			get { return ((ReportMetadata)Metadata).Report.Title; }
		}

		/// <summary>The path of the report's file that its metadata names.</summary>
		public string ReportFilename
		{
			get { return Path.Combine(m_path, ((ReportMetadata)Metadata).Report.FileName ?? ""); }
		}

		/// <summary>Renames the folder within its parent folder; returns its new path.</summary>
		internal static string Rename(string path, string name)
		{
			string target = Path.Combine(Path.GetDirectoryName(path), name);
			Directory.Move(path, target);
			return target;
		}
	}
}
