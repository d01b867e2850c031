// Stand-in for the host GIS framework's envelope (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public class EnvelopeClass : IEnvelope
	{
		public double XMin { get; set; }
		public double YMin { get; set; }
		public double XMax { get; set; }
		public double YMax { get; set; }

		/// <summary>Setting the width keeps XMin and moves XMax.</summary>
		public double Width { get { return XMax - XMin; } set { XMax = XMin + value; } }

		/// <summary>Setting the height keeps YMin and moves YMax.</summary>
		public double Height { get { return YMax - YMin; } set { YMax = YMin + value; } }

		public void PutCoords(double XMin, double YMin, double XMax, double YMax)
		{
			this.XMin = XMin;
			this.YMin = YMin;
			this.XMax = XMax;
			this.YMax = YMax;
		}
	}
}
