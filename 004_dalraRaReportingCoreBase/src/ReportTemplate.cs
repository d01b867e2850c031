using System;
using System.Collections.Generic;
using System.Linq;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A report template: page setup, the queries that select its data and its sections. It is
	/// kept as report.xml (HTMLextReader, HTMLextWriter).
	/// </summary>
	public class ReportTemplate : StyledElement
	{
		public static readonly Version CurrentVersion = new Version(10, 1);

		public static readonly ReportProperty VersionProperty = ReportProperty.Register("Version", typeof(Version), typeof(ReportTemplate), CurrentVersion);

		/// <summary>
		/// Line height as a multiple of the font's line spacing.
		/// </summary>
		public static readonly ReportProperty LineSpacingProperty = ReportProperty.Register("LineSpacing", typeof(float), typeof(ReportTemplate), 1f, PropertyOptions.Inherits);

		/// <summary>
		/// The view style the template is rendered in (ReportTemplateInfo.Style); not saved.
		/// </summary>
		public static readonly ReportProperty ViewStyleProperty = ReportProperty.Register("ViewStyle", typeof(string), typeof(ReportTemplate), null, PropertyOptions.Inherits);

		private ChildCollection<Section> sections;
		private List<ReportDataQuery> queries = new List<ReportDataQuery>();
		private PageSetup pageSetup = new PageSetup();

		public ReportTemplate()
		{
			sections = new ChildCollection<Section>(this);
		}

		public IList<Section> Sections
		{
			get { return sections; }
		}

		public List<ReportDataQuery> Queries
		{
			get { return queries; }
		}

		public Version Version
		{
			get { return (Version)GetValue(VersionProperty); }
			set { SetValue(VersionProperty, value ?? CurrentVersion); }
		}

		public string MainTable { get; set; }

		public PageSetup PageSetup
		{
			get { return pageSetup; }
			set { pageSetup = value ?? new PageSetup(); }
		}

		public CompatibilityFlags Compatibility { get; set; }

		public float LineSpacing
		{
			get { return (float)GetValue(LineSpacingProperty); }
			set { SetValue(LineSpacingProperty, value); }
		}

		public string ViewStyle
		{
			get { return (string)GetValue(ViewStyleProperty); }
			set { SetValue(ViewStyleProperty, value); }
		}

		/// <summary>
		/// The width between the page margins, in twips.
		/// </summary>
		public int Width
		{
			get { return PageSetup.Width - PageSetup.Margin.Left - PageSetup.Margin.Right; }
		}

		/// <summary>
		/// Reads report.xml from the directory.
		/// </summary>
		public virtual void Load(FileContainer directory)
		{
			new HTMLextReader(directory).Load(this);
		}

		/// <summary>
		/// Writes report.xml and the files it refers to into the folder.
		/// </summary>
		public virtual void Save(string path)
		{
			Save(new FileBasedFileContainer(path));
		}

		public virtual void Save(FileContainer directory)
		{
			new HTMLextWriter(directory).Write(this);
		}

		/// <summary>
		/// Drops what cannot be saved: content of cells covered by merged cells and floating
		/// objects without a file.
		/// </summary>
		public virtual void Purge()
		{
			foreach (var table in TreeHelper.GetChildrenRecursively<Table>(this).ToArray())
			{
				for (int r = 0; r < table.RowCount; r++)
				{
					for (int c = 0; c < table.ColumnCount; c++)
					{
						if (table.GetMergeState(c, r) == MergeState.Dependent)
						{
							table[c, r].Content = null;
						}
					}
				}
			}
			foreach (var section in sections)
			{
				foreach (var obj in section.Objects.OfType<ExternalObject>().Where(o => o.Source == null).ToArray())
				{
					section.Objects.Remove(obj);
				}
			}
		}

		protected internal override IEnumerable<ReportElement> GetChildren()
		{
			foreach (var child in base.GetChildren())
			{
				yield return child;
			}
			foreach (var section in sections)
			{
				yield return section;
			}
		}

		public override ReportElement Clone()
		{
			var template = (ReportTemplate)base.Clone();
			template.sections = new ChildCollection<Section>(template);
			template.sections.CloneFrom(sections);
			template.queries = queries.Select(q => q.Clone()).ToList();
			template.pageSetup = pageSetup.Clone();
			return template;
		}
	}
}
