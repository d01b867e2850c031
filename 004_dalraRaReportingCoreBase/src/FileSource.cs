using System;
using System.IO;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A file in a file container, such as an image a template shows. Two sources are equal when
	/// they name the same file (ignoring case) in equal containers.
	/// </summary>
	[Serializable]
	public sealed class FileSource : IEquatable<FileSource>
	{
		private FileSource(FileContainer directory, string fileName)
		{
			Directory = directory;
			FileName = fileName;
		}

		public FileContainer Directory { get; private set; }

		public string FileName { get; private set; }

		public static FileSource Create(FileContainer directory, string fileName)
		{
			if (directory == null)
			{
				throw new ArgumentNullException("directory");
			}
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentNullException("fileName");
			}
			return new FileSource(directory, fileName);
		}

		/// <summary>
		/// A file on disk.
		/// </summary>
		public static FileSource Create(string path)
		{
			path = System.IO.Path.GetFullPath(path);
			return Create(new FileBasedFileContainer(System.IO.Path.GetDirectoryName(path)), System.IO.Path.GetFileName(path));
		}

		/// <summary>
		/// A file held in memory.
		/// </summary>
		public static FileSource Create(string fileName, byte[] data)
		{
			var container = new InMemoryFileContainer();
			container.AddFile(fileName, data);
			container.Freeze();
			return Create(container, fileName);
		}

		public Stream OpenRead()
		{
			return Directory.OpenRead(FileName);
		}

		public byte[] ReadAllBytes()
		{
			return Directory.ReadAllBytes(FileName);
		}

		public bool Equals(FileSource other)
		{
			return !ReferenceEquals(other, null) && StringComparer.OrdinalIgnoreCase.Equals(FileName, other.FileName) && Directory == other.Directory;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as FileSource);
		}

		public override int GetHashCode()
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode(FileName) ^ Directory.GetHashCode();
		}

		/// <summary>
		/// The full path for a file on disk, else the container's name and the file name.
		/// </summary>
		public override string ToString()
		{
			var folder = Directory as IDirectory;
			if (folder != null)
			{
				return System.IO.Path.Combine(folder.Directory, FileName);
			}
			return Directory.Name + "/" + FileName;
		}
	}
}
