using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Files held in memory, by name (ignoring case). After Freeze no file can be written.
	/// </summary>
	[Serializable]
	public class InMemoryFileContainer : FileContainer
	{
		private Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		private bool frozen;

		public InMemoryFileContainer()
			: this("memory")
		{
		}

		public InMemoryFileContainer(string name)
		{
			this.name = name;
		}

		private readonly string name;

		public override string Name
		{
			get { return name; }
		}

		public override string[] Names
		{
			get { return files.Keys.ToArray(); }
		}

		public bool IsFrozen
		{
			get { return frozen; }
		}

		public void AddFile(string fileName, byte[] data)
		{
			CheckWritable();
			files[fileName] = data;
		}

		public void Freeze()
		{
			frozen = true;
		}

		public override bool Contains(string fileName)
		{
			return files.ContainsKey(fileName);
		}

		public override Stream OpenRead(string fileName)
		{
			byte[] data;
			if (!files.TryGetValue(fileName, out data))
			{
				throw new FileNotFoundException("No file '" + fileName + "' in " + name, fileName);
			}
			return new MemoryStream(data, false);
		}

		/// <summary>
		/// The file is stored when the returned stream is closed.
		/// </summary>
		public override Stream Create(string fileName)
		{
			CheckWritable();
			return new StoringStream(this, fileName);
		}

		/// <summary>
		/// A frozen container is returned as it is; otherwise a copy with the same files.
		/// </summary>
		public override FileContainer Clone()
		{
			if (frozen)
			{
				return this;
			}
			var clone = new InMemoryFileContainer(name);
			foreach (var pair in files)
			{
				clone.files.Add(pair.Key, pair.Value);
			}
			return clone;
		}

		private void CheckWritable()
		{
			if (frozen)
			{
				throw new InvalidOperationException("The file container is read-only");
			}
		}

		private sealed class StoringStream : MemoryStream
		{
			private readonly InMemoryFileContainer owner;
			private readonly string fileName;

			public StoringStream(InMemoryFileContainer owner, string fileName)
			{
				this.owner = owner;
				this.fileName = fileName;
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing && fileName != null)
				{
					owner.files[fileName] = ToArray();
				}
				base.Dispose(disposing);
			}
		}
	}
}
