
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using dalraRa.Common.GEClient;
using dalraRa.Common.Portal;

namespace dalraRa.BAOClient
{
	/// <summary>The online report service (Geoenrichment/ at Geoenrichment.Domain).</summary>
	public static class GeoenrichmentReports
	{
		/// <summary>The standard report templates of the default country.</summary>
		public static IEnumerable<ReportTemplateInfo> GetReportTemplates()
		{
			string country = Geoenrichment.DefaultCountryInfo.id;
			var answer = Json.Deserialize<ReportsResult>(Connection.GetResponseAsync(Geoenrichment.GetUri("Geoenrichment/Reports/" + country), Geoenrichment.CreateParameters("json")).GetAwaiter().GetResult());
			return answer.reports.Select(report => new ReportTemplateInfo
			{
				Name = report.reportID,
				Title = report.metadata.title,
				Dataset = { Id = report.metadata.dataset ?? country },
				Formats = BaoReports.FormatFromString((report.metadata.formats ?? "").Split(',')),
			}).ToList();
		}

		/// <summary>
		/// Makes the report of the template for the boundaries into the file: the service is sent the
		/// boundaries (JSON), the template's name, the format, subtitle2 as a report field and the style.
		/// </summary>
		public static void CreateReport(Boundaries boundaries, ReportTemplateInfo template, string format, string subtitle2, string style, string fileName)
		{
			NameValueCollection parameters = Geoenrichment.CreateParameters("bin");
			parameters.Add("studyAreas", boundaries.Json);
			parameters.Add("report", template.Name);
			parameters.Add("format", format);
			parameters.Add("reportFields", Json.Serialize(new Dictionary<string, string> { { "subtitle2", subtitle2 } }));
			if (!string.IsNullOrEmpty(style))
				parameters.Add("reportStyle", style);
			if (!string.IsNullOrEmpty(template.Dataset.Id))
				parameters.Add("useData", Json.Serialize(new Dictionary<string, string> { { "sourceCountry", template.Dataset.Id } }));
			File.WriteAllBytes(fileName, Connection.GetBytesAsync(Geoenrichment.GetUri("Geoenrichment/CreateReport"), parameters).GetAwaiter().GetResult());
		}

		private class ReportsResult
		{
			public ReportItem[] reports { get; set; }
		}

		private class ReportItem
		{
			public string reportID { get; set; }
			public ReportMetadata metadata { get; set; }
		}

		private class ReportMetadata
		{
			public string title { get; set; }
			public string dataset { get; set; }
			public string formats { get; set; }
		}
	}
}
