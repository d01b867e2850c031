/*
 * Turns on UpdateSpatialReference and renders the maps of the images calculator, then checks the
 * equidistant conic system that SRUtilities builds from a geographic extent. Parameter reads one
 * named value out of that system's well-known text.
 */
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	/// <summary>Map images in a projection of their own extent (the setting UpdateSpatialReference).</summary>
	[Collection(RuntimeFolder.Collection)]
	public class MapProjectionTests : IClassFixture<RuntimeFolder>, IClassFixture<SampleDataset>
	{
		private static double Parameter(ISpatialReference system, string name)
		{
			// The group takes the text between the name's comma and the closing bracket, e.g.
			// PARAMETER["Central_Meridian",-117.19] gives -117.19.
			Match match = Regex.Match(((SpatialReferenceClass)system).WellKnownText, "PARAMETER\\[\"" + name + "\",([^\\]]+)\\]");
			return double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
		}

		[Fact]
		public void MapImagesAreDrawnInAnEquidistantConicProjectionOfTheirExtent()
		{
			GlobalProperties.Set("UpdateSpatialReference", "true");
			var data = new ReportDataSource();
			using (var calculator = new FusionReportCalculator(CalculatorTests.Fusion("images")))
			{
				calculator.Execute(data);
				FileSource[] files = CalculatorTests.Column(data.Tables["images"], "MAP").Cast<FileSource>().ToArray();
				// Only the third map image is sampled; the test expects a pixel with blue below
				// 200 at that spot.
				using (var bitmap = new Bitmap(files[2].OpenRead()))
					Assert.True(bitmap.GetPixel(390, 292).B < 200);
			}

			var extent = new EnvelopeClass();
			extent.PutCoords(-117.22, 34.03, -117.16, 34.09);
			int meridian;
			bool east, north;
			ISpatialReference conic = SRUtilities.CreateEquidistantConicCS(extent, out meridian, out east, out north);
			Assert.Equal("Equidistant_Conic_-117.19_34.06", conic.Name);
			// Worked from the extent: the meridian is (-117.22 + -117.16) / 2 = -117.19 and the
			// origin is (34.03 + 34.09) / 2 = 34.06, and the parallels lie a sixth of the 0.06
			// height inside the edges, 34.04 and 34.08. Rounding to 9 digits absorbs
			// floating-point noise from the text.
			Assert.Equal(new[] { -117.19, 34.04, 34.08, 34.06 }, new[] { "Central_Meridian", "Standard_Parallel_1", "Standard_Parallel_2",
				"Latitude_Of_Origin" }.Select(p => System.Math.Round(Parameter(conic, p), 9)));
			// The meridian comes back as the whole degree -117; the extent lies west and north, so
			// east is false and north is true.
			Assert.Equal(-117, meridian);
			Assert.False(east);
			Assert.True(north);
			// An extent that is not in degrees has no such projection.
			extent.PutCoords(480000, 3760000, 490000, 3770000);
			Assert.Null(SRUtilities.CreateEquidistantConicCS(extent, out meridian, out east, out north));
		}
	}
}
