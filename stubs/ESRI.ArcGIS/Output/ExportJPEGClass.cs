// Stand-in for the host GIS framework's JPEG export (stubs/ESRI.ArcGIS, see README): StartExporting
// hands out a drawing surface of the pixel bounds' size (white) as a device handle; FinishExporting
// writes it to ExportFileName as a JPEG at the resolution given.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Output
{
	public class ExportJPEGClass : IExport
	{
		private Bitmap m_bitmap;
		private Graphics m_graphics;
		private int m_handle;

		public string ExportFileName { get; set; }

		public double Resolution { get; set; }

		public IEnvelope PixelBounds { get; set; }

		public int StartExporting()
		{
			Cleanup();
			m_bitmap = new Bitmap(Math.Max(1, (int)PixelBounds.Width), Math.Max(1, (int)PixelBounds.Height));
			if (Resolution > 0)
				m_bitmap.SetResolution((float)Resolution, (float)Resolution);
			m_graphics = Graphics.FromImage(m_bitmap);
			m_graphics.Clear(Color.White);
			m_graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			return m_handle = DeviceDisplay.Register(m_graphics);
		}

		public void FinishExporting()
		{
			m_graphics.Flush();
			m_bitmap.Save(ExportFileName, ImageFormat.Jpeg);
		}

		public void Cleanup()
		{
			if (m_handle != 0)
				DeviceDisplay.Release(m_handle);
			if (m_graphics != null)
				m_graphics.Dispose();
			if (m_bitmap != null)
				m_bitmap.Dispose();
			m_graphics = null;
			m_bitmap = null;
			m_handle = 0;
		}
	}
}
