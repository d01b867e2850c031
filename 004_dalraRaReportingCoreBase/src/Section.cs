using System;
using System.Collections.Generic;
using System.Drawing;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A band of the report: an optional table and floating objects, with lines and page breaks
	/// around them. Heights are in twips.
	/// </summary>
	public class Section : StyledElement
	{
		/// <summary>
		/// The query whose records the section shows; "default" unless set.
		/// </summary>
		public static readonly ReportProperty QueryProperty = ReportProperty.Register("Query", typeof(string), typeof(Section), "default");

		public static readonly ReportProperty TableProperty = ReportProperty.Register("Table", typeof(Table), typeof(Section), null, PropertyOptions.Child);

		private ChildCollection<FloatingElement> objects;

		public Section()
		{
			objects = new ChildCollection<FloatingElement>(this);
			TopLineThickness = 20;
			BottomLineThickness = 20;
			TopLineColor = Color.Black;
			BottomLineColor = Color.Black;
		}

		public int Height { get; set; }

		public SectionType Type { get; set; }

		public int Level { get; set; }

		public string Query
		{
			get { return (string)GetValue(QueryProperty); }
			set { SetValue(QueryProperty, value); }
		}

		public bool PageBreakBefore { get; set; }

		public bool PageBreakAfter { get; set; }

		public bool Suppress { get; set; }

		public bool TopLine { get; set; }

		public bool BottomLine { get; set; }

		public int TopLineThickness { get; set; }

		public int BottomLineThickness { get; set; }

		public Color TopLineColor { get; set; }

		public Color BottomLineColor { get; set; }

		public Table Table
		{
			get { return (Table)GetValue(TableProperty); }
			set { SetValue(TableProperty, value); }
		}

		public ChildCollection<FloatingElement> Objects
		{
			get { return objects; }
		}

		/// <summary>
		/// The template the section belongs to, or null.
		/// </summary>
		public ReportTemplate ReportTemplate
		{
			get { return FindAncestor<ReportTemplate>(); }
		}

		/// <summary>
		/// Grows the height of a section so that its floating objects fit; a section being
		/// initialized is grown at EndInit. Other elements are left alone.
		/// </summary>
		public static void CoerceHeight(ReportElement element)
		{
			var section = element as Section;
			if (section == null || section.IsInitializing)
			{
				return;
			}
			foreach (var obj in section.objects)
			{
				section.Height = Math.Max(section.Height, obj.Top + obj.Height);
			}
		}

		public override void EndInit()
		{
			base.EndInit();
			CoerceHeight(this);
		}

		protected internal override IEnumerable<ReportElement> GetChildren()
		{
			foreach (var child in base.GetChildren())
			{
				yield return child;
			}
			foreach (var obj in objects)
			{
				yield return obj;
			}
		}

		public override ReportElement Clone()
		{
			var section = (Section)base.Clone();
			section.objects = new ChildCollection<FloatingElement>(section);
			section.objects.CloneFrom(objects);
			return section;
		}

		public override string ToString()
		{
			return Type + " (" + Level + ", " + Query + ")";
		}
	}
}
