// Stand-in for the host GIS framework's envelope (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
	/// <summary>
	/// Keeps the four bounds as plain doubles, with an empty flag that setting any one bound
	/// clears; Project only relabels the spatial reference and does not recompute coordinates as
	/// the framework does.
	/// </summary>
	public class EnvelopeClass : IEnvelope, IClone
	{
		private bool m_empty = true;
		private double m_xMin, m_yMin, m_xMax, m_yMax;

		public double XMin { get { return m_xMin; } set { m_xMin = value; m_empty = false; } }
		public double YMin { get { return m_yMin; } set { m_yMin = value; m_empty = false; } }
		public double XMax { get { return m_xMax; } set { m_xMax = value; m_empty = false; } }
		public double YMax { get { return m_yMax; } set { m_yMax = value; m_empty = false; } }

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

		public void Expand(double dx, double dy, bool asRatio)
		{
			if (asRatio)
			{
				dx = Width * (dx - 1) / 2;
				dy = Height * (dy - 1) / 2;
			}
			PutCoords(XMin - dx, YMin - dy, XMax + dx, YMax + dy);
		}

		public void Union(IEnvelope inEnvelope)
		{
			if (inEnvelope == null || inEnvelope.IsEmpty)
				return;
			if (IsEmpty)
				PutCoords(inEnvelope.XMin, inEnvelope.YMin, inEnvelope.XMax, inEnvelope.YMax);
			else
				PutCoords(System.Math.Min(XMin, inEnvelope.XMin), System.Math.Min(YMin, inEnvelope.YMin),
					System.Math.Max(XMax, inEnvelope.XMax), System.Math.Max(YMax, inEnvelope.YMax));
			if (SpatialReference == null)
				SpatialReference = inEnvelope.SpatialReference;
		}

		public esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryEnvelope; } }

		public IEnvelope Envelope { get { return (IEnvelope)Clone(); } }

		public ISpatialReference SpatialReference { get; set; }

		public bool IsEmpty { get { return m_empty; } }

		public void Project(ISpatialReference newReferenceSystem)
		{
			SpatialReference = newReferenceSystem;
		}

		public void QueryEnvelope(IEnvelope outEnvelope)
		{
			outEnvelope.PutCoords(XMin, YMin, XMax, YMax);
			outEnvelope.SpatialReference = SpatialReference;
		}

		public void SetEmpty()
		{
			m_xMin = m_yMin = m_xMax = m_yMax = 0;
			m_empty = true;
		}

		public IClone Clone()
		{
			return (IClone)MemberwiseClone();
		}

		public void Assign(IClone src)
		{
			((IEnvelope)src).QueryEnvelope(this);
		}

		public bool IsEqual(IClone other)
		{
			var e = other as IEnvelope;
			return e != null && e.XMin == XMin && e.YMin == YMin && e.XMax == XMax && e.YMax == YMax;
		}

		public bool IsIdentical(IClone other)
		{
			return ReferenceEquals(this, other);
		}
	}
}
