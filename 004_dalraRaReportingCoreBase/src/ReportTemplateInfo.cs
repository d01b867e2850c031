using System;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// One report to render: the folder of the template (report.xml and its images), the folder
	/// of the data (data.xml), the view style and its place in a table of contents.
	/// </summary>
	[Serializable]
	public class ReportTemplateInfo
	{
		public FileContainer TemplateDirectory { get; set; }

		public FileContainer DataDirectory { get; set; }

		/// <summary>
		/// The view style the report is rendered in.
		/// </summary>
		public string Style { get; set; }

		public string TocTitle { get; set; }

		/// <summary>
		/// This report is the table of contents of the others.
		/// </summary>
		public bool IsToc { get; set; }

		public bool IncludeIntoToc { get; set; }

		/// <summary>
		/// Reads report.xml from the template folder and applies the view style.
		/// </summary>
		public virtual ReportTemplate GetTemplate()
		{
			var template = new ReportTemplate();
			new HTMLextReader(TemplateDirectory).Load(template);
			if (!string.IsNullOrEmpty(Style))
			{
				template.ViewStyle = Style;
			}
			return template;
		}

		/// <summary>
		/// Reads data.xml from the data folder.
		/// </summary>
		public virtual ReportDataSource GetData()
		{
			return ReportDataSource.Load(DataDirectory);
		}
	}
}
