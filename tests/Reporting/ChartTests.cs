/*
 * Checks that ChartRenderer turns a one-series pie chart into an image object. The object's size
 * is twenty times the chart's, the bitmap's pixels follow the chart size at the requested dpi,
 * each call yields a new source, and an unsupported format is refused.
 */
using System;
using System.Drawing;
using dalraRa.ReportingCoreBase;
using Xunit;

namespace dalraRa.Tests.Reporting
{
	public class ChartTests
	{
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
				// 150 × 192 / 72 = 400, and 100 × 192 / 72 ≈ 266.7, which rounds to 267.
				Assert.Equal(new Size(400, 267), bitmap.Size);
				Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, bitmap.RawFormat.Guid);
			}
			Assert.NotEqual(image.Source, renderer.RenderChart(chart).Source);

			renderer.Format = "tiff";
			Assert.Throws<NotSupportedException>(() => renderer.RenderChart(chart));
		}
	}
}
