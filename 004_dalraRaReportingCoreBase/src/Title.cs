/*
 * Holds a title's text and horizontal alignment; the constructor centres the alignment, which uses
 * the Windows Forms enum.
 */
using System.Windows.Forms;

namespace dalraRa.ReportingCoreBase
{
	public class Title : StyledElement
	{
		public Title()
		{
			Align = HorizontalAlignment.Center;
		}

		public string Text
		{
			get;
			set;
		}

		public HorizontalAlignment Align
		{
			get;
			set;
		}
	}
}
