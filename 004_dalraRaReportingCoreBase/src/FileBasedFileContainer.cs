/*
 * A file container backed by a directory on disk; names map to files that sit directly inside that
 * directory. When the directory is missing, listing reports no files and lookups return false,
 * while creating a file makes the directory first. Clone returns the same instance, and equality
 * compares directory paths without regard to case.
 */
using System;
using System.IO;

namespace dalraRa.ReportingCoreBase
{
	[Serializable]
	public class FileBasedFileContainer : FileContainer, IDirectory
	{
		public FileBasedFileContainer(string directory)
		{
			// Null and empty paths both throw ArgumentNullException.
			if (string.IsNullOrEmpty(directory))
			{
				throw new ArgumentNullException("directory");
			}
			Directory = directory;
		}

		public string Directory
		{
			get;
			private set;
		}

		public override string Name
		{
			get { return Path.GetFileName(Directory); }
		}

		public override string[] Names
		{
			get
			{
				if (!System.IO.Directory.Exists(Directory))
				{
					return new string[0];
				}
				string[] fileNames = System.IO.Directory.GetFiles(Directory);
				string[] names = new string[fileNames.Length];
				for (int i = 0; i < fileNames.Length; i++)
				{
					// The full paths from GetFiles are cut down to bare file names, the form that
					// Contains and OpenRead take.
					names[i] = Path.GetFileName(fileNames[i]);
				}
				return names;
			}
		}

		public override FileContainer Clone()
		{
			return this;
		}

		public override bool Contains(string name)
		{
			if (!System.IO.Directory.Exists(Directory))
			{
				return false;
			}
			return File.Exists(Path.Combine(Directory, name));
		}

		public override Stream Create(string name)
		{
			if (!System.IO.Directory.Exists(Directory))
			{
				System.IO.Directory.CreateDirectory(Directory);
			}
			return File.Create(Path.Combine(Directory, name));
		}

		public override Stream OpenRead(string name)
		{
			return File.OpenRead(Path.Combine(Directory, name));
		}

		public override int GetHashCode()
		{
			// The hash ignores case and trailing backslashes, so "C:\Data\" and "C:\Data" hash
			// alike.
			return StringComparer.OrdinalIgnoreCase.GetHashCode(Directory.TrimEnd('\\'));
		}

		public override bool Equals(object obj)
		{
			FileBasedFileContainer container = obj as FileBasedFileContainer;
			if (container == null)
			{
				return false;
			}
			return StringComparer.OrdinalIgnoreCase.Equals(Directory, container.Directory);
		}

		public override string ToString()
		{
			return Directory;
		}
	}
}
