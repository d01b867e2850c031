namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Content (a field, an image, a chart...) placed within running text.
	/// </summary>
	public class InlineContainer : TextInline
	{
		public static readonly ReportProperty ContentProperty = ReportProperty.Register("Content", typeof(Content), typeof(InlineContainer), null, PropertyOptions.Child);

		public Content Content
		{
			get { return (Content)GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		public override string GetPlainText()
		{
			var text = Content as TextObject;
			return text != null ? text.Text : "";
		}
	}
}
