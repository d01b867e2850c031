/*
 * Runs the batch report builder against the portal fixture with online templates: the standard
 * "*(US)dip" and templates that the test shares through the portal. Layer writes a small polygon
 * shapefile with NetTopologySuite and opens it as a feature layer. Builder sets the templates,
 * formats and an output folder under the portal root, and each test then assigns BoundaryInfos,
 * calls Build and reads GetOnlineResults, whose entries hold the report name, the result folder
 * and any error. The last test covers the helpers that make, recognise and look up formats for
 * online template names.
 */
using System;
using System.IO;
using System.Linq;
using BAInterfaces;
using dalraRa.BAOClient;
using dalraRa.Common;
using dalraRa.Common.Portal.CommonAuxiliaryClasses;
using dalraRa.Reports.ReportTemplates.PortalReports;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime;
using dalraRa.ReportTemplates;
using ReportTemplateInfo = dalraRa.BAOClient.ReportTemplateInfo;
using ShapeType = NetTopologySuite.IO.Esri.ShapeType;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	[Collection(PortalFixture.Collection)]
	public class OnlineReportsTests
	{
		private readonly PortalFixture m_portal;

		public OnlineReportsTests(PortalFixture portal)
		{
			m_portal = portal;
			// Every test runs signed in as the same fixture user before it shares any template.
			portal.SignIn("ann");
		}

		/// <summary>A layer over a new shapefile of rectangles (x0, y0, x1, y1), with the fields ID and NAME.</summary>
		private IFeatureLayer Layer(string name, params double[][] rectangles)
		{
			var options = new ShapefileWriterOptions(ShapeType.Polygon);
			options.AddCharacterField("ID", 8);
			options.AddCharacterField("NAME", 16);
			// All layers share one folder under the portal root, so StdGeoBoundary can write its
			// .shp.xml metadata beside the shapefile of the same name.
			string folder = Directory.CreateDirectory(Path.Combine(m_portal.Root, "layers")).FullName;
			using (var writer = Shapefile.OpenWrite(Path.Combine(folder, name + ".shp"), options))
			{
				for (int i = 0; i < rectangles.Length; i++)
				{
					double[] r = rectangles[i];
					// Each rectangle becomes a closed five-point ring that runs up its left side
					// first.
					writer.Geometry = new GeometryFactory().CreatePolygon(new[] { new Coordinate(r[0], r[1]), new Coordinate(r[0], r[3]), new Coordinate(r[2], r[3]), new Coordinate(r[2], r[1]), new Coordinate(r[0], r[1]) });
					// The ID is the layer name's first letter plus the index, e.g. sites gives s0
					// and s1.
					writer.Fields["ID"].Value = name[0] + i.ToString();
					writer.Fields["NAME"].Value = name + " " + i;
					writer.Write();
				}
			}
			var workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
			return new FeatureLayerClass { FeatureClass = workspace.OpenFeatureClass(name) };
		}

		private BABatchReportsBuilder Builder(string output, string[] formats, params string[] templates)
		{
			IStringArray names = new StrArrayClass();
			foreach (string template in templates)
				names.Add(template);
			// Templates are given by their online names, and no boundaries are set here; each test
			// assigns BoundaryInfos itself.
			return new BABatchReportsBuilder { ReportTemplates = names, ReportFormats = formats, OutputFolder = Directory.CreateDirectory(Path.Combine(m_portal.Root, output)).FullName };
		}

		private string SharedTemplateName(string title)
		{
			var handle = new DirectContainerHandle(new FileBasedFileContainer(m_portal.TemplateFolder(title)));
			// The template folder is shared with the organization and the new item ID is waited
			// for synchronously; the full online name is then built from the shared item found by
			// that ID.
			string id = new PortalSharingService(m_portal.Root, null).ShareTemplateAsync(handle, title, new ShareParameters { IsSharingRequired = true, WithOrganization = true }).Result;
			return OnlineReportsBuilder.GetFullOnlineTemplateName(new PortalTemplatesConnection().GetSharedReportTemplatesAsync().Result.Single(x => x.id == id));
		}

		private static BoundaryInfoCollection Boundaries(params BoundaryInfo[] boundaries)
		{
			var collection = new BoundaryInfoCollection();
			foreach (var boundary in boundaries)
				collection.Add(boundary);
			return collection;
		}

		[Fact]
		public void OnlineReportsAreWrittenPerBoundaryAndFormat()
		{
			string shared = SharedTemplateName("Online profile");
			var builder = Builder("online", new[] { "csv", "pdf" }, "*(US)dip", shared);
			builder.BoundaryInfos = Boundaries(
				new BoundaryInfo { Layer = Layer("sites", new[] { 0.0, 0, 1, 1 }, new[] { 2.0, 0, 4, 2 }), AreaIDField = "ID", SummarizationOptions = esriBAReportSummarizationOptions.esriSummarizeEachFeature },
				new BoundaryInfo { Layer = Layer("regions", new[] { 0.0, 0, 1, 1 }, new[] { 1.0, 0, 2, 1 }), AreaIDField = "ID", SummarizationOptions = esriBAReportSummarizationOptions.esriSummarizeEachFeatureAndSummarizeLayer });

			IStringArray folders = builder.Build();

			var results = builder.GetOnlineResults();
			Assert.All(results, r => Assert.Null(r.Error));
			// Results come per boundary and, within each boundary, per template in the order
			// given.
			Assert.Equal(new[] { "Demographic and Income Profile", "Online profile", "Demographic and Income Profile", "Online profile" }, results.Select(r => r.ReportName));
			Assert.Equal(results.Select(r => r.Result), Enumerable.Range(0, folders.Count).Select(folders.get_Element));
			Assert.Equal(new[] { "[online] Demographic and Income Profile - sites", "[online] Online profile - sites", "[online] Demographic and Income Profile - regions", "[online] Online profile - regions" },
				results.Select(r => Path.GetFileName(r.Result)));
			ReportMetadata standard = ReportMetadata.DeserializeFromFile(Path.Combine(results[0].Result, "metadata.xml"));
			Assert.True(standard.Report.FromOnline);
			Assert.Equal("[online] Demographic and Income Profile - sites.pdf", standard.Report.Filename);
			// The standard report was asked for csv and pdf; its metadata lists pdf first, and the
			// main file is the pdf.
			Assert.Equal(new[] { "pdf", "csv" }, standard.ExportedReports.Select(r => r.Format));
			// Only pdf comes out for the shared template, although csv was asked for too.
			Assert.Equal(new[] { "pdf" }, ReportMetadata.DeserializeFromFile(Path.Combine(results[1].Result, "metadata.xml")).ExportedReports.Select(r => r.Format));
			Assert.StartsWith("%PDF-", File.ReadAllText(Path.Combine(results[1].Result, "[online] Online profile - sites.pdf")));
			string[] sites = File.ReadAllLines(Path.Combine(results[0].Result, "[online] Demographic and Income Profile - sites.csv"));
			// Only the last rows are compared: AREA is width times height, 1 x 1 = 1 and 2 x 2 =
			// 4, and the rectangle (2,0)-(4,2) has its centroid at (3,1).
			Assert.Equal(new[] { "AREA_ID,SITE_NAME,AREA,CENTROID_X,CENTROID_Y", "s0,sites,1,0.5,0.5", "s1,sites,4,3,1" }, sites.Skip(sites.Length - 3));
			string[] regions = File.ReadAllLines(Path.Combine(results[2].Result, "[online] Demographic and Income Profile - regions.csv"));
			// Summarizing each feature and the layer adds a last row with no ID, described as
			// Whole Layer; its area 2 covers both unit squares and its centroid is (1,0.5).
			Assert.Equal(new[] { "AREA_ID,SITE_NAME,AREA,CENTROID_X,CENTROID_Y,AREA_DESC,AREA_DESC2", "r0,regions,1,0.5,0.5,,", "r1,regions,1,1.5,0.5,,", ",regions,2,1,0.5,Whole Layer,Whole Layer" },
				regions.Skip(regions.Length - 4));
		}

		[Fact]
		public void OnlyFormatsBothAskedAndOfferedAreMadeAndUnknownFormatsMeanPdf()
		{
			string shared = SharedTemplateName("Pdf only profile");
			var builder = Builder("formats", new[] { "csv" }, "*(US)dip", shared);
			var sites = new BoundaryInfo { Layer = Layer("places", new[] { 0.0, 0, 1, 1 }), AreaIDField = "ID", SummarizationOptions = esriBAReportSummarizationOptions.esriSummarizeEachFeature };
			builder.BoundaryInfos = Boundaries(sites);
			// "s.xlsx" is no known format; the report is still made, as pdf only, as the file list
			// below shows.
			var unknown = Builder("unknown", new[] { "s.xlsx" }, "*(US)dip");
			unknown.BoundaryInfos = Boundaries(sites);

			builder.Build();
			unknown.Build();

			var results = builder.GetOnlineResults();
			Assert.Null(results[0].Error);
			// Asking the pdf-only shared template for csv fails with InvalidOperationException,
			// and no report folder is written.
			Assert.IsType<InvalidOperationException>(results[1].Error);
			Assert.False(Directory.Exists(Path.Combine(builder.OutputFolder, "[online] Pdf only profile - places")));
			Assert.Equal(new[] { "[online] Demographic and Income Profile - places.pdf", "metadata.xml" },
				Directory.GetFiles(unknown.GetOnlineResults().Single().Result).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal));
		}

		[Fact]
		public void StandardGeographyBoundariesOfAnotherDatasetRunOnlyWhenTheServiceKnowsAllTheirAreas()
		{
			// The LOCAL geography lists k0 and k1, so every area of kings is known, but of the
			// towns IDs t0 and t1 only t0 is listed.
			File.WriteAllText(Path.Combine(m_portal.Root, "standard", "LOCAL", "geography.xml"),
				"<Geography><Layer ID='Counties'><Area ID='k0' Name='King'/><Area ID='k1' Name='Kent'/><Area ID='t0' Name='Troy'/></Layer></Geography>");
			var known = Builder("stdgeo", new[] { "csv" }, "*(US)dip");
			known.BoundaryInfos = Boundaries(StdGeoBoundary("kings", 2));
			var unknown = Builder("stdgeo-unknown", new[] { "csv" }, "*(US)dip");
			unknown.BoundaryInfos = Boundaries(StdGeoBoundary("towns", 2));
			// The current dataset ID is global, so the finally block clears it for the tests that
			// follow.
			BAPropertiesUtilities.SetCurrDatasetID("LOCAL");
			try
			{
				known.Build();
				// The unknown builder fails as a whole: a BAUserInfoException naming the layer
				// arrives wrapped in an AggregateException.
				var error = Assert.Throws<AggregateException>(() => unknown.Build());

				string[] csv = File.ReadAllLines(Path.Combine(known.GetOnlineResults().Single().Result, "[online] Demographic and Income Profile - kings.csv"));
				Assert.Equal(new[] { "LAYER,ID,NAME", "Counties,k0,King", "Counties,k1,Kent" }, csv.Skip(csv.Length - 3));
				Assert.IsType<BAUserInfoException>(error.InnerException);
				Assert.Contains("towns", error.InnerException.Message);
			}
			finally
			{
				BAPropertiesUtilities.SetCurrDatasetID(null);
			}
		}

		/// <summary>Boundaries that are areas of the local dataset's standard-geography layer Counties, as its metadata says.</summary>
		private BoundaryInfo StdGeoBoundary(string name, int count)
		{
			// Rectangle i spans x from i to i+1 and y from 0 to 1, so the areas sit side by side.
			IFeatureLayer layer = Layer(name, Enumerable.Range(0, count).Select(i => new[] { i, 0.0, i + 1, 1 }).ToArray());
			File.WriteAllText(Path.Combine(m_portal.Root, "layers", name + ".shp.xml"), "<metadata><StdGeoLevels IsLocal='true' DSLayerID='Counties'/></metadata>");
			return new BoundaryInfo { Layer = layer, AreaIDField = "ID", SummarizationOptions = esriBAReportSummarizationOptions.esriSummarizeEachFeature };
		}

		[Fact]
		public void OnlineTemplateNamesAreMadeAndReadBack()
		{
			var standard = new ReportTemplateInfo { Name = "dip", Dataset = { Id = "US" } };
			var withFormats = new UserItem { id = "a1", owner = "ann", title = "Profile", properties = new System.Collections.Generic.Dictionary<string, string> { { "formats", "pdf,xlsx" } } };
			var withoutFormats = new UserItem { id = "b2", owner = "bob", title = "Summary" };
			string[] dipFormats, noFormats;

			// A standard name is "*", the dataset ID in parentheses and the template name; a
			// portal item's name is "*", the item ID in parentheses and owner_title.
			Assert.Equal("*(US)dip", OnlineReportsBuilder.GetFullOnlineTemplateName(standard));
			Assert.Equal("*(a1)ann_Profile", OnlineReportsBuilder.GetFullOnlineTemplateName(withFormats));
			Assert.True(OnlineReportsBuilder.IsOnlineTemplateName("*(a1)ann_Profile"));
			Assert.False(OnlineReportsBuilder.IsOnlineTemplateName(Path.Combine("templates", "dip")));
			// Formats are the item's formats property split at commas; an item that has no such
			// property gets pdf alone.
			Assert.Equal(new[] { "pdf", "xlsx" }, OnlineReportsBuilder.GetAvailableFormatsForPortalTemplate("*(a1)ann_Profile", new[] { withoutFormats, withFormats }));
			Assert.Equal(new[] { "pdf" }, OnlineReportsBuilder.GetAvailableFormatsForPortalTemplate("*(b2)bob_Summary", new[] { withoutFormats, withFormats }));
			Assert.True(OnlineReportsBuilder.TryGetAvailableFormatsForStdTemplate("*(US)dip", out dipFormats));
			Assert.Equal(new[] { "pdf", "xlsx", "html", "csv", "zip" }, dipFormats);
			// For the CA dataset the lookup returns false and gives null formats.
			Assert.False(OnlineReportsBuilder.TryGetAvailableFormatsForStdTemplate("*(CA)dip", out noFormats));
			Assert.Null(noFormats);
		}
	}
}
