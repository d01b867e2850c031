/*
 * Abstract store of named files. Subclasses supply listing, lookup, create and open-read streams.
 * The base class builds whole-file copy, read, write and free-name helpers on top of those. Copies
 * read the whole source into memory, then write it through Create. The == and != operators go
 * through object.Equals, so a subclass that overrides Equals, as the directory-based one does,
 * gets value comparison with ==.
 */
using System;
using System.IO;

namespace dalraRa.ReportingCoreBase
{
	[Serializable]
	public abstract class FileContainer : ICloneable
	{
		public abstract string Name
		{
			get;
		}

		public abstract string[] Names
		{
			get;
		}

		public abstract bool Contains(string name);
		public abstract Stream Create(string name);
		public abstract Stream OpenRead(string name);
		public abstract FileContainer Clone();

		/// <summary>
		/// Copies a file from a path on disk into this container under targetName, replacing any
		/// file already created there by Create.
		/// </summary>
		public void Copy(string sourcePath, string targetName)
		{
			WriteAllBytes(targetName, File.ReadAllBytes(sourcePath));
		}

		public virtual void Copy(FileContainer sourceDirectory, string sourceFileName, string targetName)
		{
			WriteAllBytes(targetName, sourceDirectory.ReadAllBytes(sourceFileName));
		}

		/// <summary>
		/// Tries the base name first, then numbered variants starting at 2. If "a.txt" is taken, it
		/// tries "a (2).txt", then "a (3).txt", and keeps looping until Contains returns false.
		/// </summary>
		public string GetFreeName(string baseName)
		{
			if (!Contains(baseName))
			{
				return baseName;
			}
			string ext = Path.GetExtension(baseName);
			string name = Path.GetFileNameWithoutExtension(baseName);
			for (int i = 2; ; i++)
			{
				string newName = string.Format("{0} ({1})", name, i) + ext;
				if (!Contains(newName))
				{
					return newName;
				}
			}
		}

		public byte[] ReadAllBytes(string name)
		{
			byte[] buffer;
			using (Stream stream = OpenRead(name))
			{
				int offset = 0;
				// Needs a stream that reports its length, and the cast to int limits files to int
				// range.
				int length = (int)stream.Length;
				buffer = new byte[length];
				while (length > 0)
				{
					// Read may return fewer bytes than asked, hence the loop. A zero-byte read
					// before the expected length is reached throws EndOfStreamException.
					int bytes = stream.Read(buffer, offset, length);
					if (bytes == 0)
					{
						throw new EndOfStreamException();
					}
					offset += bytes;
					length -= bytes;
				}
			}
			return buffer;
		}

		public void WriteAllBytes(string name, byte[] data)
		{
			using (Stream stream = Create(name))
			{
				stream.Write(data, 0, data.Length);
			}
		}

		public static bool operator ==(FileContainer left, FileContainer right)
		{
			// object.Equals handles null on either side, so comparing with null does not throw.
			return object.Equals(left, right);
		}

		public static bool operator !=(FileContainer left, FileContainer right)
		{
			return !object.Equals(left, right);
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		object ICloneable.Clone()
		{
			return Clone();
		}
	}
}
