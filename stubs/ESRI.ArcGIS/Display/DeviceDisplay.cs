// Stand-in for the host GIS framework's display of a device (stubs/ESRI.ArcGIS, see README): the
// drawing surfaces that exports hand out as device handles, and the display that a view draws
// on, which maps the visible bounds (kept square: the scale is the same across and down, the
// bounds centred) to the pixel bounds and draws shapes with System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Display
{
	internal class DeviceDisplay : IDisplay
	{
		private static readonly Dictionary<int, Graphics> s_devices = new Dictionary<int, Graphics>();
		private static int s_lastHandle;
		private readonly double m_scale, m_x0, m_y0;

		internal DeviceDisplay(Graphics graphics, IEnvelope visibleBounds, tagRECT pixelBounds)
		{
			Graphics = graphics;
			VisibleBounds = visibleBounds;
			int width = pixelBounds.right - pixelBounds.left, height = pixelBounds.bottom - pixelBounds.top;
			m_scale = Math.Min(width / Math.Max(visibleBounds.Width, 1e-9), height / Math.Max(visibleBounds.Height, 1e-9));
			m_x0 = pixelBounds.left + (width - visibleBounds.Width * m_scale) / 2 - visibleBounds.XMin * m_scale;
			m_y0 = pixelBounds.top + (height + visibleBounds.Height * m_scale) / 2 + visibleBounds.YMin * m_scale;
		}

		internal Graphics Graphics { get; private set; }

		internal IEnvelope VisibleBounds { get; private set; }

		/// <summary>A handle for the surface, as a device context is handed out.</summary>
		internal static int Register(Graphics graphics)
		{
			lock (s_devices)
			{
				s_devices[++s_lastHandle] = graphics;
				return s_lastHandle;
			}
		}

		internal static Graphics GetDevice(int handle)
		{
			lock (s_devices)
			{
				Graphics graphics;
				if (!s_devices.TryGetValue(handle, out graphics))
					throw new ArgumentException("No drawing surface has the handle " + handle + ".");
				return graphics;
			}
		}

		internal static void Release(int handle)
		{
			lock (s_devices)
				s_devices.Remove(handle);
		}

		/// <summary>Draws a shape: an area filled and outlined, a line, or a point as a dot.</summary>
		internal void Draw(IGeometry shape, Color fill, Color outline)
		{
			Nts.Geometry geometry = NtsGeometry.ToNts(shape);
			using (var pen = new Pen(outline, 1.5f))
			using (var brush = new SolidBrush(fill))
				for (int i = 0; i < geometry.NumGeometries; i++)
				{
					Nts.Geometry part = geometry.GetGeometryN(i);
					var polygon = part as Nts.Polygon;
					if (polygon != null)
					{
						using (var path = new GraphicsPath(FillMode.Alternate))
						{
							foreach (Nts.LineString ring in new[] { polygon.ExteriorRing }.Concat(polygon.InteriorRings))
								path.AddPolygon(ToPixels(ring.Coordinates));
							Graphics.FillPath(brush, path);
							Graphics.DrawPath(pen, path);
						}
					}
					else if (part is Nts.LineString)
						Graphics.DrawLines(pen, ToPixels(part.Coordinates));
					else if (part is Nts.Point)
					{
						PointF p = ToPixels(part.Coordinates)[0];
						Graphics.FillEllipse(brush, p.X - 4, p.Y - 4, 8, 8);
						Graphics.DrawEllipse(pen, p.X - 4, p.Y - 4, 8, 8);
					}
				}
		}

		private PointF[] ToPixels(Nts.Coordinate[] coordinates)
		{
			return coordinates.Select(c => new PointF((float)(m_x0 + c.X * m_scale), (float)(m_y0 - c.Y * m_scale))).ToArray();
		}
	}
}
