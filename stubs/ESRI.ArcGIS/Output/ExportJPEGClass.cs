// Stand-in for the host GIS framework's JPEG export (stubs/ESRI.ArcGIS, see README).
using System;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Output
{
	public class ExportJPEGClass : IExport
	{
		public string ExportFileName { get; set; }

		public double Resolution { get; set; }

		public IEnvelope PixelBounds { get; set; }

		public int StartExporting()
		{
			throw new NotImplementedException("Map images come with the map series calculator.");
		}

		public void FinishExporting()
		{
			throw new NotImplementedException("Map images come with the map series calculator.");
		}

		public void Cleanup()
		{
		}
	}
}
