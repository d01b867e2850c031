using System;
using System.IO;
using dalraRa.ReportingCoreBase;

namespace dalraRa.Tests.Templates
{
	/// <summary>
	/// A temporary folder for one test class, with copies of the sample templates of
	/// tests/data/templates: "datacollection" (metadata.xml in the DataCollection format) and
	/// "legacy" (report.xml, metadata.xml in the ReportTemplateMetadata format, calc_summs.bds).
	/// </summary>
	public class TemplateFolder : IDisposable
	{
		/// <summary>
		/// The template tests run one after another: the metadata model registers its types in
		/// static tables, lazily and without locks, as its single-threaded hosts do.
		/// </summary>
		public const string Collection = "Template metadata";

		public readonly string Root = Path.Combine(Path.GetTempPath(), "templates-" + Guid.NewGuid().ToString("N"));

		public static string DataPath(string name)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "templates", name);
		}

		/// <summary>
		/// A copy of the sample template folder under a new name.
		/// </summary>
		public FileBasedFileContainer Copy(string sample, string name)
		{
			var container = Folder(name);
			foreach (var file in Directory.GetFiles(DataPath(sample)))
				container.Copy(file, Path.GetFileName(file));
			return container;
		}

		public FileBasedFileContainer Folder(string name)
		{
			return new FileBasedFileContainer(Path.Combine(Root, name));
		}

		public string Text(FileContainer folder, string file)
		{
			return File.ReadAllText(Path.Combine(((FileBasedFileContainer)folder).Directory, file));
		}

		public void Dispose()
		{
			if (Directory.Exists(Root))
				Directory.Delete(Root, true);
		}
	}
}
