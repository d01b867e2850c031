/*
 * Feeds EmfParser a hand-built enhanced metafile and checks the drawing calls it makes. Record
 * appends one record to a shared stream. RecordingOutput logs every call as invariant text, with
 * colours as six hex digits and a missing pen or brush as a dash. Coordinates go in as pixels at
 * 96 dpi and come out in points, each value times 72/96.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using dalraRa.ReportingCore;
using Xunit;
using Color = System.Drawing.Color;

namespace dalraRa.Tests.Reporting
{
	public class EmfParserTests
	{
		private class RecordingOutput : EmfOutput
		{
			public readonly List<string> Calls = new List<string>();

			private void Add(string format, params object[] args)
			{
				// Invariant culture keeps the decimal point a dot, so 1.5 prints the same on every
				// machine.
				Calls.Add(string.Format(CultureInfo.InvariantCulture, format, args));
			}

			private static string Pen(EmfPen pen)
			{
				// The mask drops the alpha byte and leaves RRGGBB.
				return pen == null ? "-" : string.Format(CultureInfo.InvariantCulture, "{0:X6}/{1}", pen.Color.ToArgb() & 0xFFFFFF, pen.Width);
			}

			private static string Brush(EmfBrush brush)
			{
				return brush == null ? "-" : (brush.Color.ToArgb() & 0xFFFFFF).ToString("X6");
			}

			public override void DrawRectangle(EmfPen stroke, EmfBrush fill, Rect rect) { Add("rect {0} {1} {2},{3},{4},{5}", Pen(stroke), Brush(fill), rect.X, rect.Y, rect.Width, rect.Height); }
			public override void DrawLine(EmfPen pen, Point p1, Point p2) { Add("line {0} {1},{2} {3},{4}", Pen(pen), p1.X, p1.Y, p2.X, p2.Y); }
			public override void BeginDrawTextRun(EmfFont font, Color color) { Add("text {0} {1} {2} {3:X6}", font.Typeface, font.Size, font.Bold, color.ToArgb() & 0xFFFFFF); }
			public override void DrawChar(char c, Point p) { Add("char {0} {1},{2}", c, p.X, p.Y); }
			public override void EndDrawTextRun() { Add("end text"); }
			public override void BeginDrawPolygon(EmfPen stroke, EmfBrush fill) { Add("polygon {0} {1}", Pen(stroke), Brush(fill)); }
			public override void MoveTo(Point p) { Add("move {0},{1}", p.X, p.Y); }
			public override void LineTo(Point p) { Add("to {0},{1}", p.X, p.Y); }
			public override void CurveTo(Point control, Point end) { Add("curve {0},{1} {2},{3}", control.X, control.Y, end.X, end.Y); }
			public override void EndDrawPolygon() { Add("end polygon"); }
			public override void DrawImage(byte[] buffer, Rect targetRect) { Add("image {0}", buffer.Length); }
		}

		private readonly MemoryStream emf = new MemoryStream();

		/// <summary>
		/// Each field is written little-endian. Strings go in as UTF-16 bytes without a terminator,
		/// byte values as one byte, and everything else is cast to int, so other fields must be
		/// boxed ints. The size field adds 8 for the type and size words themselves.
		/// </summary>
		private void Record(uint type, params object[] fields)
		{
			var body = new MemoryStream();
			var writer = new BinaryWriter(body);
			foreach (object field in fields)
			{
				if (field is string)
					writer.Write(Encoding.Unicode.GetBytes((string)field));
				else if (field is byte)
					writer.Write((byte)field);
				else
					writer.Write((int)field);
			}
			// Records are appended in call order to the same stream, so the test writes them in
			// the order the parser must see them.
			var record = new BinaryWriter(emf);
			record.Write(type);
			record.Write((uint)body.Length + 8);
			record.Write(body.ToArray());
		}

		[Fact]
		public void ReplaysPensBrushesShapesPathsAndTextInPoints()
		{
			// Header: bounds, frame, signature, version, size, records, handles, description, palette, device, millimetres.
			Record(1, 0, 0, 192, 96, 0, 0, 5080, 2540, 0x464D4520, 0x10000, 0, 0, 3, 0, 0, 0, 1920, 1080, 508, 285);
			// Colours are stored blue-green-red from the high byte down, so 0x0000FF reads as red
			// and prints as FF0000.
			Record(38, 1, 0, 2, 0, 0x0000FF);           // pen 1: solid, 2 px, red
			Record(39, 2, 0, 0x00FF00, 0);              // brush 2: solid green
			Record(37, 1);
			Record(37, 2);
			Record(43, 0, 0, 96, 48);                   // rectangle
			Record(27, 0, 96);                          // move to
			Record(54, 192, 96);                        // line to
			Record(37, unchecked((int)0x80000008));     // stock null pen
			Record(59);                                 // begin path: triangle
			// Each point packs x into the low 16 bits and y into the high bits. For example, 20 |
			// (10 << 16) is x 20, y 10, which prints as 15,7.5.
			Record(86, 0, 0, 0, 0, 3, 10 << 16, 20 | (10 << 16), 20 | (30 << 16));
			Record(60);
			Record(62, 0, 0, 0, 0);                     // fill path
			// A height of -16 pixels gives 12pt, and weight 700 reads as bold.
			Record(82, 3, -16, 0, 0, 0, 700, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, "Arial".PadRight(32, '\0'));
			Record(37, 3);
			Record(24, 0xFF0000);                       // text colour blue
			Record(22, 24);                             // baseline alignment
			// The two characters start at 10,20 and advance by 10 pixels each, giving 7.5,15 and
			// then 15,15.
			Record(84, 0, 0, 0, 0, 1, 0, 0, 10, 20, 2, 76, 0, 0, 0, 0, 0, 80, "Ab", 10, 10);
			Record(14, 0, 0, 0);

			var output = new RecordingOutput();
			// The writes left the stream at its end, so it is rewound before parsing.
			emf.Position = 0;
			new EmfParser(output) { Dpi = 96 }.Parse(emf);

			// The 2-pixel pen becomes 1.5pt, and the 96×48 rectangle becomes 72×36. The null pen
			// selected before the path leaves the polygon without a stroke, shown as a dash.
			Assert.Equal(new[]
			{
				"rect FF0000/1.5 00FF00 0,0,72,36",
				"line FF0000/1.5 0,72 144,72",
				"polygon - 00FF00", "move 0,7.5", "to 15,7.5", "to 15,22.5", "to 0,7.5", "end polygon",
				"text Arial 12 True 0000FF", "char A 7.5,15", "char b 15,15", "end text"
			}, output.Calls);
		}
	}
}
