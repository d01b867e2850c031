// Stand-in for the host GIS framework's point (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public class PointClass : IPoint
	{
		public double X { get; set; }
		public double Y { get; set; }

		public void PutCoords(double X, double Y)
		{
			this.X = X;
			this.Y = Y;
		}
	}
}
