// Stand-in for the host GIS framework's point (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
	/// <summary>
	/// New points here are 0,0 and not empty, unlike the framework's; only a NaN X, as SetEmpty
	/// leaves, counts as empty.
	/// </summary>
	public class PointClass : IPoint, IClone
	{
		public double X { get; set; }
		public double Y { get; set; }

		public void PutCoords(double X, double Y)
		{
			this.X = X;
			this.Y = Y;
		}

		public esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPoint; } }

		public IEnvelope Envelope
		{
			get
			{
				var envelope = new EnvelopeClass { SpatialReference = SpatialReference };
				envelope.PutCoords(X, Y, X, Y);
				return envelope;
			}
		}

		public ISpatialReference SpatialReference { get; set; }

		public bool IsEmpty { get { return double.IsNaN(X); } }

		public void Project(ISpatialReference newReferenceSystem)
		{
			SpatialReference = newReferenceSystem;
		}

		public void QueryEnvelope(IEnvelope outEnvelope)
		{
			outEnvelope.PutCoords(X, Y, X, Y);
			outEnvelope.SpatialReference = SpatialReference;
		}

		public void SetEmpty()
		{
			X = Y = double.NaN;
		}

		public IClone Clone()
		{
			return (IClone)MemberwiseClone();
		}

		public void Assign(IClone src)
		{
			var point = (IPoint)src;
			PutCoords(point.X, point.Y);
			SpatialReference = point.SpatialReference;
		}

		public bool IsEqual(IClone other)
		{
			var point = other as IPoint;
			return point != null && point.X == X && point.Y == Y;
		}

		public bool IsIdentical(IClone other)
		{
			return ReferenceEquals(this, other);
		}
	}
}
