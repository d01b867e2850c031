/*
 * Abstract content that is positioned freely. Left, top, width and height are registered int
 * report properties that default to 0. Only Top carries a change callback, which asks Section to
 * re-coerce the parent's height whenever the top value changes.
 */
using System;

namespace dalraRa.ReportingCoreBase
{
	public abstract class FloatingElement : Content
	{
		public static readonly ReportProperty HeightProperty;

		public static readonly ReportProperty WidthProperty;

		public static readonly ReportProperty LeftProperty;

		public static readonly ReportProperty TopProperty;

		static FloatingElement()
		{
			Type type = typeof(FloatingElement);
			WidthProperty = ReportProperty.Register("Width", typeof(int), type, 0);
			HeightProperty = ReportProperty.Register("Height", typeof(int), type, 0);
			LeftProperty = ReportProperty.Register("Left", typeof(int), type, 0);
			TopProperty = ReportProperty.Register("Top", typeof(int), type, 0, new PropertyChangedCallback(OnTopChanged));
		}

		public int Height
		{
			get { return (int)GetValue(HeightProperty); }
			set { SetValue(HeightProperty, value); }
		}

		public int Left
		{
			get { return (int)GetValue(LeftProperty); }
			set { SetValue(LeftProperty, value); }
		}

		public int Top
		{
			get { return (int)GetValue(TopProperty); }
			set { SetValue(TopProperty, value); }
		}

		public int Width
		{
			get { return (int)GetValue(WidthProperty); }
			set { SetValue(WidthProperty, value); }
		}

		private static void OnTopChanged(ReportElement sender)
		{
			// Passes the parent rather than the moved element, because the height being coerced
			// belongs to the parent.
			Section.CoerceHeight(sender.Parent);
		}
	}
}
