using System;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Content shown from a file, such as an image or a Flash movie.
	/// </summary>
	public abstract class ExternalObject : FloatingElement
	{
		public static readonly ReportProperty SourceProperty = ReportProperty.Register("Source", typeof(FileSource), typeof(ExternalObject), null);

		public FileSource Source
		{
			get { return (FileSource)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}
	}
}
