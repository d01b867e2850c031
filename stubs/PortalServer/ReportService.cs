// Stand-in for the portal and the online report service (stubs/PortalServer, see README): the report
// service. Its standard report templates are the folders <country>/<report ID>/ of the folder it is
// given (report.xml, metadata.xml as a DataCollection, images); <country>/geography.xml lists the
// standard-geography areas it knows (<Geography><Layer ID=".."><Area ID=".." Name=".."/></Layer></Geography>).
// A report is made from the study areas and the template that the request sends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using System.Xml.Linq;

namespace PortalServer
{
	internal class ReportService
	{
		private readonly string m_templates;
		private readonly ItemStore m_items;
		private readonly JavaScriptSerializer m_json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

		public ReportService(string templatesFolder, ItemStore items)
		{
			m_templates = templatesFolder;
			m_items = items;
		}

		/// <summary>The standard report templates of the country.</summary>
		public Dictionary<string, object> ListReports(string country)
		{
			var reports = new List<object>();
			foreach (string folder in ReportFolders(country))
			{
				XElement collection = XElement.Load(Path.Combine(folder, "metadata.xml"));
				XElement metadata = collection.Element("Metadata") ?? new XElement("Metadata");
				string id = Path.GetFileName(folder);
				string[] categories = metadata.Elements("categories").Elements().Select(c => (string)c.Attribute("Name") ?? c.Value).ToArray();
				reports.Add(new Dictionary<string, object>
				{
					{ "reportID", id },
					{ "metadata", new Dictionary<string, object>
						{
							{ "name", (string)metadata.Element("name") ?? id },
							{ "title", (string)collection.Attribute("Title") ?? (string)metadata.Element("name") ?? id },
							{ "type", (string)metadata.Element("type") ?? "esriReportTemplateStandard" },
							{ "categories", categories.Length > 0 ? categories : new[] { "Standard" } },
							{ "hierarchy", (string)metadata.Element("hierarchy") },
							{ "formats", string.Join(",", ReportDocument.Formats) },
							{ "dataset", Path.GetFileName(Path.GetDirectoryName(folder)) },
						}
					},
				});
			}
			return new Dictionary<string, object> { { "reports", reports } };
		}

		/// <summary>A standard template as XML: its DataCollection, its report as HTMLextReport and its images.</summary>
		public string Content(string country, string reportID)
		{
			string folder = ReportFolders(country).FirstOrDefault(f => Path.GetFileName(f) == reportID);
			if (folder == null)
				throw new PortalException(400, "Report template '" + reportID + "' not found.");
			XElement report = XElement.Load(Path.Combine(folder, "report.xml"));
			report.Name = "HTMLextReport";
			var images = Directory.GetFiles(folder).Where(f => Path.GetFileName(f) != "report.xml" && Path.GetFileName(f) != "metadata.xml")
				.Select(f => new XElement("ReportImage", new XAttribute("name", Path.GetFileName(f)), new XAttribute("image", Convert.ToBase64String(File.ReadAllBytes(f)))));
			return new XElement("ReportContent", XElement.Load(Path.Combine(folder, "metadata.xml")), report, new XElement("ReportImages", images)).ToString();
		}

		/// <summary>
		/// The report of the template for the study areas in the format asked: one row per area with
		/// its attributes and the area and centroid of its shape, or the standard-geography areas named.
		/// userOfToken gives the signed-in user of a token (null for none).
		/// </summary>
		public byte[] CreateReport(FormData form, Func<string, string> userOfToken)
		{
			string format = (form["format"] ?? "pdf").ToLowerInvariant();
			if (!ReportDocument.Formats.Contains(format))
				throw new PortalException(400, "Report format '" + format + "' is not supported.");
			var useData = Parse<Dictionary<string, object>>(form["useData"]) ?? new Dictionary<string, object>();
			string country = useData.ContainsKey("sourceCountry") ? (string)useData["sourceCountry"] : null;
			var document = new ReportDocument { Title = TemplateTitle(form["report"], country, userOfToken(form["token"]), userOfToken) };
			var fields = Parse<Dictionary<string, object>>(form["reportFields"]) ?? new Dictionary<string, object>();
			foreach (var field in fields)
				document.Header.Add(Convert.ToString(field.Value, CultureInfo.InvariantCulture));
			if (!string.IsNullOrEmpty(form["reportStyle"]))
				document.Header.Add("Style: " + form["reportStyle"]);
			var areas = Parse<object[]>(form["studyAreas"]);
			if (areas == null || areas.Length == 0)
				throw new PortalException(400, "No study areas given.");
			foreach (Dictionary<string, object> area in areas)
			{
				if (area.ContainsKey("ids"))
				{
					string layer = (string)area["layer"];
					foreach (string id in ((object[])area["ids"]).Cast<string>())
					{
						XElement known = GeographyAreas((string)area["sourceCountry"] ?? country, new[] { layer }, new[] { id }).FirstOrDefault();
						document.AddRow(new Dictionary<string, object> { { "LAYER", layer }, { "ID", id }, { "NAME", known == null ? "" : (string)known.Attribute("Name") } });
					}
					continue;
				}
				var row = area.ContainsKey("attributes") ? ((Dictionary<string, object>)area["attributes"]).ToDictionary(a => a.Key, a => (object)Convert.ToString(a.Value, CultureInfo.InvariantCulture)) : new Dictionary<string, object>();
				double x, y;
				row["AREA"] = Measure(((Dictionary<string, object>)area["geometry"])["rings"] as object[], out x, out y);
				row["CENTROID_X"] = x;
				row["CENTROID_Y"] = y;
				document.AddRow(row);
			}
			document.Header.Add(areas.Length + " study area(s)");
			return document.Write(format);
		}

		/// <summary>The standard-geography areas of the layers that have the IDs given, as features.</summary>
		public Dictionary<string, object> QueryStandardGeography(FormData form)
		{
			var features = GeographyAreas(form["sourceCountry"], Parse<object[]>(form["geographyLayers"]).Cast<string>(), Parse<object[]>(form["geographyIDs"]).Cast<string>())
				.Select(a => new Dictionary<string, object> { { "attributes", new Dictionary<string, object>
					{ { "DataLayerID", (string)a.Parent.Attribute("ID") }, { "AreaID", (string)a.Attribute("ID") }, { "AreaName", (string)a.Attribute("Name") } } } });
			var result = new Dictionary<string, object> { { "paramName", "GeoQueryResult" }, { "dataType", "FeatureSet" }, { "value", new Dictionary<string, object> { { "features", features.ToArray() } } } };
			return new Dictionary<string, object> { { "results", new[] { result } } };
		}

		private IEnumerable<XElement> GeographyAreas(string country, IEnumerable<string> layers, IEnumerable<string> ids)
		{
			string file = CountryFolder(country) == null ? null : Path.Combine(CountryFolder(country), "geography.xml");
			if (file == null || !File.Exists(file))
				return Enumerable.Empty<XElement>();
			return XElement.Load(file).Elements("Layer").Where(l => layers.Contains((string)l.Attribute("ID")))
				.Elements("Area").Where(a => ids.Contains((string)a.Attribute("ID")));
		}

		/// <summary>
		/// The title of the template that the request names: a standard template by its report ID, or a
		/// portal item given as {"itemid":...[,"token":...]} that the user of the token may see.
		/// </summary>
		private string TemplateTitle(string report, string country, string user, Func<string, string> userOfToken)
		{
			if (string.IsNullOrEmpty(report))
				throw new PortalException(400, "No report template given.");
			if (report.TrimStart().StartsWith("{"))
			{
				var template = Parse<Dictionary<string, object>>(report);
				if (template.ContainsKey("token"))
					user = userOfToken((string)template["token"]);
				ItemStore.Item item = m_items.Get((string)template["itemid"], user);
				if (!item.Resources.ContainsKey("report.xml"))
					throw new PortalException(400, "Item '" + item.Title + "' holds no report template.");
				return item.Title;
			}
			string folder = (country == null ? Directory.GetDirectories(m_templates) : new[] { CountryFolder(country) })
				.Where(f => f != null).SelectMany(Directory.GetDirectories).FirstOrDefault(f => Path.GetFileName(f) == report);
			if (folder == null)
				throw new PortalException(400, "Report template '" + report + "' not found.");
			XElement collection = XElement.Load(Path.Combine(folder, "metadata.xml"));
			return (string)collection.Attribute("Title") ?? report;
		}

		/// <summary>The area of the rings and its centroid; rings in the other direction count as holes.</summary>
		private static double Measure(object[] rings, out double x, out double y)
		{
			double area = 0, cx = 0, cy = 0;
			foreach (object[] ring in rings ?? new object[0])
			{
				var points = ring.Cast<object[]>().Select(p => new[] { Convert.ToDouble(p[0], CultureInfo.InvariantCulture), Convert.ToDouble(p[1], CultureInfo.InvariantCulture) }).ToList();
				for (int i = 0; i < points.Count; i++)
				{
					double[] a = points[i], b = points[(i + 1) % points.Count];
					double cross = a[0] * b[1] - b[0] * a[1];
					area += cross / 2;
					cx += (a[0] + b[0]) * cross / 6;
					cy += (a[1] + b[1]) * cross / 6;
				}
			}
			x = area == 0 ? 0 : cx / area;
			y = area == 0 ? 0 : cy / area;
			return Math.Abs(area);
		}

		private string CountryFolder(string country)
		{
			return country == null ? null : Directory.GetDirectories(m_templates).FirstOrDefault(f => string.Equals(Path.GetFileName(f), country, StringComparison.OrdinalIgnoreCase));
		}

		private IEnumerable<string> ReportFolders(string country)
		{
			string folder = CountryFolder(country);
			return folder == null ? Enumerable.Empty<string>() : Directory.GetDirectories(folder).Where(f => File.Exists(Path.Combine(f, "metadata.xml")) && File.Exists(Path.Combine(f, "report.xml")));
		}

		private T Parse<T>(string json) where T : class
		{
			return string.IsNullOrEmpty(json) ? null : m_json.DeserializeObject(json) as T;
		}
	}
}
