
using System;
using System.IO;

namespace dalraRa.Common
{
	/// <summary>
	/// A new folder for temporary files, deleted with what it holds on Dispose.
	/// </summary>
	public class TempDirectory : IDisposable
	{
		/// <summary>A new folder in the folder given (the system's temporary folder when it is empty).</summary>
		public TempDirectory(string baseDirectory)
		{
			string parent = string.IsNullOrEmpty(baseDirectory) ? System.IO.Path.GetTempPath() : baseDirectory;
			Path = System.IO.Path.Combine(parent, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path);
		}

		/// <summary>
		/// A new folder in the system's temporary folder; with clear set, the folders that earlier
		/// TempDirectory objects left there are deleted first.
		/// </summary>
		public TempDirectory(bool clear)
			: this(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dalraRa"))
		{
			if (clear)
			{
				foreach (string old in Directory.GetDirectories(System.IO.Path.GetDirectoryName(Path)))
				{
					if (old != Path)
					{
						try { Directory.Delete(old, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
					}
				}
			}
		}

		public string Path { get; private set; }

		public void Dispose()
		{
			if (Directory.Exists(Path))
			{
				Directory.Delete(Path, true);
			}
		}
	}
}
