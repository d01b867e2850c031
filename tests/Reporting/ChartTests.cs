using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using dalraRa.ReportingCoreBase;
using Xunit;

namespace dalraRa.Tests.Reporting
{
	public class ChartTests
	{
		[Fact]
		public void ZipOutputShowsTheChartOfEachRegionAsAnImageOfTheChartsCell()
		{
			using (var zip = new ZipArchive(new MemoryStream(ReportFiles.RenderSample("zip"))))
			{
				string html;
				using (var reader = new StreamReader(zip.GetEntry("main.html").Open(), Encoding.UTF8))
				{
					html = reader.ReadToEnd();
				}
				var charts = Regex.Matches(html, "<img src=\"(chart[^\"]+)\" style=\"width:540pt; height:170pt;\" />").Cast<Match>().Select(m => m.Groups[1].Value).ToList();

				Assert.Equal(new[] { "chart1.jpg", "chart2.jpg" }, charts);
				foreach (string chart in charts)
				{
					using (var image = Image.FromStream(zip.GetEntry(chart).Open()))
					{
						Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
						Assert.Equal(new Size(720, 227), image.Size);
					}
				}
			}
		}

		[Fact]
		public void RenderChartDrawsAtTheChartsSizeInTheFormatAndDpiAsked()
		{
			var chart = new ChartObject { Type = ChartType.Pie, Width = 150, Height = 100 };
			var series = new ChartSeries();
			series.Points.Add(new ChartPoint { Text = "A", Field = FieldReference.Parse("t.A") });
			chart.Series.Add(series);
			var renderer = new ChartRenderer { Format = "png", Dpi = 192 };

			ImageObject image = renderer.RenderChart(chart);

			Assert.Equal(3000, image.Width);
			Assert.Equal(2000, image.Height);
			using (var bitmap = new Bitmap(image.Source.OpenRead()))
			{
				Assert.Equal(new Size(400, 267), bitmap.Size);
				Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, bitmap.RawFormat.Guid);
			}
			Assert.NotEqual(image.Source, renderer.RenderChart(chart).Source);

			renderer.Format = "tiff";
			Assert.Throws<NotSupportedException>(() => renderer.RenderChart(chart));
		}
	}
}
