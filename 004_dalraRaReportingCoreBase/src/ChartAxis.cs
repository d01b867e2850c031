/*
 * Describes one chart axis: label angle and title go through registered report properties, while
 * placement, ticks and gridline flags are plain auto-properties; Clone copies the axis with its
 * own title.
 */
using System.Windows;

namespace dalraRa.ReportingCoreBase
{
	public class ChartAxis : StyledElement
	{ 
		public static ReportProperty LabelsAngleProperty;
		public static ReportProperty TitleProperty;

        static ChartAxis()
		{
			var t = typeof( ChartAxis);
            // Registered once for the type, so reading LabelsAngle before any set yields the
            // default 0.
            LabelsAngleProperty = ReportProperty.Register("LabelsAngle", typeof(int), t, 0);
            TitleProperty = ReportProperty.Register("Title", typeof( Title), t, null, PropertyOptions.Child);
		}

		public ChartAxis()
		{
			Placement = AxisPlacement.Default;

			Ticks = true;

            // Overrides the registered null default, so every new axis starts with an empty Title.
            Title = new Title();
		}


        public int LabelsAngle
        {
            get { return (int)GetValue(LabelsAngleProperty); }
            set { SetValue(LabelsAngleProperty, value); }
        }

        public AxisPlacement Placement
        {
            get;
            set;
        }

        public bool Ticks
        {
            get;
            set;
        }

        public Title Title
        {
            get { return (Title)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }            
        }

        public bool Gridlines
        {
            get;
            set;
        }

        public bool GridlinesCentered
        {
            get;
            set;
        }

		#region ReportElement

		public override ReportElement Clone() 
        {
			var axis = (ChartAxis)base.Clone();
			// Gives the copy the result of Title.Clone(), so the two axes do not share one Title
			// object.
			axis.Title = (Title)Title.Clone();
			return axis;
		}

		#endregion
	}
}
