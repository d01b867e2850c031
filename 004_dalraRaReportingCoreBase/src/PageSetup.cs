using System;
using System.Drawing.Printing;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Page size, orientation and margins, in twips. A named size gives its width and height,
	/// swapped in landscape; setting Width or Height makes the size Custom, whose width and height
	/// are used as they are.
	/// </summary>
	[Serializable]
	public class PageSetup
	{
		private PaperKind size = PaperKind.Letter;
		private int width;
		private int height;

		public PageSetup()
		{
			Margin = new Thick(566);
		}

		public PaperKind Size
		{
			get { return size; }
			set
			{
				if (value == PaperKind.Custom)
				{
					// Keeps the current page size as the custom one.
					int w = Width, h = Height;
					width = w;
					height = h;
				}
				size = value;
			}
		}

		public bool Landscape { get; set; }

		public Thick Margin { get; set; }

		public int Width
		{
			get
			{
				if (size == PaperKind.Custom)
				{
					return width;
				}
				return Landscape ? NamedHeight : NamedWidth;
			}
			set
			{
				Size = PaperKind.Custom;
				width = value;
			}
		}

		public int Height
		{
			get
			{
				if (size == PaperKind.Custom)
				{
					return height;
				}
				return Landscape ? NamedWidth : NamedHeight;
			}
			set
			{
				Size = PaperKind.Custom;
				height = value;
			}
		}

		private int NamedWidth
		{
			get
			{
				switch (size)
				{
					case PaperKind.A4: return 11906;
					case PaperKind.A3: return 16838;
					case PaperKind.Legal: return 12240;
					default: return 12240;
				}
			}
		}

		private int NamedHeight
		{
			get
			{
				switch (size)
				{
					case PaperKind.A4: return 16838;
					case PaperKind.A3: return 23811;
					case PaperKind.Legal: return 20160;
					default: return 15840;
				}
			}
		}

		public PageSetup Clone()
		{
			return (PageSetup)MemberwiseClone();
		}
	}
}
