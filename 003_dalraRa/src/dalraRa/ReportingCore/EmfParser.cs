/*
 * Turns an enhanced metafile's bytes into calls on an EmfOutput. Parse copies the stream into
 * memory, checks the header and walks the records by their type and size fields, handing each to
 * Replay. Replay either updates the drawing state (transforms, map mode, text settings, the
 * selected pen, brush and font, saved states) or turns a shape into a list of move, line and
 * quadratic-curve segments. Every coordinate goes through ToPoint, so the state in force when a
 * record is read decides where it lands. Between a begin-path record and a fill or stroke record,
 * segments gather in a path list instead of being drawn; outside a path they go to the output at
 * once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using Color = System.Drawing.Color;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// Replays an EMF picture (enhanced metafile) record by record on an EmfOutput: shapes, lines,
    /// paths, text and device-independent bitmaps, with pens, brushes and fonts taken from the
    /// picture's object table. The picture's device units are pixels at Dpi; the output gets
    /// points. Records that change nothing the output can show (clipping, palettes, modes) are
    /// skipped.
    /// </summary>
    public class EmfParser
    {
        /// <summary>
        /// Record type numbers as Replay's switch matches them; any type not in the switch, the
        /// header record among them, is read past and ignored.
        /// </summary>
        private const uint EMR_HEADER = 1, EMR_POLYBEZIER = 2, EMR_POLYGON = 3, EMR_POLYLINE = 4, EMR_POLYBEZIERTO = 5,
            EMR_POLYLINETO = 6, EMR_SETWINDOWEXTEX = 9, EMR_SETWINDOWORGEX = 10, EMR_SETVIEWPORTEXTEX = 11,
            EMR_SETVIEWPORTORGEX = 12, EMR_EOF = 14, EMR_SETMAPMODE = 17, EMR_SETTEXTALIGN = 22, EMR_SETTEXTCOLOR = 24,
            EMR_MOVETOEX = 27, EMR_SAVEDC = 33, EMR_RESTOREDC = 34, EMR_SETWORLDTRANSFORM = 35,
            EMR_MODIFYWORLDTRANSFORM = 36, EMR_SELECTOBJECT = 37, EMR_CREATEPEN = 38, EMR_CREATEBRUSHINDIRECT = 39,
            EMR_DELETEOBJECT = 40, EMR_ELLIPSE = 42, EMR_RECTANGLE = 43, EMR_LINETO = 54, EMR_BEGINPATH = 59,
            EMR_ENDPATH = 60, EMR_CLOSEFIGURE = 61, EMR_FILLPATH = 62, EMR_STROKEANDFILLPATH = 63, EMR_STROKEPATH = 64,
            EMR_ABORTPATH = 68, EMR_STRETCHDIBITS = 81, EMR_EXTCREATEFONTINDIRECTW = 82, EMR_EXTTEXTOUTW = 84,
            EMR_POLYBEZIER16 = 85, EMR_POLYGON16 = 86, EMR_POLYLINE16 = 87, EMR_POLYBEZIERTO16 = 88,
            EMR_POLYLINETO16 = 89, EMR_POLYPOLYGON16 = 91, EMR_EXTCREATEPEN = 95;

        /// <summary>
        /// Compared with the four bytes at offset 40 of the first record before the stream is
        /// accepted.
        /// </summary>
        private const uint EmfSignature = 0x464D4520;
        /// <summary>
        /// High bit of an object index that marks a stock object instead of an entry in the object
        /// table.
        /// </summary>
        private const uint StockObject = 0x80000000;
        /// <summary>
        /// TA_CENTER includes TA_RIGHT's bit and TA_BASELINE includes TA_BOTTOM's bit, so DrawText
        /// has to test the wider flag first.
        /// </summary>
        private const uint TA_RIGHT = 2, TA_CENTER = 6, TA_BOTTOM = 8, TA_BASELINE = 24;
        /// <summary>
        /// Only these two map modes scale the window extent to the viewport extent in ToPoint;
        /// every other mode maps one page unit to one device pixel.
        /// </summary>
        private const int MM_ISOTROPIC = 7, MM_ANISOTROPIC = 8;

        // Arial's ascent and descent in ems place text whose alignment is its top or bottom; the
        // picture carries no font metrics.
        private const double Ascent = 0.905, Descent = 0.212;

        /// <summary>
        /// Markers kept in the object table for null pens and brushes, so a selected null object
        /// can be told apart from an unknown index; SelectObject turns them into a null pen or
        /// brush.
        /// </summary>
        private static readonly object NullPen = new object(), NullBrush = new object();

        private enum SegmentKind { Move, Line, Curve }

        /// <summary>
        /// One step of an outline; Move starts a figure without drawing, and Control is read only
        /// for Curve, as the quadratic control point.
        /// </summary>
        private struct Segment
        {
            public SegmentKind Kind;
            public Point Control;
            public Point End;
        }

        /// <summary>
        /// The drawing state that SaveDC and RestoreDC keep.
        /// </summary>
        private class State
        {
            /// <summary>
            /// A null pen or brush means that outline or fill is left out; Draw, Fill and
            /// DrawRectangle test for it.
            /// </summary>
            public EmfPen Pen;
            public EmfBrush Brush;
            public EmfFont Font;
            public Color TextColor = Color.Black;
            public uint TextAlign;
            /// <summary>
            /// Mode 1 gives no window-to-viewport scaling in ToPoint.
            /// </summary>
            public int MapMode = 1;
            /// <summary>
            /// Six affine coefficients in ReadXForm order, starting as the identity.
            /// </summary>
            public double[] World = { 1, 0, 0, 1, 0, 0 };
            /// <summary>
            /// Extents start at 1, so a scaling map mode keeps a 1:1 scale until the picture sets
            /// them.
            /// </summary>
            public double WindowOrgX, WindowOrgY, WindowExtX = 1, WindowExtY = 1;
            public double ViewportOrgX, ViewportOrgY, ViewportExtX = 1, ViewportExtY = 1;

            public State Clone()
            {
                // MemberwiseClone shares the pen, brush and font objects, but World is copied so
                // the saved state keeps its own transform array.
                var state = (State)MemberwiseClone();
                state.World = (double[])World.Clone();
                return state;
            }
        }

        private readonly EmfOutput output;
        /// <summary>
        /// The whole picture; every reader addresses it by absolute byte offset.
        /// </summary>
        private byte[] data;
        private State state;
        /// <summary>
        /// States pushed by SAVEDC; RESTOREDC pops them back into state.
        /// </summary>
        private Stack<State> savedStates;
        /// <summary>
        /// Created pens, brushes and fonts by the handle index in their create record; a later
        /// create with the same index replaces the entry.
        /// </summary>
        private Dictionary<uint, object> objects;
        /// <summary>
        /// Null while no path is open; BEGINPATH makes it a list that Draw appends to instead of
        /// drawing.
        /// </summary>
        private List<Segment> path;
        /// <summary>
        /// Pen position where LINETO, POLYLINETO and POLYBEZIERTO start; the segment builders move
        /// it to their last point.
        /// </summary>
        private Point current;
        /// <summary>
        /// Start of the current figure, where CLOSEFIGURE draws back to.
        /// </summary>
        private Point figureStart;

        public EmfParser(EmfOutput output)
        {
            this.output = output;
            // 96 device pixels per inch make one device pixel 0.75 points.
            Dpi = 96;
        }

        /// <summary>
        /// Resolution of the picture's device units.
        /// </summary>
        public int Dpi { get; set; }

        public void Parse(Stream stream)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            data = buffer.ToArray();
            // Shorter data, a first record of another type or a different signature at offset 40
            // is rejected before anything is drawn.
            if (data.Length < 88 || U32(0) != EMR_HEADER || U32(40) != EmfSignature)
                throw new InvalidDataException("The stream holds no EMF picture");

            // Each call starts from fresh state and an empty object table, so one parser can
            // replay several pictures; the defaults are a black one-pixel pen, a white brush and a
            // 12-pixel Arial font, 9 points at 96 dpi.
            state = new State();
            state.Pen = new EmfPen() { Color = Color.Black, Width = DevicePixel };
            state.Brush = new EmfBrush() { Color = Color.White };
            state.Font = new EmfFont() { Typeface = "Arial", Size = 12 * DevicePixel };
            savedStates = new Stack<State>();
            objects = new Dictionary<uint, object>();
            path = null;

            int offset = 0;
            while (offset + 8 <= data.Length)
            {
                uint type = U32(offset);
                int size = (int)U32(offset + 4);
                // A size below 8 also stops the walk, so a zero size cannot loop forever; a record
                // running past the data ends it too.
                if (size < 8 || offset + size > data.Length || type == EMR_EOF)
                    break;
                Replay(type, offset);
                offset += size;
            }
        }

        /// <summary>
        /// r is the record's offset; each field is read at r plus its place in the record, after
        /// the eight bytes of type and size.
        /// </summary>
        private void Replay(uint type, int r)
        {
            switch (type)
            {
                case EMR_SETMAPMODE:
                    state.MapMode = I32(r + 8);
                    break;
                case EMR_SETWINDOWORGEX:
                    state.WindowOrgX = I32(r + 8);
                    state.WindowOrgY = I32(r + 12);
                    break;
                case EMR_SETWINDOWEXTEX:
                    state.WindowExtX = I32(r + 8);
                    state.WindowExtY = I32(r + 12);
                    break;
                case EMR_SETVIEWPORTORGEX:
                    state.ViewportOrgX = I32(r + 8);
                    state.ViewportOrgY = I32(r + 12);
                    break;
                case EMR_SETVIEWPORTEXTEX:
                    state.ViewportExtX = I32(r + 8);
                    state.ViewportExtY = I32(r + 12);
                    break;
                case EMR_SETWORLDTRANSFORM:
                    state.World = ReadXForm(r + 8);
                    break;
                case EMR_MODIFYWORLDTRANSFORM:
                    ModifyWorldTransform(ReadXForm(r + 8), U32(r + 32));
                    break;
                case EMR_SAVEDC:
                    savedStates.Push(state.Clone());
                    break;
                case EMR_RESTOREDC:
                    // A negative count goes back that many saves; a positive one names a save by
                    // its depth from the bottom.
                    int n = I32(r + 8);
                    // With three saves s1, s2, s3: n = -1 pops once and restores s3; n = 2 gives 3
                    // - 2 + 1 = 2 pops, restores s2 and leaves s1 saved. The loop stops early when
                    // the stack runs out.
                    int pops = n < 0 ? -n : savedStates.Count - n + 1;
                    for (int i = 0; i < pops && savedStates.Count > 0; i++)
                        state = savedStates.Pop();
                    break;
                case EMR_SETTEXTCOLOR:
                    state.TextColor = ReadColor(r + 8);
                    break;
                case EMR_SETTEXTALIGN:
                    state.TextAlign = U32(r + 8);
                    break;
                case EMR_CREATEPEN:
                    // Handle at +8, style at +12, width as the x of a point at +16, colour at +24.
                    objects[U32(r + 8)] = CreatePen(U32(r + 12), I32(r + 16), ReadColor(r + 24));
                    break;
                case EMR_EXTCREATEPEN:
                    // The extended pen keeps its handle at +8, but its style, width and colour sit
                    // further in, at +28, +32 and +40.
                    objects[U32(r + 8)] = CreatePen(U32(r + 28), I32(r + 32), ReadColor(r + 40));
                    break;
                case EMR_CREATEBRUSHINDIRECT:
                    // Hatched brushes are drawn in their colour; only the null brush style (1) paints
                    // nothing.
                    objects[U32(r + 8)] = U32(r + 12) == 1 ? NullBrush : new EmfBrush() { Color = ReadColor(r + 16) };
                    break;
                case EMR_EXTCREATEFONTINDIRECTW:
                    // The font description starts at +12, right after the handle.
                    objects[U32(r + 8)] = CreateFont(r + 12);
                    break;
                case EMR_SELECTOBJECT:
                    SelectObject(U32(r + 8));
                    break;
                case EMR_DELETEOBJECT:
                    // An object already selected stays in the state; only later selects by this
                    // index find nothing.
                    objects.Remove(U32(r + 8));
                    break;
                case EMR_MOVETOEX:
                    // Sets the figure start too, so a later CLOSEFIGURE returns here.
                    current = figureStart = ToPoint(I32(r + 8), I32(r + 12));
                    if (path != null)
                        path.Add(new Segment() { Kind = SegmentKind.Move, End = current });
                    break;
                case EMR_LINETO:
                    {
                        // start is taken before LinesFrom, which moves current to the new end.
                        Point start = current;
                        Draw(LinesFrom(start, new[] { ToPoint(I32(r + 8), I32(r + 12)) }), false, start);
                        break;
                    }
                case EMR_RECTANGLE:
                    DrawRectangle(ReadBox(r + 8));
                    break;
                case EMR_ELLIPSE:
                    Draw(Ellipse(ReadBox(r + 8)), true);
                    break;
                case EMR_POLYGON:
                case EMR_POLYGON16:
                    // The point count at +24 follows the bounds rectangle at +8; points start at
                    // +28.
                    Draw(Polygon(ReadPoints(r + 28, U32(r + 24), type == EMR_POLYGON16)), true);
                    break;
                case EMR_POLYPOLYGON16:
                    DrawPolyPolygon(r);
                    break;
                case EMR_POLYLINE:
                case EMR_POLYLINE16:
                    {
                        Point[] points = ReadPoints(r + 28, U32(r + 24), type == EMR_POLYLINE16);
                        if (points.Length > 0)
                            Draw(LinesFrom(points[0], points, true), false, points[0]);
                        break;
                    }
                case EMR_POLYLINETO:
                case EMR_POLYLINETO16:
                    {
                        Point start = current;
                        Draw(LinesFrom(start, ReadPoints(r + 28, U32(r + 24), type == EMR_POLYLINETO16)), false, start);
                        break;
                    }
                case EMR_POLYBEZIER:
                case EMR_POLYBEZIER16:
                    {
                        Point[] points = ReadPoints(r + 28, U32(r + 24), type == EMR_POLYBEZIER16);
                        if (points.Length > 0)
                            Draw(BeziersFrom(points[0], points, 1, true), false, points[0]);
                        break;
                    }
                case EMR_POLYBEZIERTO:
                case EMR_POLYBEZIERTO16:
                    {
                        Point start = current;
                        // Every point here is a control or end point, so triples begin at index 0
                        // from the current point.
                        Draw(BeziersFrom(start, ReadPoints(r + 28, U32(r + 24), type == EMR_POLYBEZIERTO16), 0, false), false, start);
                        break;
                    }
                case EMR_BEGINPATH:
                    path = new List<Segment>();
                    break;
                case EMR_CLOSEFIGURE:
                    if (path != null)
                    {
                        path.Add(new Segment() { Kind = SegmentKind.Line, End = figureStart });
                        current = figureStart;
                    }
                    break;
                case EMR_ABORTPATH:
                    path = null;
                    break;
                case EMR_ENDPATH:
                    // The path stays until a fill or stroke record uses it.
                    break;
                case EMR_FILLPATH:
                    PaintPath(null, state.Brush);
                    break;
                case EMR_STROKEANDFILLPATH:
                    PaintPath(state.Pen, state.Brush);
                    break;
                case EMR_STROKEPATH:
                    // Stroking starts at the first segment's end, which is the path's opening
                    // move; the path is dropped whether or not anything is drawn.
                    if (path != null && path.Count > 0 && state.Pen != null)
                        Stroke(state.Pen, path, path[0].End);
                    path = null;
                    break;
                case EMR_EXTTEXTOUTW:
                    DrawText(r);
                    break;
                case EMR_STRETCHDIBITS:
                    DrawBitmap(r);
                    break;
            }
        }

        #region Objects

        /// <summary>
        /// 72 / 96 = 0.75 points at the default Dpi.
        /// </summary>
        private double DevicePixel
        {
            get { return 72.0 / Dpi; }
        }

        /// <summary>
        /// Pen style 5 is the null pen; a zero width draws one device pixel wide.
        /// </summary>
        private object CreatePen(uint style, int width, Color color)
        {
            // The low four bits hold the line style; dashed styles are drawn solid.
            if ((style & 0x0F) == 5)
                return NullPen;
            // Other widths go through ToLength, so map mode and world scale apply: width 2 in an
            // anisotropic mode with window extent 1000 and viewport extent 100 becomes 0.2 pixels,
            // 0.15 points at 96 dpi.
            double w = width == 0 ? DevicePixel : ToLength(width);
            return new EmfPen() { Color = color, Width = w };
        }

        private EmfFont CreateFont(int f)
        {
            // The face name is 32 UTF-16 characters at +28, cut at the first NUL; height is at +0,
            // escapement in tenths of a degree at +8, weight at +16 and the italic byte at +20.
            var face = Encoding.Unicode.GetString(data, f + 28, 64);
            int end = face.IndexOf('\0');
            // The height's sign is dropped and its magnitude becomes the size through the vertical
            // scale; weight 600 and above counts as bold, so 700 is bold and 400 is not.
            return new EmfFont()
            {
                Typeface = end >= 0 ? face.Substring(0, end) : face,
                Size = ToLength(Math.Abs(I32(f))),
                Angle = I32(f + 8) / 10.0,
                Bold = I32(f + 16) >= 600,
                Italic = data[f + 20] != 0
            };
        }

        /// <summary>
        /// Stock indices give a new object on every select; an unknown table index or stock index
        /// leaves the state unchanged, since null matches no branch.
        /// </summary>
        private void SelectObject(uint index)
        {
            object obj;
            if ((index & StockObject) != 0)
                obj = GetStockObject(index & ~StockObject);
            else if (!objects.TryGetValue(index, out obj))
                return;

            // as turns the null markers into null, which turns off the outline or fill.
            if (obj is EmfPen || obj == NullPen)
                state.Pen = obj as EmfPen;
            else if (obj is EmfBrush || obj == NullBrush)
                state.Brush = obj as EmfBrush;
            else if (obj is EmfFont)
                state.Font = (EmfFont)obj;
        }

        /// <summary>
        /// 0 to 4 are brushes from white to black, 5 the null brush, 6 and 7 white and black
        /// one-pixel pens, 8 the null pen; any other index gives null.
        /// </summary>
        private object GetStockObject(uint index)
        {
            switch (index)
            {
                case 0: return new EmfBrush() { Color = Color.White };
                case 1: return new EmfBrush() { Color = Color.FromArgb(192, 192, 192) };
                case 2: return new EmfBrush() { Color = Color.FromArgb(128, 128, 128) };
                case 3: return new EmfBrush() { Color = Color.FromArgb(64, 64, 64) };
                case 4: return new EmfBrush() { Color = Color.Black };
                case 5: return NullBrush;
                case 6: return new EmfPen() { Color = Color.White, Width = DevicePixel };
                case 7: return new EmfPen() { Color = Color.Black, Width = DevicePixel };
                case 8: return NullPen;
                default: return null;
            }
        }

        #endregion

        #region Shapes

        /// <summary>
        /// ReadBox has already ordered the corners; inside a path the rectangle joins as a closed
        /// four-corner figure.
        /// </summary>
        private void DrawRectangle(Rect rect)
        {
            if (path != null)
            {
                Draw(Polygon(new[] { rect.TopLeft, rect.TopRight, rect.BottomRight, rect.BottomLeft }), true);
                return;
            }
            if (state.Pen != null || state.Brush != null)
                output.DrawRectangle(state.Pen, state.Brush, rect);
        }

        /// <summary>
        /// Polygon count at +24, total point count at +28, one count per polygon from +32, then all
        /// 16-bit points. With 2 polygons of 3 and 4 points, points start at +40 and the second
        /// polygon at +52.
        /// </summary>
        private void DrawPolyPolygon(int r)
        {
            uint polygons = U32(r + 24);
            int points = r + 32 + (int)polygons * 4;
            var segments = new List<Segment>();
            for (int i = 0; i < polygons; i++)
            {
                uint count = U32(r + 32 + i * 4);
                segments.AddRange(Polygon(ReadPoints(points, count, true)));
                points += (int)count * 4;
            }
            // All polygons go out as one outline, with a move opening each, and are filled once.
            Draw(segments, true);
        }

        /// <summary>
        /// Inside a path the segments join it; otherwise closed shapes are filled and outlined and
        /// open ones stroked at once from start.
        /// </summary>
        private void Draw(List<Segment> segments, bool closed, Point start = default(Point))
        {
            // Closed shapes reach Fill even with a null pen, since Fill passes the pen on and
            // skips only when pen and brush are both null.
            if (path != null)
                path.AddRange(segments);
            else if (closed)
                Fill(state.Pen, state.Brush, segments);
            else if (state.Pen != null)
                Stroke(state.Pen, segments, start);
        }

        /// <summary>
        /// FILLPATH passes a null pen so only the fill shows; the path is cleared after use, and
        /// also when none was open.
        /// </summary>
        private void PaintPath(EmfPen pen, EmfBrush brush)
        {
            if (path != null)
                Fill(pen, brush, path);
            path = null;
        }

        private void Fill(EmfPen pen, EmfBrush brush, List<Segment> segments)
        {
            if (segments.Count == 0 || (pen == null && brush == null))
                return;
            output.BeginDrawPolygon(pen, brush);
            foreach (var segment in segments)
            {
                // Segment kinds map one to one onto the output's MoveTo, LineTo and CurveTo.
                switch (segment.Kind)
                {
                    case SegmentKind.Move:
                        output.MoveTo(segment.End);
                        break;
                    case SegmentKind.Line:
                        output.LineTo(segment.End);
                        break;
                    default:
                        output.CurveTo(segment.Control, segment.End);
                        break;
                }
            }
            output.EndDrawPolygon();
        }

        /// <summary>
        /// Strokes segment by segment; curves are drawn as eight straight pieces each.
        /// </summary>
        private void Stroke(EmfPen pen, List<Segment> segments, Point start)
        {
            // Move segments draw nothing but still reset from through the assignment at the end of
            // the loop.
            Point from = start;
            foreach (var segment in segments)
            {
                if (segment.Kind == SegmentKind.Line)
                    output.DrawLine(pen, from, segment.End);
                else if (segment.Kind == SegmentKind.Curve)
                {
                    Point last = from;
                    for (int i = 1; i <= 8; i++)
                    {
                        // Each piece ends at B(t) = u²·from + 2ut·control + t²·end; at t = 0.5
                        // with from (0,0), control (2,6) and end (4,0) that is (2,3).
                        double t = i / 8.0, u = 1 - t;
                        var p = new Point(u * u * from.X + 2 * u * t * segment.Control.X + t * t * segment.End.X,
                            u * u * from.Y + 2 * u * t * segment.Control.Y + t * t * segment.End.Y);
                        output.DrawLine(pen, last, p);
                        last = p;
                    }
                }
                from = segment.End;
            }
        }

        /// <summary>
        /// An empty array gives no segments and leaves current alone; otherwise the closing line
        /// ends at the first point, which becomes current and the figure start.
        /// </summary>
        private List<Segment> Polygon(Point[] points)
        {
            var segments = new List<Segment>();
            if (points.Length == 0)
                return segments;
            segments.Add(new Segment() { Kind = SegmentKind.Move, End = points[0] });
            for (int i = 1; i < points.Length; i++)
                segments.Add(new Segment() { Kind = SegmentKind.Line, End = points[i] });
            segments.Add(new Segment() { Kind = SegmentKind.Line, End = points[0] });
            current = figureStart = points[0];
            return segments;
        }

        /// <summary>
        /// Lines from start through the points (the first skipped when it is start itself); the
        /// last point becomes the current position.
        /// </summary>
        private List<Segment> LinesFrom(Point start, Point[] points, bool newFigure = false)
        {
            var segments = new List<Segment>();
            // A move is also added when the open path is still empty, so every path begins with a
            // Move that Stroke and Fill start from.
            if (newFigure || (path != null && path.Count == 0))
            {
                segments.Add(new Segment() { Kind = SegmentKind.Move, End = start });
                figureStart = start;
            }
            current = start;
            // With newFigure the first point is start itself and is skipped.
            for (int i = newFigure ? 1 : 0; i < points.Length; i++)
                segments.Add(new Segment() { Kind = SegmentKind.Line, End = points[i] });
            if (points.Length > 0)
                current = points[points.Length - 1];
            return segments;
        }

        /// <summary>
        /// Cubic Bézier segments (two control points and an end point each, starting at index
        /// first) as quadratic segments: each cubic is halved and each half becomes the quadratic
        /// that meets it at both ends and at its middle.
        /// </summary>
        private List<Segment> BeziersFrom(Point start, Point[] points, int first, bool newFigure)
        {
            var segments = new List<Segment>();
            // Same opening move rule as LinesFrom, so a path begun by a curve also starts with a
            // Move.
            if (newFigure || (path != null && path.Count == 0))
            {
                segments.Add(new Segment() { Kind = SegmentKind.Move, End = start });
                figureStart = start;
            }
            Point p0 = start;
            // Points beyond the last full triple are ignored.
            for (int i = first; i + 2 < points.Length; i += 3)
            {
                Point c1 = points[i], c2 = points[i + 1], p3 = points[i + 2];
                // De Casteljau split at t = 0.5: m is the cubic's midpoint, m01 and m012 are the
                // first half's controls, m123 and m23 the second's.
                Point m01 = Mid(p0, c1), m12 = Mid(c1, c2), m23 = Mid(c2, p3);
                Point m012 = Mid(m01, m12), m123 = Mid(m12, m23), m = Mid(m012, m123);
                AddQuadratic(segments, p0, m01, m012, m);
                AddQuadratic(segments, m, m123, m23, p3);
                p0 = p3;
            }
            current = p0;
            return segments;
        }

        private static void AddQuadratic(List<Segment> segments, Point p0, Point c1, Point c2, Point p3)
        {
            // Setting the quadratic's midpoint (p0 + 2q + p3) / 4 equal to the cubic's (p0 + 3c1 +
            // 3c2 + p3) / 8 gives q. Example: p0 (0,0), c1 (0,4), c2 (4,4), p3 (4,0) yields q
            // (2,6), and both curves pass through (2,3).
            var control = new Point((3 * (c1.X + c2.X) - p0.X - p3.X) / 4, (3 * (c1.Y + c2.Y) - p0.Y - p3.Y) / 4);
            segments.Add(new Segment() { Kind = SegmentKind.Curve, Control = control, End = p3 });
        }

        /// <summary>
        /// Four cubic quarters, with the usual 0.5523 control distance.
        /// </summary>
        private List<Segment> Ellipse(Rect box)
        {
            // Starts at the right-hand midpoint and runs through bottom, left and top in Y-down
            // coordinates; 13 points make four cubics after the start, each split in two, giving a
            // move and eight curves.
            double k = 0.5523, cx = box.X + box.Width / 2, cy = box.Y + box.Height / 2, rx = box.Width / 2, ry = box.Height / 2;
            var points = new[]
            {
                new Point(cx + rx, cy),
                new Point(cx + rx, cy + k * ry), new Point(cx + k * rx, cy + ry), new Point(cx, cy + ry),
                new Point(cx - k * rx, cy + ry), new Point(cx - rx, cy + k * ry), new Point(cx - rx, cy),
                new Point(cx - rx, cy - k * ry), new Point(cx - k * rx, cy - ry), new Point(cx, cy - ry),
                new Point(cx + k * rx, cy - ry), new Point(cx + rx, cy - k * ry), new Point(cx + rx, cy)
            };
            return BeziersFrom(points[0], points, 1, true);
        }

        private static Point Mid(Point a, Point b)
        {
            return new Point((a.X + b.X) / 2, (a.Y + b.Y) / 2);
        }

        #endregion

        #region Text and images

        /// <summary>
        /// Places each character at the reference point plus the advances the record gives; without
        /// advances each character takes half an em. The alignment moves the run along and across
        /// its baseline, which follows the font's angle.
        /// </summary>
        private void DrawText(int r)
        {
            // Reference point at +36, character count at +44, string offset at +48, options at +52
            // and advance array offset at +72, the offsets counted from the record start.
            int count = (int)U32(r + 44);
            int offString = (int)U32(r + 48);
            uint options = U32(r + 52);
            int offDx = (int)U32(r + 72);
            if (count == 0)
                return;

            EmfFont font = state.Font;
            string text = Encoding.Unicode.GetString(data, r + offString, count * 2);
            var advances = new double[count];
            double total = 0;
            // ETO_PDY (0x2000) gives an X and a Y advance per character.
            int step = (options & 0x2000) != 0 ? 8 : 4;
            // Only the X advance is read; with ETO_PDY each Y advance is stepped over. Without an
            // advance array each character gets half the font size, 6 points for a 12-point font.
            for (int i = 0; i < count; i++)
            {
                advances[i] = offDx != 0 ? ToLength(I32(r + offDx + i * step)) : font.Size / 2;
                total += advances[i];
            }

            // The angle is counter-clockwise but Y points down, so the run direction's Y is
            // negated: at 90 degrees along is (0,-1), up the page, and down is (1,0).
            double angle = font.Angle * Math.PI / 180;
            var along = new Vector(Math.Cos(angle), -Math.Sin(angle));
            var down = new Vector(Math.Sin(angle), Math.Cos(angle));
            Point p = ToPoint(I32(r + 36), I32(r + 40));

            uint align = state.TextAlign;
            // Centre is tested before right because its value includes the right bit.
            if ((align & TA_CENTER) == TA_CENTER)
                p -= along * (total / 2);
            else if ((align & TA_RIGHT) != 0)
                p -= along * total;
            // Baseline is tested before bottom for the same reason and needs no move. The default
            // top alignment moves down by the ascent, 0.905 × 12 = 10.86 points for a 12-point
            // font; bottom moves up by the descent.
            if ((align & TA_BASELINE) == TA_BASELINE)
            {
            }
            else if ((align & TA_BOTTOM) != 0)
                p -= down * (font.Size * Descent);
            else
                p += down * (font.Size * Ascent);

            output.BeginDrawTextRun(font, state.TextColor);
            for (int i = 0; i < count; i++)
            {
                // Control characters still advance the position but are not drawn.
                if (!char.IsControl(text[i]))
                    output.DrawChar(text[i], p);
                p += along * advances[i];
            }
            output.EndDrawTextRun();
        }

        /// <summary>
        /// The bitmap header and bits of the record become a bitmap file.
        /// </summary>
        private void DrawBitmap(int r)
        {
            // Destination x and y at +24 and +28, header and bits as offset-size pairs from +48 to
            // +60, destination width and height at +72 and +76.
            int offBmi = (int)U32(r + 48), cbBmi = (int)U32(r + 52);
            int offBits = (int)U32(r + 56), cbBits = (int)U32(r + 60);
            if (cbBmi == 0)
                return;
            int x = I32(r + 24), y = I32(r + 28), cx = I32(r + 72), cy = I32(r + 76);

            // A bitmap file is a 14-byte file header followed by the record's header and bits;
            // 'BM', the total size at byte 2 and the bits offset at byte 10 are filled in, the
            // rest stays zero.
            var file = new byte[14 + cbBmi + cbBits];
            file[0] = (byte)'B';
            file[1] = (byte)'M';
            BitConverter.GetBytes(file.Length).CopyTo(file, 2);
            BitConverter.GetBytes(14 + cbBmi).CopyTo(file, 10);
            Array.Copy(data, r + offBmi, file, 14, cbBmi);
            Array.Copy(data, r + offBits, file, 14 + cbBmi, cbBits);
            // The Rect spans both transformed corners, so a flipped mapping still gives a
            // non-negative size.
            output.DrawImage(file, new Rect(ToPoint(x, y), ToPoint(x + cx, y + cy)));
        }

        #endregion

        #region Coordinates

        /// <summary>
        /// Logical units through the world transform to page units, through window and viewport to
        /// device pixels, then to points.
        /// </summary>
        private Point ToPoint(double x, double y)
        {
            // Row-vector convention: x' = x·M11 + y·M21 + Dx and y' = x·M12 + y·M22 + Dy.
            double[] w = state.World;
            double px = x * w[0] + y * w[2] + w[4];
            double py = x * w[1] + y * w[3] + w[5];
            double sx = 1, sy = 1;
            // Zero window extents would divide by zero, so the scale then stays 1.
            if ((state.MapMode == MM_ANISOTROPIC || state.MapMode == MM_ISOTROPIC) && state.WindowExtX != 0 && state.WindowExtY != 0)
            {
                sx = state.ViewportExtX / state.WindowExtX;
                sy = state.ViewportExtY / state.WindowExtY;
            }
            // At 96 dpi, anisotropic, window extent 1000, viewport extent 100 and origins 0: x =
            // 500 gives 50 device pixels, 37.5 points.
            double dx = (px - state.WindowOrgX) * sx + state.ViewportOrgX;
            double dy = (py - state.WindowOrgY) * sy + state.ViewportOrgY;
            return new Point(dx * DevicePixel, dy * DevicePixel);
        }

        /// <summary>
        /// A vertical logical length in points.
        /// </summary>
        private double ToLength(double length)
        {
            // Measuring the transformed vector keeps the length positive when the Y axis is
            // flipped or rotated.
            return (ToPoint(0, length) - ToPoint(0, 0)).Length;
        }

        private void ModifyWorldTransform(double[] m, uint mode)
        {
            // Mode 1 resets to identity, 2 applies m before the current transform, 3 after it, 4
            // replaces it; other modes change nothing.
            switch (mode)
            {
                case 1:
                    state.World = new double[] { 1, 0, 0, 1, 0, 0 };
                    break;
                case 2:
                    state.World = Multiply(m, state.World);
                    break;
                case 3:
                    state.World = Multiply(state.World, m);
                    break;
                case 4:
                    state.World = m;
                    break;
            }
        }

        /// <summary>
        /// The transform that applies a, then b.
        /// </summary>
        private static double[] Multiply(double[] a, double[] b)
        {
            // Example: a scale by 2 then a shift by (5,0) gives {2,0,0,2,5,0}, which maps (1,1) to
            // (7,2).
            return new[]
            {
                a[0] * b[0] + a[1] * b[2], a[0] * b[1] + a[1] * b[3],
                a[2] * b[0] + a[3] * b[2], a[2] * b[1] + a[3] * b[3],
                a[4] * b[0] + a[5] * b[2] + b[4], a[4] * b[1] + a[5] * b[3] + b[5]
            };
        }

        #endregion

        #region Reading

        private uint U32(int offset)
        {
            return BitConverter.ToUInt32(data, offset);
        }

        private int I32(int offset)
        {
            return BitConverter.ToInt32(data, offset);
        }

        private double[] ReadXForm(int offset)
        {
            // Six 32-bit floats in the order M11, M12, M21, M22, Dx, Dy.
            var m = new double[6];
            for (int i = 0; i < 6; i++)
                m[i] = BitConverter.ToSingle(data, offset + i * 4);
            return m;
        }

        private Color ReadColor(int offset)
        {
            // Bytes are red, green, blue; the fourth byte is not read and the colour is opaque.
            return Color.FromArgb(data[offset], data[offset + 1], data[offset + 2]);
        }

        private Rect ReadBox(int offset)
        {
            // Left, top, right and bottom as 32-bit values, each corner transformed; Rect orders
            // them so width and height are non-negative.
            return new Rect(ToPoint(I32(offset), I32(offset + 4)), ToPoint(I32(offset + 8), I32(offset + 12)));
        }

        private Point[] ReadPoints(int offset, uint count, bool shortPoints)
        {
            // 16-bit pairs take 4 bytes each and 32-bit pairs 8; each point is transformed as it
            // is read, so the state at read time decides its place.
            var points = new Point[count];
            for (int i = 0; i < count; i++)
            {
                if (shortPoints)
                    points[i] = ToPoint(BitConverter.ToInt16(data, offset + i * 4), BitConverter.ToInt16(data, offset + i * 4 + 2));
                else
                    points[i] = ToPoint(I32(offset + i * 8), I32(offset + i * 8 + 4));
            }
            return points;
        }

        #endregion
    }
}
