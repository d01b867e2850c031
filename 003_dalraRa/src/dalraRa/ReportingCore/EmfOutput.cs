using System.Windows;
using Color = System.Drawing.Color;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// Receives the drawing of an EMF picture from EmfParser. Coordinates are points (1/72 inch)
    /// measured from the picture's top-left corner, with Y pointing down.
    /// </summary>
    public abstract class EmfOutput
    {
        /// <summary>
        /// A null stroke or fill means that part is not drawn.
        /// </summary>
        public abstract void DrawRectangle(EmfPen stroke, EmfBrush fill, Rect rect);

        public abstract void DrawLine(EmfPen pen, Point p1, Point p2);

        /// <summary>
        /// Starts a run of characters in one font and colour; DrawChar places each on its baseline.
        /// </summary>
        public abstract void BeginDrawTextRun(EmfFont font, Color color);

        public abstract void DrawChar(char c, Point p);

        public abstract void EndDrawTextRun();

        /// <summary>
        /// Starts a closed outline made of MoveTo, LineTo and CurveTo, ended by EndDrawPolygon.
        /// </summary>
        public abstract void BeginDrawPolygon(EmfPen stroke, EmfBrush fill);

        public abstract void MoveTo(Point p);

        public abstract void LineTo(Point p);

        /// <summary>
        /// A quadratic segment from the current point through the control point to the end point.
        /// </summary>
        public abstract void CurveTo(Point control, Point end);

        public abstract void EndDrawPolygon();

        /// <summary>
        /// The buffer holds a whole image file (a bitmap file for device-independent bitmaps).
        /// </summary>
        public abstract void DrawImage(byte[] buffer, Rect targetRect);
    }
}
