
namespace dalraRa.BAOClient
{
	/// <summary>A report template of the online report service.</summary>
	public class ReportTemplateInfo
	{
		public ReportTemplateInfo()
		{
			Dataset = new DatasetInfo();
		}

		public string Name { get; set; }
		public string Title { get; set; }
		public DatasetInfo Dataset { get; set; }
		/// <summary>The formats that the template can be made in.</summary>
		public ReportFormats Formats { get; set; }
		/// <summary>The formats to make it in.</summary>
		public ReportFormats SelectedFormat { get; set; }

		/// <summary>The dataset (country) of a template.</summary>
		public class DatasetInfo
		{
			public string Id { get; set; }
		}
	}
}
