
using System;
using System.Collections.Generic;
using System.IO;
using BACommonInterfacesLib;

namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// A folder of a repository project; its items are its sub-folders (a report is the folder
	/// of its files).
	/// </summary>
	public class RepositoryFolder : IBAFolder
	{
		private string m_path;

		public RepositoryFolder(string path)
		{
			m_path = path;
		}

		public string Path
		{
			get { return m_path; }
		}

		/// <summary>The folder's name; setting it renames the folder on disk.</summary>
		public string Name
		{
			get { return System.IO.Path.GetFileName(m_path); }
			set { m_path = ReportItem.Rename(m_path, value); }
		}

		/// <summary>The name, or the name with _1, _2, ..., that no item of the folder has.</summary>
		public string GetUnusedItemName(string name)
		{
			return System.IO.Path.GetFileName(IOUtilities.GetFreeFilename(m_path, name));
		}

		/// <summary>The report of the name, or null; type is not looked at (every item is a report).</summary>
		public object GetItem(string name, string type)
		{
			string path = System.IO.Path.Combine(m_path, name);
			return Directory.Exists(path) ? new ReportItem(path) : null;
		}

		/// <summary>Deletes the item of the name with all its files; DirectoryNotFoundException when there is none.</summary>
		public void DeleteItem(string name, string type)
		{
			Directory.Delete(System.IO.Path.Combine(m_path, name), true);
		}

		/// <summary>The folder's path; KeyNotFoundException when it does not exist.</summary>
		internal static string Existing(string path)
		{
			if (!Directory.Exists(path))
			{
				throw new KeyNotFoundException("The repository has no folder " + path + ".");
			}
			return path;
		}

		/// <summary>The sub-folders of the folder (none when it does not exist) by name, in any case.</summary>
		internal static IDictionary<string, T> SubFolders<T>(string path, Func<string, T> create)
		{
			var result = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
			if (Directory.Exists(path))
			{
				foreach (string folder in Directory.GetDirectories(path))
				{
					result[System.IO.Path.GetFileName(folder)] = create(folder);
				}
			}
			return result;
		}
	}
}
