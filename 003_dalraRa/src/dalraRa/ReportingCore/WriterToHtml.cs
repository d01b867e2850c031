/*
 * Turns laid-out report sections into HTML through an XmlWriter. In plain mode the markup streams
 * straight to the output; in zip mode it goes to main.html in a temp directory, next to copied
 * images, rendered chart JPEGs and SWF files, and Close packs that directory into a zip written to
 * the output. StartSubreport must run first, because it calls Initialize, which opens html, body
 * and a centred div. WriteSection then adds each section, and Close closes the elements left open
 * and emits the collected Flash script. WriterToSimplifiedXml instead dumps the rows of the
 * template's first query as flat XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;

using dalraRa.ReportingCoreBase;
using dalraRa.Shared;
using Style = dalraRa.ReportingCoreBase.Style;
using TextAlignment = dalraRa.ReportingCoreBase.TextAlignment;
using VerticalAlignment = dalraRa.ReportingCoreBase.VerticalAlignment;

namespace dalraRa.ReportingCore
{
	class WriterToHtml : LayoutWriter
	{
		/// <summary>
		/// Counter used in SWF element ids and FlashVars; it is incremented after each movie, so
		/// every SWF in the document gets its own number.
		/// </summary>
		int curSwfId;
		/// <summary>
		/// Page width minus left and right margins, in twips, recomputed per subreport and used as
		/// the width of each section div in zip mode.
		/// </summary>
		int workingPageWidth;
		/// <summary>
		/// Chosen at construction; it decides whether floating objects, images, charts and SWF are
		/// written at all, and whether absolute sizes are used.
		/// </summary>
		bool zip;
		SwfJavaScriptBuilder swfJavaScriptBuilder = new SwfJavaScriptBuilder();

		XmlWriter output;
		string tempDirectory;
		FileContainer itemDirectory;
		/// <summary>
		/// Maps a file source to its name inside itemDirectory, with values produced by
		/// CreateImageSrc; swfCache does the same through CreateSwfSrc.
		/// </summary>
		Cache<FileSource, string> imageCache;
		Cache<FileSource, string> swfCache;
		ChartRenderer chartRenderer;

		public WriterToHtml(bool zip)
		{
			this.zip = zip;
			imageCache = new Cache<FileSource, string>(CreateImageSrc);
			swfCache = new Cache<FileSource, string>(CreateSwfSrc);
		}

		/// <summary>
		/// A source from another container is copied into itemDirectory under a free name, falling
		/// back to "image.bin" when it has no file name; a source already there keeps its name. The
		/// returned name is relative, which resolves because main.html sits in the same directory.
		/// </summary>
		string CreateImageSrc(FileSource source)
		{
			if (source.Directory != itemDirectory) {
				string destName = itemDirectory.GetFreeName(source.FileName ?? "image.bin");
				itemDirectory.Copy(source.Directory, source.FileName, destName);
				return destName;
			}
			return source.FileName;
		}

		string CreateSwfSrc(FileSource source)
		{
			if (source.Directory != itemDirectory) {
				string destName = itemDirectory.GetFreeName(source.FileName ?? "movie.swf");
				itemDirectory.Copy(source.Directory, source.FileName, destName);
				return destName;
			}
			return source.FileName;
		}

		/// <summary>
		/// Does nothing if Initialize never ran. The three end elements match the div, body and
		/// html that Initialize left open, and the script goes after the div but still inside body.
		/// </summary>
		public override void Close()
		{
			if (output != null) {
				// завершаем div
				output.WriteEndElement();
				// вывод скриптов
				var javaScriptCode = swfJavaScriptBuilder.GenerateJavaScripts();
				if (!String.IsNullOrEmpty(javaScriptCode)) {
					output.WriteStartElement("script");
					output.WriteAttributeString("language", "JavaScript");
					output.WriteString(javaScriptCode);
					output.WriteEndElement();
				}
				// завершаем body
				output.WriteEndElement();
				// завершаем html
				output.WriteEndElement();
				// CloseOutput is set in Initialize, so this also closes the file stream and
				// finishes main.html before it is zipped.
				output.Close();
				if (zip) {
					// The package is created in the temp root, not inside tempDirectory, so
					// CreateFromDirectory does not read the file it is writing.
					var packageFileName = Path.Combine(Path.GetTempPath(), Path.ChangeExtension(Path.GetRandomFileName(), "zip"));
					ZipFile.CreateFromDirectory(tempDirectory, packageFileName);
					using (var package = OpenOutput()) {
						var data = File.ReadAllBytes(packageFileName);
						package.Write(data, 0, data.Length);
						package.Close();
					}
					// Both temporary items are removed only after the zip bytes have been copied
					// to the output stream.
					Directory.Delete(tempDirectory, true);
					File.Delete(packageFileName);
				}
			}
		}

		/// <summary>
		/// HTML flows continuously, so vertical skips are ignored.
		/// </summary>
		public override void WriteSkip(int height)
		{
		}

		/// <summary>
		/// Initialize returns early once output exists, so later subreports append to the same
		/// document while only the working width is refreshed.
		/// </summary>
		public override void StartSubreport(PageSetup pageSetup, int subreportIndex)
		{
			Initialize();
			workingPageWidth = pageSetup.Width - pageSetup.Margin.Left - pageSetup.Margin.Right;
		}

		public override void StartNewPage()
		{
			// не пригодится
		}

		/// <summary>
		/// In zip mode the section is wrapped in a relatively positioned div of the working width
		/// and section height, so each floating element's absolutely positioned div is placed
		/// relative to it. Only images and SWF are accepted there; any other floating content
		/// throws. In plain mode floating objects are skipped and only lines and the table are
		/// written.
		/// </summary>
		public override void WriteSection(Section section)
		{
			if (zip) {
				output.WriteStartElement("div");
				output.WriteAttributeString("align", "left");
				WriteStyle("position:relative", GetStyleSetter("width", workingPageWidth), GetStyleSetter("height", section.Height));

				foreach (FloatingElement of in section.Objects) {
					output.WriteStartElement("div");
					WriteStyle("position:absolute", GetStyleSetter("left", of.Left), GetStyleSetter("top", of.Top),
						GetStyleSetter("width", of.Width), GetStyleSetter("height", of.Height));
					switch (((Content)of).ContentType) {
						case ContentType.Image:
							WriteImage((ImageObject)of, true);
							break;

						case ContentType.Swf:
							WriteSwf((SwfObject)of);
							break;

						default:
							throw new InvalidOperationException();
					}
					output.WriteEndElement();
				}
			}

			if (section.TopLine) {
				WriteHr(section.TopLineColor, section.TopLineThickness);
			}
			WriteTable(section.Table);
			if (section.BottomLine) {
				WriteHr(section.BottomLineColor, section.BottomLineThickness);
			}

			if (zip) {
				output.WriteEndElement();
			}
		}

		void WriteHr(Color color, int thickness)
		{
			output.WriteStartElement("hr");
			output.WriteAttributeString("color", ColorTranslator.ToHtml(color));
			output.WriteEndElement();
		}

		/// <summary>
		/// A null table writes nothing. Column widths become percentages of the table's total
		/// width, so the layout scales with the table: zip mode gives the table its absolute width
		/// plus left and top margins, plain mode stretches it to 100%.
		/// </summary>
		void WriteTable(Table table)
		{
			if (table == null) {
				return;
			}
			output.WriteStartElement("table");
			int totalWidth = table.Columns.Sum(column => column.Width);
			if (zip) {
				WriteStyle(table, false, GetStyleSetter("width", totalWidth),
					GetStyleSetter("margin-left", table.Left), GetStyleSetter("margin-top", table.Top));
			}
			else {
				output.WriteAttributeString("width", "100%");
				WriteStyle(table, false);
			}
			output.WriteAttributeString("cellpadding", "0");
			output.WriteAttributeString("cellspacing", "0");
			foreach (var column in table.Columns) {
				output.WriteStartElement("col");
				// For example, columns of 1000 and 3000 twips give 1000/4000*100 = 25% and 75%,
				// printed with at most two decimals in invariant format.
				float w = ((float)column.Width / totalWidth * 100);
				output.WriteAttributeString("width", w.ToString("0.##", NumberFormatInfo.InvariantInfo) + "%");
				output.WriteEndElement();
			}

			for (int rowIndex = 0; rowIndex < table.RowCount; rowIndex++) {
				output.WriteStartElement("tr");
				if (zip) {
					WriteStyle(GetStyleSetter("height", table.Rows[rowIndex].Height));
				}

				for (int columnIndex = 0; columnIndex < table.ColumnCount; columnIndex++) {
					// Cells covered by another cell's span are skipped, because that origin cell's
					// colspan and rowspan already cover their area.
					if (table.GetMergeState(columnIndex, rowIndex) != MergeState.Merged) {
						var cell = table[columnIndex, rowIndex];

						output.WriteStartElement("td");

						// Values equal to the default are omitted; others are written as their
						// ToString in lower case.
						WriteRawAttribute("colspan", cell.ColumnSpan, 1);
						WriteRawAttribute("rowspan", cell.RowSpan, 1);
						WriteRawAttribute("align", cell.Align, TextAlignment.Left);
						// Any other vertical alignment writes no valign, leaving the browser's
						// default.
						switch (cell.VAlign) {
							case VerticalAlignment.Top:
								output.WriteAttributeString("valign", "top");
								break;

							case VerticalAlignment.Bottom:
								output.WriteAttributeString("valign", "bottom");
								break;
						}
						// A non-zero indent becomes left padding converted from twips to points.
						if (cell.Indent == 0) {
							WriteStyle(cell, true);
						}
						else {
							WriteStyle(cell, true, GetStyleSetter("padding-left", cell.Indent));
						}

						WriteContent(cell.Content);
						output.WriteEndElement();
					}
				}

				output.WriteEndElement();
			}

			output.WriteEndElement();
		}

		/// <summary>
		/// Text and subtables are written in both modes; images, charts and SWF only in zip mode,
		/// because they need itemDirectory and chartRenderer, which exist only then. Content of any
		/// other type, and null, writes nothing.
		/// </summary>
		void WriteContent(Content content)
		{
			if (content == null) {
				return;
			}

			if (content is TextObject) {
				WriteInlines((content as TextObject).Inlines);
			}
			else if (content is SubtableObject) {
				WriteTable((content as SubtableObject).Subtable);
			}
			else if (zip) {
				if (content is ImageObject) {
					WriteImage((ImageObject)content, true);
				}
				else if (content is ChartObject) {
					// The chart is rendered to a new JPEG in itemDirectory, so it is written
					// without the image cache.
					var img = chartRenderer.RenderChart((ChartObject)content);
					WriteImage(img, false);
				}
				else if (content is SwfObject) {
					WriteSwf((SwfObject)content);
				}
			}
		}

		/// <summary>
		/// The id joins the SWF file name and the counter, for example "movie.swf_0"; the same
		/// number goes into FlashVars as "&amp;ID=0" and to swfJavaScriptBuilder. The movie is
		/// written both as an object with params and as an embed inside it, and the counter
		/// advances only after all three uses.
		/// </summary>
		void WriteSwf(SwfObject swfObject)
		{
			string swfName = Path.GetFileName(swfCache[swfObject.Source]);
			string id = swfName + "_" + curSwfId.ToString();
			output.WriteStartElement("object");
			output.WriteAttributeString("classid", "clsid:D27CDB6E-AE6D-11cf-96B8-444553540000");
			output.WriteAttributeString("id", id);
			output.WriteAttributeString("codebase", "http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab");
			output.WriteAttributeString("width", "100%");
			output.WriteAttributeString("height", "100%");

			output.WriteStartElement("param");
			output.WriteAttributeString("name", "movie");
			output.WriteAttributeString("value", swfName);
			output.WriteEndElement();
			output.WriteStartElement("param");
			output.WriteAttributeString("name", "allowScriptAccess");
			output.WriteAttributeString("value", "always");
			output.WriteEndElement();
			string flashVars = string.Format("&ID={0}", curSwfId.ToString());
			output.WriteStartElement("param");
			output.WriteAttributeString("name", "FlashVars");
			output.WriteAttributeString("value", flashVars);
			output.WriteEndElement();
			output.WriteStartElement("embed");
			output.WriteAttributeString("src", swfName);
			output.WriteAttributeString("FlashVars", flashVars);
			output.WriteAttributeString("name", id);
			output.WriteAttributeString("play", "true");
			output.WriteAttributeString("loop", "false");
			output.WriteAttributeString("type", "application/x-shockwave-flash");
			output.WriteAttributeString("allowScriptAccess", "always");
			output.WriteAttributeString("pluginspage", "http://www.macromedia.com/go/getflashplayer");
			output.WriteAttributeString("width", "100%");
			output.WriteAttributeString("height", "100%");
			output.WriteEndElement();

			output.WriteEndElement();
			DynamicContentResolver.GetSwfObjectData(swfObject);
			swfJavaScriptBuilder.AddSwf(swfObject, curSwfId);
			++curSwfId;
		}

		/// <summary>
		/// Line breaks become br elements; other inlines are wrapped in b, i and u as flagged and
		/// closed in reverse order, so the elements stay properly nested. Hyperlinks recurse into
		/// their own inlines inside an anchor, and numeric runs are formatted with the report
		/// data's culture.
		/// </summary>
		void WriteInlines(IEnumerable<TextInline> inlines)
		{
			foreach (var inline in inlines) {
				if (inline is Br) {
					output.WriteElementString("br", null);
				}
				else {
					bool isBold = inline.IsBold;
					bool isItalic = inline.IsItalic;
					bool isUnderlined = inline.IsUnderlined;

					if (isBold) {
						output.WriteStartElement("b");
					}
					if (isItalic) {
						output.WriteStartElement("i");
					}
					if (isUnderlined) {
						output.WriteStartElement("u");
					}

					if (inline is NumericRun) {
						output.WriteString(DynamicContentResolver.FormatNumber((NumericRun)inline, Data.Culture));
					}
					else if (inline is TextRun) {
						output.WriteString((inline as TextRun).Text);
					}
					else if (inline is InlineContainer) {
						WriteContent((inline as InlineContainer).Content);
					}
					else if (inline is HyperlinkObject) {
						var hyperlink = (HyperlinkObject)inline;
						output.WriteStartElement("a");
						var href = LayoutWriter.FixURL(hyperlink.Url);
						output.WriteAttributeString("href", href);
						WriteInlines(hyperlink.Inlines);
						output.WriteEndElement();
					}

					if (isUnderlined) {
						output.WriteEndElement();
					}
					if (isItalic) {
						output.WriteEndElement();
					}
					if (isBold) {
						output.WriteEndElement();
					}
				}
			}
		}

		/// <summary>
		/// With useCache the image source goes through imageCache; otherwise CreateImageSrc is
		/// called directly for that source.
		/// </summary>
		void WriteImage(ImageObject imageObject, bool useCache)
		{
			output.WriteStartElement("img");
			string src;
			if (useCache) {
				src = imageCache[imageObject.Source];
			}
			else {
				src = CreateImageSrc(imageObject.Source);
			}
			output.WriteAttributeString("src", src);
			WriteStyle(GetStyleSetter("width", imageObject.Width), GetStyleSetter("height", imageObject.Height));
			output.WriteEndElement();
		}

		/// <summary>
		/// With localValuesOnly the element's own style is taken and its override setters are
		/// applied over it; otherwise a new Style is filled from element.GetValue for every
		/// property in Style.Properties. Only values of the expected type become CSS; others count
		/// as unset. Extra setters come last, the trailing space is trimmed, and no style attribute
		/// is written when nothing was collected.
		/// </summary>
		void WriteStyle(ReportElement element, bool localValuesOnly, params string[] additionalSetters)
		{
			Style style = null;
			if (element != null) {
				if (localValuesOnly) {
					style = StyledElement.GetStyle(element);
					var ov = StyledElement.GetOverrideStyle(element);
					if (ov != null) {
						foreach (var f in ov.Setters) {
							style.SetValue(f.Property, f.Value);
						}
					}
				}
				else {
					style = new Style();
					foreach (var p in Style.Properties) {
						style.SetValue(p, element.GetValue(p));
					}
				}
			}

			var value = new StringBuilder();
			if (style != null && !style.IsEmpty) {
				if (style.FontSize is float) {
					value.Append("font-size:" + ((float)style.FontSize).ToString(NumberFormatInfo.InvariantInfo) + "pt; ");
				}
				if (style.ForeColor is Color) {
					value.Append("color:" + ColorTranslator.ToHtml((Color)style.ForeColor) + "; ");
				}
				if (style.BackColor is Color) {
					value.Append("background-color:" + ColorTranslator.ToHtml((Color)style.BackColor) + "; ");
				}
				if (style.FontFamilyName is string) {
					value.Append("font-family:" + (string)style.FontFamilyName + "; ");
				}
				if (style.Bold is bool) {
					value.Append("font-weight:" + (((bool)style.Bold) ? "bold; " : "normal; "));
				}
				if (style.Italic is bool) {
					value.Append("font-style:" + (((bool)style.Italic) ? "italic; " : "normal; "));
				}
				if (style.Underline is bool) {
					value.Append("text-decoration:" + (((bool)style.Underline) ? "underline; " : "none; "));
				}
				if (style.Border is Thick) {
					var t = (Thick)style.Border;
					// Equal non-zero widths on all four sides collapse into one border
					// declaration; otherwise each non-zero side gets its own, so Left 20 and Top 0
					// yield only border-left.
					if (t.Left != 0 && t.Left == t.Top && t.Top == t.Right && t.Right == t.Bottom) {
						value.Append("border: " + Twips.ToPtString(t.Left) + "pt solid black; ");
					}
					else {
						if (t.Left != 0) {
							value.Append("border-left: " + Twips.ToPtString(t.Left) + "pt solid black; ");
						}
						if (t.Top != 0) {
							value.Append("border-top: " + Twips.ToPtString(t.Top) + "pt solid black; ");
						}
						if (t.Right != 0) {
							value.Append("border-right: " + Twips.ToPtString(t.Right) + "pt solid black; ");
						}
						if (t.Bottom != 0) {
							value.Append("border-bottom: " + Twips.ToPtString(t.Bottom) + "pt solid black; ");
						}
					}
				}
			}
			foreach (string setter in additionalSetters) {
				value.Append(setter + "; ");
			}

			if (value.Length != 0) {
				output.WriteAttributeString("style", value.ToString().TrimEnd(' '));
			}
		}

		/// <summary>
		/// Writes a style attribute made only from the given setters, with no element style.
		/// </summary>
		void WriteStyle(params string[] setters)
		{
			WriteStyle(null, false, setters);
		}

		void WriteRawAttribute<T>(string name, T value, T defaultValue)
		{
			if (object.Equals(value, defaultValue)) {
				return;
			}
			output.WriteAttributeString(name, value.ToString().ToLowerInvariant());
		}

		/// <summary>
		/// Runs once, guarded by output. Zip mode creates a random temp directory, a container over
		/// it and a JPEG chart renderer writing into the same container, then opens main.html
		/// there; plain mode writes to OpenOutput directly. The head carries a UTF-8 content-type
		/// meta tag, and html, body and the centred div stay open for Close.
		/// </summary>
		void Initialize()
		{
			if (output != null) {
				return;
			}

			var settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.OmitXmlDeclaration = true;
			settings.CloseOutput = true;

			if (zip) {
				tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				Directory.CreateDirectory(tempDirectory);
				itemDirectory = new FileBasedFileContainer(tempDirectory);
				chartRenderer = new ChartRenderer();
				chartRenderer.Format = "jpg";
				chartRenderer.Directory = itemDirectory;
				output = XmlWriter.Create(File.Create(Path.Combine(tempDirectory, "main.html")), settings);
			}
			else {
				output = XmlWriter.Create(OpenOutput(), settings);
			}

			output.WriteStartElement("html");
			output.WriteStartElement("head");
			output.WriteStartElement("meta");
			output.WriteAttributeString("http-equiv", "Content-Type");
			output.WriteAttributeString("content", "text/html; charset=UTF-8");
			output.WriteEndElement();
			output.WriteEndElement();
			output.WriteStartElement("body");
			output.WriteStartElement("div");
			output.WriteAttributeString("align", "center");
		}

		/// <summary>
		/// Builds a CSS declaration such as "width:…pt" from a twip value via Twips.ToPtString.
		/// </summary>
		string GetStyleSetter(string name, int twips)
		{
			return name + ":" + Twips.ToPtString(twips) + "pt";
		}
	}

	/// <summary>
	/// Написать новейший отчет в упрощенный формат XML. Формат стабилен и существенных изменений не получает.
	/// </summary>
	class WriterToSimplifiedXml : RawDataWriter
	{
		/// <summary>
		/// Writes a Report root with a ReportInfo block and an Areas list holding one Area per
		/// record and one ReportItem per column. ReportTitle is filled from Subtitle and ReportName
		/// from Title.
		/// </summary>
		public override void Write()
		{
			var settings = new XmlWriterSettings();
			settings.CloseOutput = true;
			settings.Indent = true;
			using (var writer = XmlWriter.Create(OpenOutput(), settings)) {
				writer.WriteStartElement("Report");

				writer.WriteStartElement("ReportInfo");
				writer.WriteElementString("ReportTitle", Data.Subtitle);
				writer.WriteElementString("ReportName", Data.Title);
				writer.WriteElementString("TemplateName", Data.TemplateName);
				writer.WriteElementString("ReportType", Data.ReportType);
				writer.WriteElementString("ReportTitle2", Data.Subtitle2);
				writer.WriteEndElement();

				writer.WriteStartElement("Areas");
				// First throws InvalidOperationException when the template has no queries.
				ReportDataQuery query = Template.Queries.First();
				foreach (var record in Data.QueryData(query)) {
					writer.WriteStartElement("Area");
					foreach (var column in record.Columns) {
						writer.WriteStartElement("ReportItem");
						writer.WriteAttributeString("name", column.Name);
						writer.WriteAttributeString("caption", column.Name);
						// Values are converted with the invariant culture; Convert.ToString
						// returns an empty string for null, so such items get an empty value
						// attribute.
						string value = Convert.ToString(
							record.GetValue(new FieldReference(column.Name)),
							CultureInfo.InvariantCulture);
						writer.WriteAttributeString("value", value);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
		}
	}
}
