/*
 * Turns a chart object and the data records attached to it into a picture, either as an image file
 * in a file container or drawn straight onto a Graphics. RenderChart works out the chart's size in
 * points, converts it to pixels at the chosen resolution and hands a bitmap or metafile Graphics
 * to DrawChart, which both of its paths go through. DrawChart builds a ChartData from the records,
 * then paints background, title and legend, each step shrinking the free rectangle it passes on,
 * and ends with either the pie or the axis-based plot. Text helpers turn the fonts, colours and
 * number formats of report elements into GDI+ objects and strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Draws charts with System.Drawing: into image files for the writers (RenderChart) and onto any
	/// Graphics for previews (DrawChart). The records a chart shows are set on it in DataProperty.
	/// Its series are made of the records (one per record and chart series, the points being the
	/// categories), or of the points when Transpose is set (the records being the categories).
	/// </summary>
	public class ChartRenderer
	{
		/// <summary>
		/// The DataRecord[] a chart shows.
		/// </summary>
		public static readonly ReportProperty DataProperty = ReportProperty.Register("Data", typeof(DataRecord[]), typeof(ChartRenderer), null);

		/// <summary>
		/// Colours handed out in turn to series and points that set none; an index past the end
		/// wraps round by taking it modulo the length, so the ninth entry reuses the first colour.
		/// </summary>
		private static readonly Color[] Palette =
		{
			Color.FromArgb(79, 129, 189), Color.FromArgb(192, 80, 77), Color.FromArgb(155, 187, 89), Color.FromArgb(128, 100, 162),
			Color.FromArgb(75, 172, 198), Color.FromArgb(247, 150, 70), Color.FromArgb(44, 77, 117), Color.FromArgb(119, 44, 42),
		};

		/// <summary>
		/// Counts RenderChart calls on this instance so each file name it asks for carries a new
		/// number: chart1, chart2, and so on.
		/// </summary>
		private int chartCount;

		public ChartRenderer()
		{
			// These defaults give a PNG bitmap at 96 pixels per inch, where one point is 96/72 ≈
			// 1.33 pixels.
			Format = "png";
			Dpi = 96;
		}

		/// <summary>
		/// The image format: png, jpg (or jpeg), gif, bmp or emf.
		/// </summary>
		public string Format { get; set; }

		/// <summary>
		/// Pixels per inch of bitmaps; RenderChart falls back to 96 when this is zero or negative.
		/// It also sets the bitmap's resolution, which DrawChart turns into its scale factor.
		/// </summary>
		public int Dpi { get; set; }

		/// <summary>
		/// Where the image files go; a container in memory when none is set.
		/// </summary>
		public FileContainer Directory { get; set; }

		/// <summary>
		/// Draws the chart into a new image file at its size (that of its cell when it has none)
		/// and returns an image of that file, sized in twips.
		/// </summary>
		public ImageObject RenderChart(ChartObject chart)
		{
			// The container created here is kept in the property, so later charts from the same
			// renderer go into the same container.
			if (Directory == null)
			{
				Directory = new InMemoryFileContainer("charts");
			}
			SizeF size = GetSize(chart);
			// Points are 1/72 inch, so pixels = points × dpi / 72: a 300 × 200 point chart at 96
			// dpi becomes 400 × 267 pixels, at 192 dpi 800 × 533. Math.Max keeps a tiny chart at
			// least one pixel wide and high.
			int dpi = Dpi > 0 ? Dpi : 96;
			int width = Math.Max(1, (int)Math.Round(size.Width * dpi / 72));
			int height = Math.Max(1, (int)Math.Round(size.Height * dpi / 72));
			string format = string.IsNullOrEmpty(Format) ? "png" : Format.ToLowerInvariant();
			// The counter is bumped before the name is built, so the first file asked for is
			// "chart1.png"; the container then returns the name that is actually used, and that
			// name is also what the image source points to.
			string name = Directory.GetFreeName("chart" + (++chartCount) + "." + format);

			using (Stream stream = Directory.Create(name))
			{
				if (format == "emf")
				{
					WriteMetafile(chart, stream, width, height);
				}
				else
				{
					using (var bitmap = new Bitmap(width, height))
					{
						// Setting the resolution makes the bitmap Graphics report this dpi, so
						// DrawChart's scale (DpiX / 96) widens margins, gaps and lines to match,
						// e.g. a factor of 2 at 192 dpi.
						bitmap.SetResolution(dpi, dpi);
						using (Graphics g = Graphics.FromImage(bitmap))
						{
							DrawChart(chart, g, new Rectangle(0, 0, width, height));
						}
						// Saved only after the Graphics is disposed, so everything drawn is in the
						// bitmap; an unknown format throws here from GetImageFormat.
						bitmap.Save(stream, GetImageFormat(format));
					}
				}
			}

			var image = new ImageObject();
			image.Source = FileSource.Create(Directory, name);
			// The returned size comes from the chart's size in points, not from the pixels, so
			// changing Dpi changes image detail but not the size on the page.
			image.Width = (int)Math.Round(size.Width * Twips.PerPoint);
			image.Height = (int)Math.Round(size.Height * Twips.PerPoint);
			return image;
		}

		/// <summary>
		/// The chart's size in points; a chart without one takes its cell's size.
		/// </summary>
		private static SizeF GetSize(ChartObject chart)
		{
			// A chart dimension of zero or less counts as unset; each unset one is taken from the
			// cell, converted from twips to points, and one still unset after that falls back to
			// 300 × 200 points.
			float width = chart.Width, height = chart.Height;
			var cell = chart.Parent as TableCell;
			if ((width <= 0 || height <= 0) && cell != null)
			{
				Size cellSize = cell.Size;
				width = width > 0 ? width : (float)cellSize.Width / Twips.PerPoint;
				height = height > 0 ? height : (float)cellSize.Height / Twips.PerPoint;
			}
			return new SizeF(width > 0 ? width : 300, height > 0 ? height : 200);
		}

		/// <summary>
		/// Only the raster formats are mapped here; "emf" never reaches this method because
		/// RenderChart writes metafiles separately, and any other string throws
		/// NotSupportedException.
		/// </summary>
		private static ImageFormat GetImageFormat(string format)
		{
			switch (format)
			{
				case "jpg":
				case "jpeg":
					return ImageFormat.Jpeg;
				case "gif":
					return ImageFormat.Gif;
				case "bmp":
					return ImageFormat.Bmp;
				case "png":
					return ImageFormat.Png;
				default:
					throw new NotSupportedException("Charts cannot be drawn as '" + format + "'");
			}
		}

		/// <summary>
		/// An enhanced metafile whose device units are pixels of the picture.
		/// </summary>
		private static void WriteMetafile(ChartObject chart, Stream stream, int width, int height)
		{
			// A metafile needs a reference device context; a 1 × 1 bitmap's Graphics gives one
			// without touching a screen or printer.
			using (var reference = new Bitmap(1, 1))
			using (Graphics referenceGraphics = Graphics.FromImage(reference))
			{
				IntPtr hdc = referenceGraphics.GetHdc();
				try
				{
					// The frame is given in pixels of the picture size, so DrawChart draws into
					// the same 0..width, 0..height rectangle as it does for bitmaps.
					using (var metafile = new Metafile(stream, hdc, new RectangleF(0, 0, width, height), MetafileFrameUnit.Pixel, EmfType.EmfOnly))
					using (Graphics g = Graphics.FromImage(metafile))
					{
						DrawChart(chart, g, new Rectangle(0, 0, width, height));
					}
				}
				finally
				{
					// The handle is released in finally so the reference Graphics is freed even
					// when drawing throws; a Graphics whose HDC is held cannot be used for
					// anything else.
					referenceGraphics.ReleaseHdc(hdc);
				}
			}
		}

		#region Drawing

		/// <summary>
		/// Draws the chart into the rectangle: background, title, legend, then the plot.
		/// </summary>
		public static void DrawChart(ChartObject chart, Graphics g, Rectangle bounds)
		{
			// The chart's series and categories are derived once here and shared by the legend,
			// pie and plot code below.
			var data = new ChartData(chart);
			// Sizes written in pixels at 96 dpi are multiplied by this factor, so at 96 dpi it is
			// 1 and at 300 dpi about 3.1.
			float scale = g.DpiX / 96f;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.TextRenderingHint = TextRenderingHint.AntiAlias;

			using (var back = new SolidBrush(chart.BackColor ?? Color.White))
			{
				g.FillRectangle(back, bounds);
			}
			// The back image is stretched over the whole bounds, on top of the back colour.
			if (chart.BackImage != null)
			{
				using (var image = Image.FromStream(new MemoryStream(chart.BackImage)))
				{
					g.DrawImage(image, bounds);
				}
			}

			RectangleF area = bounds;
			// A 6-pixel margin (scaled) keeps text and shapes off the edges; the title and legend
			// each cut their share from this area in turn.
			area.Inflate(-6 * scale, -6 * scale);
			area = DrawTitle(g, chart.ChartTitle, area, 1.2f);
			area = DrawLegend(g, chart, data, area, scale);
			// When title and legend leave no usable room, nothing more is drawn rather than laying
			// out a plot with zero or negative size.
			if (area.Width <= 1 || area.Height <= 1)
			{
				return;
			}

			if (chart.Type == ChartType.Pie || chart.Type == ChartType.Doughnut)
			{
				DrawPie(g, chart, data, area);
			}
			else
			{
				DrawPlot(g, chart, data, area, scale);
			}
		}

		/// <summary>
		/// Draws a title at the top of the area and returns the area below it.
		/// </summary>
		private static RectangleF DrawTitle(Graphics g, Title title, RectangleF area, float sizeFactor)
		{
			if (title == null || string.IsNullOrEmpty(title.Text))
			{
				return area;
			}
			// The chart title is drawn bold at 1.2 times its font size unless its own style says
			// otherwise: with no size set, 8 × 1.2 = 9.6 points.
			using (Font font = GetFont(title, sizeFactor, true))
			using (var brush = new SolidBrush(GetForeColor(title)))
			{
				// Measured against the area width so long titles wrap; the wrapped height is what
				// is removed from the area, plus 4 pixels of spacing.
				SizeF size = g.MeasureString(title.Text, font, (int)area.Width);
				var format = new StringFormat() { Alignment = ToAlignment(title.Align) };
				g.DrawString(title.Text, font, brush, new RectangleF(area.X, area.Y, area.Width, size.Height), format);
				return new RectangleF(area.X, area.Y + size.Height + 4, area.Width, area.Height - size.Height - 4);
			}
		}

		/// <summary>
		/// Draws the legend on its side of the area and returns what is left. A pie's legend names
		/// its slices, other charts' legends their series.
		/// </summary>
		private static RectangleF DrawLegend(Graphics g, ChartObject chart, ChartData data, RectangleF area, float scale)
		{
			ChartLegend legend = chart.Legend;
			bool pie = chart.Type == ChartType.Pie || chart.Type == ChartType.Doughnut;
			// No legend is drawn when there is nothing to name: a pie counts its categories
			// (slices), other charts their series.
			if (legend == null || legend.LegendPlacement == LegendPlacement.None || (pie ? data.Categories.Length : data.Series.Count) == 0)
			{
				return area;
			}

			var texts = new List<string>();
			var colors = new List<Color>();
			if (pie)
			{
				ChartData.DataSeries first = data.Series.FirstOrDefault();
				// Only positive values form the total, matching DrawPie, which draws no slice for
				// zero, negative or NaN values.
				double total = first == null ? 0 : first.Values.Where(v => v > 0).Sum();
				for (int i = 0; i < data.Categories.Length; i++)
				{
					// A category beyond the end of the first series gets NaN, which FormatLabel
					// shows as the category name alone.
					double value = first != null && i < first.Values.Length ? first.Values[i] : double.NaN;
					texts.Add(FormatLabel(chart, legend.LabelParts, data.Categories[i], value, total));
					colors.Add(data.CategoryColors[i]);
				}
			}
			else
			{
				foreach (var series in data.Series)
				{
					texts.Add(series.Name);
					colors.Add(series.Color);
				}
			}

			using (Font font = GetFont(legend, 1f, false))
			using (var brush = new SolidBrush(GetForeColor(legend)))
			{
				// Swatches are 80% of a line of legend text; each item's height is the larger of
				// swatch and text, so swatches and text are centred on the same line.
				float swatch = font.GetHeight(g) * 0.8f;
				float gap = 4 * scale;
				SizeF[] sizes = texts.Select(t => g.MeasureString(t, font)).ToArray();
				bool vertical = legend.LegendPlacement == LegendPlacement.Left || legend.LegendPlacement == LegendPlacement.Right;
				float itemHeight = Math.Max(swatch, sizes.Max(s => s.Height));
				// A side legend is one column as wide as the widest item; a top or bottom legend
				// is one row whose items each take swatch + gap + text + 2 gaps, plus a leading
				// gap, capped at the area width.
				float width = vertical ? swatch + gap + sizes.Max(s => s.Width) + 2 * gap : Math.Min(area.Width, sizes.Sum(s => swatch + gap + s.Width + 2 * gap) + gap);
				float height = vertical ? Math.Min(area.Height, texts.Count * itemHeight + 2 * gap) : itemHeight + 2 * gap;
				// The offset, scaled like the gaps, is extra room between the legend and what is
				// left for the plot.
				float offset = legend.PlacementOffset * scale;

				RectangleF box;
				RectangleF rest;
				// Right is the default, so any placement other than None, Left, Top or Bottom puts
				// the legend on the right.
				switch (legend.LegendPlacement)
				{
					case LegendPlacement.Left:
						box = new RectangleF(area.X, area.Y + (area.Height - height) / 2, width, height);
						rest = new RectangleF(area.X + width + offset, area.Y, area.Width - width - offset, area.Height);
						break;
					case LegendPlacement.Top:
						box = new RectangleF(area.X + (area.Width - width) / 2, area.Y, width, height);
						rest = new RectangleF(area.X, area.Y + height + offset, area.Width, area.Height - height - offset);
						break;
					case LegendPlacement.Bottom:
						// For Bottom the rest keeps its top edge and loses the legend's height and
						// offset from below.
						box = new RectangleF(area.X + (area.Width - width) / 2, area.Bottom - height, width, height);
						rest = new RectangleF(area.X, area.Y, area.Width, area.Height - height - offset);
						break;
					default:
						box = new RectangleF(area.Right - width, area.Y + (area.Height - height) / 2, width, height);
						rest = new RectangleF(area.X, area.Y, area.Width - width - offset, area.Height);
						break;
				}

				if (legend.HasBorder)
				{
					g.DrawRectangle(Pens.Gray, box.X, box.Y, box.Width, box.Height);
				}
				// Items start one gap in from the box's corner; a vertical legend steps down by
				// item height, a horizontal one steps right by each item's full width as measured
				// above.
				float x = box.X + gap, y = box.Y + gap;
				for (int i = 0; i < texts.Count; i++)
				{
					using (var fill = new SolidBrush(colors[i]))
					{
						g.FillRectangle(fill, x, y + (itemHeight - swatch) / 2, swatch, swatch);
					}
					g.DrawString(texts[i], font, brush, x + swatch + gap, y + (itemHeight - sizes[i].Height) / 2);
					if (vertical)
					{
						y += itemHeight;
					}
					else
					{
						x += swatch + gap + sizes[i].Width + 2 * gap;
					}
				}
				return rest;
			}
		}

		/// <summary>
		/// Slices of the first series, clockwise from the top; a doughnut leaves the middle half
		/// of the radius empty.
		/// </summary>
		private static void DrawPie(Graphics g, ChartObject chart, ChartData data, RectangleF area)
		{
			ChartData.DataSeries series = data.Series.FirstOrDefault();
			// The pie is the largest circle centred in the area: in a 400 × 250 area its diameter
			// is 250, placed 75 from the left.
			float diameter = Math.Min(area.Width, area.Height);
			var circle = new RectangleF(area.X + (area.Width - diameter) / 2, area.Y + (area.Height - diameter) / 2, diameter, diameter);
			double total = series == null ? 0 : series.Values.Where(v => v > 0).Sum();
			// With no positive values only a grey outline is drawn, and no labels.
			if (total <= 0)
			{
				g.DrawEllipse(Pens.Gray, circle);
				return;
			}

			// GDI+ angles run clockwise from the positive x axis, so -90 starts the first slice at
			// the top.
			float start = -90;
			var labels = new List<Label>();
			for (int i = 0; i < series.Values.Length; i++)
			{
				double value = series.Values[i];
				// Written as !(value > 0) so NaN is skipped too; a skipped value does not advance
				// the start angle.
				if (!(value > 0))
				{
					continue;
				}
				// Sweep is the value's share of 360 degrees: values 1 and 3 give a total of 4 and
				// sweeps of 90 and 270.
				float sweep = (float)(value / total * 360);
				using (var brush = new SolidBrush(data.CategoryColors[i]))
				{
					g.FillPie(brush, circle.X, circle.Y, circle.Width, circle.Height, start, sweep);
				}
				// A white outline separates adjacent slices.
				g.DrawPie(Pens.White, circle.X, circle.Y, circle.Width, circle.Height, start, sweep);
				if (chart.DataLabels != LabelParts.None)
				{
					double middle = (start + sweep / 2) * Math.PI / 180;
					// Labels sit at the middle angle of the slice. The hole below has radius
					// diameter/4 and the circle diameter/2, so 0.38 × diameter is about the middle
					// of the ring; a full pie uses 0.32.
					float radius = diameter * (chart.Type == ChartType.Doughnut ? 0.38f : 0.32f);
					var at = new PointF(circle.X + diameter / 2 + radius * (float)Math.Cos(middle), circle.Y + diameter / 2 + radius * (float)Math.Sin(middle));
					labels.Add(new Label() { At = at, Text = FormatLabel(chart, chart.DataLabels, data.Categories[i], value, total) });
				}
				start += sweep;
			}
			if (chart.Type == ChartType.Doughnut)
			{
				var hole = circle;
				// The hole is drawn over the slices in the back colour; labels are drawn
				// afterwards so the hole cannot cover them.
				hole.Inflate(-diameter / 4, -diameter / 4);
				using (var back = new SolidBrush(chart.BackColor ?? Color.White))
				{
					g.FillEllipse(back, hole);
				}
			}
			DrawLabels(g, chart, labels);
		}

		/// <summary>
		/// Bar, column, line, area and point charts: value axis, category axis, gridlines and the
		/// series. Bars start at the chart's Origin.
		/// </summary>
		private static void DrawPlot(Graphics g, ChartObject chart, ChartData data, RectangleF area, float scale)
		{
			ChartType type = chart.Type;
			bool horizontal = type == ChartType.Bar || type == ChartType.StackedBar;
			bool stacked = type == ChartType.StackedBar || type == ChartType.StackedColumn;
			// At least one slot is used so the slot size never divides by zero when there are no
			// categories.
			int categoryCount = Math.Max(1, data.Categories.Length);

			// Value range, widened to round steps.
			double min = chart.Origin, max = chart.Origin;
			// The range always includes the origin. Stacked charts sum positive and negative
			// values per category apart, since bars grow both ways from the origin: values 3, -2
			// and 4 with origin 0 reach 7 and -2.
			for (int c = 0; c < data.Categories.Length; c++)
			{
				double positive = 0, negative = 0;
				foreach (var series in data.Series)
				{
					double v = c < series.Values.Length ? series.Values[c] : double.NaN;
					if (double.IsNaN(v))
					{
						continue;
					}
					if (stacked)
					{
						if (v > 0) positive += v; else negative += v;
					}
					else
					{
						min = Math.Min(min, v);
						max = Math.Max(max, v);
					}
				}
				if (stacked)
				{
					min = Math.Min(min, chart.Origin + negative);
					max = Math.Max(max, chart.Origin + positive);
				}
			}
			// A flat range, such as all values equal to the origin, is widened by one so the later
			// logarithm and the divisions by max - min stay finite.
			if (max <= min)
			{
				max = min + 1;
			}
			// The step aims at about five intervals and is rounded up to 1, 2, 5 or 10 times a
			// power of ten. Example: range 0..130 gives raw 26, magnitude 10, normal 2.6, so step
			// 50, and max rounds up to 150.
			double raw = (max - min) / 5;
			double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
			double normal = raw / magnitude;
			double step = (normal <= 1 ? 1 : normal <= 2 ? 2 : normal <= 5 ? 5 : 10) * magnitude;
			// Min and max are then snapped outwards to whole steps, so 0..130 becomes 0..150 with
			// labels 0, 50, 100, 150.
			min = Math.Floor(min / step) * step;
			max = Math.Ceiling(max / step) * step;

			// A missing axis is replaced by a default ChartAxis, so the code below can read its
			// settings without null checks.
			ChartAxis valueAxis = chart.YAxis ?? new ChartAxis();
			ChartAxis categoryAxis = chart.XAxis ?? new ChartAxis();
			using (Font valueFont = GetFont(valueAxis, 1f, false))
			using (Font categoryFont = GetFont(categoryAxis, 1f, false))
			using (var valueBrush = new SolidBrush(GetForeColor(valueAxis)))
			using (var categoryBrush = new SolidBrush(GetForeColor(categoryAxis)))
			{
				var valueLabels = new List<string>();
				// The half-step slack keeps the last label when repeated adding of a fractional
				// step leaves v a little above max; the gridline loop below uses the same bound so
				// label indexes match.
				for (double v = min; v <= max + step / 2; v += step)
				{
					valueLabels.Add(FormatValue(chart, v));
				}
				bool showValues = valueAxis.Placement != AxisPlacement.None;
				bool showCategories = categoryAxis.Placement != AxisPlacement.None;
				// Category labels are measured at their turned angle, so tilted labels take the
				// room their rotated box needs.
				SizeF valueSize = showValues ? MaxSize(g, valueLabels, valueFont, 0) : SizeF.Empty;
				SizeF categorySize = showCategories ? MaxSize(g, data.Categories, categoryFont, categoryAxis.LabelsAngle) : SizeF.Empty;
				float valueTitle = TitleHeight(g, valueAxis.Title);
				float categoryTitle = TitleHeight(g, categoryAxis.Title);
				float tick = 4 * scale;

				// The plot leaves room for labels and axis titles on the sides the axes are drawn on.
				float left = area.X, top = area.Y + valueSize.Height / 2, right = area.Right, bottom = area.Bottom;
				if (horizontal)
				{
					left += categorySize.Width + tick + categoryTitle;
					bottom -= valueSize.Height + tick + valueTitle;
					// In a bar chart the value labels run along the bottom, and the last one
					// centred on the right edge needs half its width free.
					right -= valueSize.Width / 2;
				}
				else
				{
					left += valueSize.Width + tick + valueTitle;
					bottom -= categorySize.Height + tick + categoryTitle;
				}
				// The plot is never smaller than 1 × 1, so scaling by its width or height cannot
				// go negative.
				var plot = new RectangleF(left, top, Math.Max(1, right - left), Math.Max(1, bottom - top));

				// Positions: along the value axis, and of category slots.
				Func<double, float> valuePos = v => horizontal
					? plot.X + (float)((v - min) / (max - min)) * plot.Width
					: plot.Bottom - (float)((v - min) / (max - min)) * plot.Height;
				// Each category gets an equal slot along the category axis; slotStart maps a
				// category index to its slot's start, in reverse order when ReverseOrder is set,
				// so with 4 categories category 0 lands in slot 3.
				float slot = (horizontal ? plot.Height : plot.Width) / categoryCount;
				Func<int, float> slotStart = c =>
				{
					int index = chart.ReverseOrder ? categoryCount - 1 - c : c;
					return horizontal ? plot.Y + index * slot : plot.X + index * slot;
				};

				// Gridlines and value labels.
				int labelIndex = 0;
				// Value positions map min to the plot's left (bar) or bottom (column) edge and max
				// to the opposite edge.
				for (double v = min; v <= max + step / 2; v += step, labelIndex++)
				{
					float p = valuePos(v);
					if (valueAxis.Gridlines)
					{
						if (horizontal) g.DrawLine(Pens.LightGray, p, plot.Y, p, plot.Bottom);
						else g.DrawLine(Pens.LightGray, plot.X, p, plot.Right, p);
					}
					if (!showValues)
					{
						continue;
					}
					string text = valueLabels[labelIndex];
					SizeF size = g.MeasureString(text, valueFont);
					if (horizontal)
					{
						if (valueAxis.Ticks) g.DrawLine(Pens.Gray, p, plot.Bottom, p, plot.Bottom + tick);
						g.DrawString(text, valueFont, valueBrush, p - size.Width / 2, plot.Bottom + tick);
					}
					else
					{
						if (valueAxis.Ticks) g.DrawLine(Pens.Gray, plot.X - tick, p, plot.X, p);
						g.DrawString(text, valueFont, valueBrush, plot.X - tick - size.Width, p - size.Height / 2);
					}
				}
				// Category gridlines mark slot edges, or slot middles when centred; in that case
				// the last one would fall half a slot past the plot's end, so it is skipped.
				if (categoryAxis.Gridlines)
				{
					for (int c = 0; c <= categoryCount; c++)
					{
						float p = (horizontal ? plot.Y : plot.X) + c * slot + (categoryAxis.GridlinesCentered ? slot / 2 : 0);
						if (c == categoryCount && categoryAxis.GridlinesCentered) break;
						if (horizontal) g.DrawLine(Pens.LightGray, plot.X, p, plot.Right, p);
						else g.DrawLine(Pens.LightGray, p, plot.Y, p, plot.Bottom);
					}
				}

				// Series are drawn after the gridlines and before the axis lines and labels, so
				// the axes stay on top of the bars.
				DrawSeries(g, chart, data, plot, valuePos, slotStart, slot, horizontal, stacked, scale);

				// Axis lines, category labels and axis titles.
				float origin = valuePos(Math.Max(min, Math.Min(max, chart.Origin)));
				if (horizontal)
				{
					g.DrawLine(Pens.Gray, origin, plot.Y, origin, plot.Bottom);
					g.DrawLine(Pens.Gray, plot.X, plot.Bottom, plot.Right, plot.Bottom);
				}
				else
				{
					g.DrawLine(Pens.Gray, plot.X, origin, plot.Right, origin);
					g.DrawLine(Pens.Gray, plot.X, plot.Y, plot.X, plot.Bottom);
				}
				if (showCategories)
				{
					for (int c = 0; c < data.Categories.Length; c++)
					{
						float middle = slotStart(c) + slot / 2;
						if (horizontal)
						{
							DrawRotated(g, data.Categories[c], categoryFont, categoryBrush, new PointF(plot.X - tick, middle), categoryAxis.LabelsAngle, ContentAlignment.MiddleRight);
						}
						else
						{
							DrawRotated(g, data.Categories[c], categoryFont, categoryBrush, new PointF(middle, plot.Bottom + tick), categoryAxis.LabelsAngle, ContentAlignment.TopCenter);
						}
					}
				}
				// Titles go at the area's outer edge, outside the room set aside for labels: the
				// category title left of a bar chart, or below a column chart.
				DrawAxisTitle(g, categoryAxis.Title, horizontal ? new PointF(area.X, plot.Y + plot.Height / 2) : new PointF(plot.X + plot.Width / 2, area.Bottom), horizontal);
				DrawAxisTitle(g, valueAxis.Title, horizontal ? new PointF(plot.X + plot.Width / 2, area.Bottom) : new PointF(area.X, plot.Y + plot.Height / 2), !horizontal);
			}
		}

		/// <summary>
		/// Draws every series over the plot in one of two ways: rectangles for bar, column and
		/// stacked types, and points, lines or areas for the rest. Data labels are collected on the
		/// way and drawn last so no series covers them.
		/// </summary>
		private static void DrawSeries(Graphics g, ChartObject chart, ChartData data, RectangleF plot, Func<double, float> valuePos,
			Func<int, float> slotStart, float slot, bool horizontal, bool stacked, float scale)
		{
			ChartType type = chart.Type;
			int seriesCount = data.Series.Count;
			var labels = new List<Label>();
			// Running stack ends per category, positive and negative apart, both starting at the
			// origin; each stacked bar starts where the previous one in that direction ended.
			var positiveTops = new double[data.Categories.Length];
			var negativeTops = new double[data.Categories.Length];
			for (int c = 0; c < positiveTops.Length; c++)
			{
				positiveTops[c] = negativeTops[c] = chart.Origin;
			}

			for (int s = 0; s < seriesCount; s++)
			{
				ChartData.DataSeries series = data.Series[s];
				if (type == ChartType.Column || type == ChartType.Bar || stacked)
				{
					// Bars fill 70% of the slot; side-by-side bars split that among the series.
					// Slot 100 with 2 series gives group 70 and bar width 35, so series 0 starts
					// at 15 and series 1 at 50 within the slot.
					float group = slot * 0.7f;
					float barWidth = stacked ? group : group / seriesCount;
					for (int c = 0; c < data.Categories.Length && c < series.Values.Length; c++)
					{
						double v = series.Values[c];
						if (double.IsNaN(v))
						{
							continue;
						}
						// An unstacked bar always runs from the origin to origin + value; Min and
						// Abs below make negative bars work either way.
						double from = chart.Origin, to = chart.Origin + v;
						if (stacked)
						{
							double[] tops = v >= 0 ? positiveTops : negativeTops;
							from = tops[c];
							to = tops[c] + v;
							tops[c] = to;
						}
						float a = valuePos(from), b = valuePos(to);
						float across = slotStart(c) + (slot - group) / 2 + (stacked ? 0 : s * barWidth);
						RectangleF bar = horizontal
							? new RectangleF(Math.Min(a, b), across, Math.Abs(b - a), barWidth)
							: new RectangleF(across, Math.Min(a, b), barWidth, Math.Abs(b - a));
						// A bar with zero length, such as a value of 0, is skipped and gets no
						// label.
						if (bar.Width <= 0 || bar.Height <= 0)
						{
							continue;
						}
						using (Brush brush = CreateBrush(series, bar, horizontal))
						{
							g.FillRectangle(brush, bar);
						}
						if (chart.BarBorders)
						{
							g.DrawRectangle(Pens.Black, bar.X, bar.Y, bar.Width, bar.Height);
						}
						// Stacked labels sit inside their part, others beyond the bar's end.
						if (stacked)
						{
							AddLabel(chart, labels, data.Categories[c], v, new PointF(bar.X + bar.Width / 2, bar.Y + bar.Height / 2), 0, 0);
						}
						else if (horizontal)
						{
							// The dx and dy values move a label by its half size plus 2 pixels,
							// away from the bar's end in the direction of its sign.
							AddLabel(chart, labels, data.Categories[c], v, new PointF(v >= 0 ? bar.Right : bar.X, bar.Y + bar.Height / 2), v >= 0 ? 1 : -1, 0);
						}
						else
						{
							AddLabel(chart, labels, data.Categories[c], v, new PointF(bar.X + bar.Width / 2, v >= 0 ? bar.Y : bar.Bottom), 0, v >= 0 ? -1 : 1);
						}
					}
				}
				else
				{
					var points = new List<PointF>();
					for (int c = 0; c < data.Categories.Length && c < series.Values.Length; c++)
					{
						double v = series.Values[c];
						if (double.IsNaN(v))
						{
							continue;
						}
						// Points sit in the middle of their category slot; NaN values are left
						// out, so a line joins the points on either side of a gap.
						float middle = slotStart(c) + slot / 2;
						var point = horizontal ? new PointF(valuePos(v), middle) : new PointF(middle, valuePos(v));
						points.Add(point);
						// A dy of -1 puts the label just above its point.
						AddLabel(chart, labels, data.Categories[c], v, point, 0, -1);
					}
					if (points.Count == 0)
					{
						continue;
					}
					if (type == ChartType.Area && points.Count > 1)
					{
						// The area polygon is closed down to the origin line at the last and first
						// point's positions; fill alpha 200 lets gridlines show through slightly.
						float origin = valuePos(chart.Origin);
						var outline = new List<PointF>(points);
						outline.Add(horizontal ? new PointF(origin, points[points.Count - 1].Y) : new PointF(points[points.Count - 1].X, origin));
						outline.Add(horizontal ? new PointF(origin, points[0].Y) : new PointF(points[0].X, origin));
						using (var brush = new SolidBrush(Color.FromArgb(200, series.Color)))
						{
							g.FillPolygon(brush, outline.ToArray());
						}
					}
					else if (type == ChartType.Line && points.Count > 1)
					{
						// Line width is twice the series thickness, at least 1, then scaled.
						using (var pen = new Pen(series.Color, (float)Math.Max(1, series.Thickness * 2) * scale))
						{
							g.DrawLines(pen, points.ToArray());
						}
					}
					if (type == ChartType.Point || type == ChartType.Line)
					{
						// Marker radius is 3 pixels times the thickness (at least 1), scaled; line
						// charts get markers on top of their line.
						float marker = 3 * scale * (float)Math.Max(1, series.Thickness);
						using (var brush = new SolidBrush(series.Color))
						{
							foreach (var p in points)
							{
								g.FillEllipse(brush, p.X - marker, p.Y - marker, 2 * marker, 2 * marker);
							}
						}
					}
				}
			}
			DrawLabels(g, chart, labels);
		}

		private static Brush CreateBrush(ChartData.DataSeries series, RectangleF bar, bool horizontal)
		{
			// With a second colour the bar is shaded from Color to Color2 along its own rectangle,
			// left to right for bars and top to bottom for columns.
			if (series.Color2.HasValue)
			{
				return new LinearGradientBrush(bar, series.Color, series.Color2.Value, horizontal ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical);
			}
			return new SolidBrush(series.Color);
		}

		/// <summary>
		/// A label at the point, moved by its own width and height times dx and dy.
		/// </summary>
		private static void AddLabel(ChartObject chart, List<Label> labels, string category, double value, PointF at, float dx, float dy)
		{
			if (chart.DataLabels != LabelParts.None)
			{
				// Axis-chart labels pass NaN as total, so FormatLabel never adds a percent part to
				// them.
				labels.Add(new Label() { At = at, Dx = dx, Dy = dy, Text = FormatLabel(chart, chart.DataLabels, category, value, double.NaN) });
			}
		}

		/// <summary>
		/// A data label waiting to be drawn: its anchor point, a shift in units of half its size
		/// (Dx, Dy), and its text.
		/// </summary>
		private struct Label
		{
			public PointF At;
			public float Dx, Dy;
			public string Text;
		}

		/// <summary>
		/// Data labels, centred on their points and moved as they ask, in the chart's data label style.
		/// </summary>
		private static void DrawLabels(Graphics g, ChartObject chart, List<Label> labels)
		{
			if (labels.Count == 0)
			{
				return;
			}
			// Without its own data-label style the chart element's style is used.
			ReportElement style = (ReportElement)chart.DataLabelsStyle ?? chart;
			using (Font font = GetFont(style, 1f, false))
			using (var brush = new SolidBrush(GetForeColor(style)))
			{
				foreach (var label in labels)
				{
					SizeF size = g.MeasureString(label.Text, font);
					// Example: a label 20 high with Dy = -1 has its centre moved up 12, so its
					// bottom sits 2 pixels above the point.
					float x = label.At.X + label.Dx * (size.Width / 2 + 2), y = label.At.Y + label.Dy * (size.Height / 2 + 2);
					g.DrawString(label.Text, font, brush, x - size.Width / 2, y - size.Height / 2);
				}
			}
		}

		/// <summary>
		/// Room taken by an axis title: one line of its non-bold font plus 2 pixels; zero without
		/// text, so layout and drawing agree.
		/// </summary>
		private static float TitleHeight(Graphics g, Title title)
		{
			if (title == null || string.IsNullOrEmpty(title.Text))
			{
				return 0;
			}
			using (Font font = GetFont(title, 1f, false))
			{
				return font.GetHeight(g) + 2;
			}
		}

		/// <summary>
		/// An axis title centred on the point, turned upright beside a vertical axis.
		/// </summary>
		private static void DrawAxisTitle(Graphics g, Title title, PointF at, bool vertical)
		{
			if (title == null || string.IsNullOrEmpty(title.Text))
			{
				return;
			}
			using (Font font = GetFont(title, 1f, false))
			using (var brush = new SolidBrush(GetForeColor(title)))
			{
				DrawRotated(g, title.Text, font, brush, at, vertical ? 90 : 0, vertical ? ContentAlignment.TopCenter : ContentAlignment.BottomCenter);
			}
		}

		/// <summary>
		/// Text turned by the angle (degrees, counter-clockwise) about the anchor, which sits at
		/// the given place of the text's box.
		/// </summary>
		private static void DrawRotated(Graphics g, string text, Font font, Brush brush, PointF anchor, int angle, ContentAlignment alignment)
		{
			SizeF size = g.MeasureString(text, font);
			// The alignment picks which point of the text box sits on the anchor: MiddleRight puts
			// the right edge's middle there, TopCenter and BottomCenter the middle of the top or
			// bottom edge, anything else the top-left corner.
			float x = alignment == ContentAlignment.MiddleRight || alignment == ContentAlignment.BottomRight ? -size.Width
				: alignment == ContentAlignment.TopCenter || alignment == ContentAlignment.BottomCenter ? -size.Width / 2 : 0;
			float y = alignment == ContentAlignment.MiddleRight ? -size.Height / 2 : alignment == ContentAlignment.BottomCenter ? -size.Height : 0;
			GraphicsState state = g.Save();
			g.TranslateTransform(anchor.X, anchor.Y);
			if (angle != 0)
			{
				// The angle is negated because RotateTransform turns clockwise on a y-down
				// surface, while callers give counter-clockwise degrees.
				g.RotateTransform(-angle);
				if (alignment == ContentAlignment.TopCenter && angle != 90)
				{
					// Turned category labels hang from their end.
					x = -size.Width;
				}
			}
			g.DrawString(text, font, brush, x, y);
			// Restoring the saved state undoes the translation and rotation, so later drawing is
			// not affected.
			g.Restore(state);
		}

		/// <summary>
		/// The largest bounding box of the texts when each is turned by the angle: a rotated W × H
		/// box needs |W cos| + |H sin| across. At 45 degrees a 60 × 10 label needs about 49.5 ×
		/// 49.5.
		/// </summary>
		private static SizeF MaxSize(Graphics g, IEnumerable<string> texts, Font font, int angle)
		{
			float width = 0, height = 0;
			double radians = angle * Math.PI / 180;
			foreach (string text in texts)
			{
				SizeF size = g.MeasureString(text, font);
				float w = (float)(Math.Abs(size.Width * Math.Cos(radians)) + Math.Abs(size.Height * Math.Sin(radians)));
				float h = (float)(Math.Abs(size.Width * Math.Sin(radians)) + Math.Abs(size.Height * Math.Cos(radians)));
				width = Math.Max(width, w);
				height = Math.Max(height, h);
			}
			return new SizeF(width, height);
		}

		#endregion

		#region Text

		/// <summary>
		/// The parts of a label joined by spaces: the category, the value, the share of the total.
		/// </summary>
		private static string FormatLabel(ChartObject chart, LabelParts parts, string category, double value, double total)
		{
			var texts = new List<string>();
			// Parts are added in a fixed order, category then value then percent; a NaN value
			// drops both numeric parts, and the percent part also needs a positive total.
			if ((parts & LabelParts.Label) != 0)
			{
				texts.Add(category);
			}
			if ((parts & LabelParts.Value) != 0 && !double.IsNaN(value))
			{
				texts.Add(FormatValue(chart, value));
			}
			if ((parts & LabelParts.Percent) != 0 && total > 0 && !double.IsNaN(value))
			{
				string format = string.IsNullOrEmpty(chart.CustomPercentFormat) ? "0%" : chart.CustomPercentFormat;
				// "%" in a .NET format multiplies by 100, so value 50 of total 200 becomes "25%".
				texts.Add((value / total).ToString(format, CultureInfo.CurrentCulture));
			}
			return string.Join(" ", texts);
		}

		private static string FormatValue(ChartObject chart, double value)
		{
			// The default shows thousands separators and up to two decimals, with separators from
			// the current culture: 1234.567 becomes "1,234.57" in an English culture.
			string format = string.IsNullOrEmpty(chart.CustomValueFormat) ? "#,0.##" : chart.CustomValueFormat;
			return value.ToString(format, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// The element's font (inherited from the cell where it sets none), scaled by the factor.
		/// </summary>
		private static Font GetFont(ReportElement element, float sizeFactor, bool bold)
		{
			// Unset values fall back: default family, 8 points, the caller's bold flag, not
			// italic. The size is multiplied by the factor after the fallback.
			string family = (string)element.GetValue(StyledElement.FontFamilyProperty) ?? TableCell.DefaultFontFamily;
			float size = ((float?)element.GetValue(StyledElement.FontSizeProperty) ?? 8f) * sizeFactor;
			var style = FontStyle.Regular;
			if ((bool?)element.GetValue(StyledElement.IsBoldProperty) ?? bold)
			{
				style |= FontStyle.Bold;
			}
			if ((bool?)element.GetValue(StyledElement.IsItalicProperty) ?? false)
			{
				style |= FontStyle.Italic;
			}
			return new Font(family, size, style, GraphicsUnit.Point);
		}

		private static Color GetForeColor(ReportElement element)
		{
			return (Color?)element.GetValue(StyledElement.ForeColorProperty) ?? Color.Black;
		}

		/// <summary>
		/// Left and Right map to near and far; every other alignment is centred.
		/// </summary>
		private static StringAlignment ToAlignment(HorizontalAlignment align)
		{
			switch (align)
			{
				case HorizontalAlignment.Left:
					return StringAlignment.Near;
				case HorizontalAlignment.Right:
					return StringAlignment.Far;
				default:
					return StringAlignment.Center;
			}
		}

		#endregion

		/// <summary>
		/// The values of a chart: named, coloured series over named categories.
		/// </summary>
		private class ChartData
		{
			public class DataSeries
			{
				public string Name;
				public Color Color;
				public Color? Color2;
				public double Thickness;
				public double[] Values;
			}

			/// <summary>
			/// Series and categories are indexed together: Values[i] of each series belongs to
			/// Categories[i], and CategoryColors[i] colours that category's pie slice and legend
			/// entry.
			/// </summary>
			public readonly List<DataSeries> Series = new List<DataSeries>();
			public string[] Categories = new string[0];
			public Color[] CategoryColors = new Color[0];

			public ChartData(ChartObject chart)
			{
				var records = (DataRecord[])chart.GetValue(DataProperty) ?? new DataRecord[0];
				// Only chart series with points count; when none have any, the data stays empty
				// and the chart draws no series or categories.
				var definitions = chart.Series.Where(s => s.Points.Count > 0).ToList();
				if (definitions.Count == 0)
				{
					return;
				}
				// The caption field is read from the chart's first series, even when that series
				// has no points; a definition with its own caption field overrides it.
				FieldReference caption = chart.Series[0].CaptionField;
				// The definition with the most points supplies the category names and colours.
				List<ChartPoint> points = definitions.OrderByDescending(s => s.Points.Count).First().Points.ToList();

				// One row per record and chart series: its name, colour and a value per point.
				var rows = new List<DataSeries>();
				foreach (DataRecord record in records)
				{
					foreach (ChartSeries definition in definitions)
					{
						// A row's name is the caption value of its record, or the definition's own
						// text when there is no caption field or the record lacks that column.
						FieldReference rowCaption = !definition.CaptionField.IsEmpty ? definition.CaptionField : caption;
						string name = !rowCaption.IsEmpty && record.HasColumn(rowCaption)
							? Convert.ToString(record.GetValue(rowCaption), CultureInfo.CurrentCulture)
							: definition.ToString();
						// Colours set on a definition are used only when there is a single record;
						// otherwise every row takes a palette colour by its position, so 2 records
						// × 3 series give palette colours 0 to 5.
						Color? color = records.Length == 1 ? definition.Color : null;
						rows.Add(new DataSeries()
						{
							Name = name,
							Color = color ?? Palette[rows.Count % Palette.Length],
							Color2 = records.Length == 1 ? definition.Color2 : null,
							Thickness = definition.Thickness,
							Values = definition.Points.Select(p => ToDouble(record, p.Field)).ToArray(),
						});
					}
				}

				// A point with no colour of its own takes the palette colour at its index.
				Color[] pointColors = points.Select((p, i) => p.Color ?? Palette[i % Palette.Length]).ToArray();
				if (!chart.Transpose)
				{
					Series.AddRange(rows);
					Categories = points.Select(p => p.ToString()).ToArray();
					CategoryColors = pointColors;
				}
				else
				{
					// Transposed, each point becomes a series with one value per row, filled with
					// NaN where a row has fewer points, and the rows become the categories with
					// their names and colours.
					for (int i = 0; i < points.Count; i++)
					{
						Series.Add(new DataSeries()
						{
							Name = points[i].ToString(),
							Color = pointColors[i],
							Color2 = points[i].Color2,
							Thickness = points[i].Thickness,
							Values = rows.Select(r => i < r.Values.Length ? r.Values[i] : double.NaN).ToArray(),
						});
					}
					Categories = rows.Select(r => r.Name).ToArray();
					CategoryColors = rows.Select(r => r.Color).ToArray();
				}
			}

			/// <summary>
			/// A field's value as a number; NaN when it is missing or no number.
			/// </summary>
			private static double ToDouble(DataRecord record, FieldReference field)
			{
				// Missing fields, null and DBNull give NaN, which the drawing code skips.
				if (field.IsEmpty || !record.HasColumn(field))
				{
					return double.NaN;
				}
				object value = record.GetValue(field);
				if (value == null || value is DBNull)
				{
					return double.NaN;
				}
				try
				{
					// Strings are read with the invariant culture, so "1.5" is one and a half in
					// any current culture; text that is not a number, and values that cannot be
					// converted, give NaN.
					return Convert.ToDouble(value, CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{
					return double.NaN;
				}
				catch (InvalidCastException)
				{
					return double.NaN;
				}
			}
		}
	}
}
