// Stand-in for the host GIS framework's geometry interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geometry
{
	public interface IGeometry
	{
		esriGeometryType GeometryType { get; }
		/// <summary>A new envelope around the geometry.</summary>
		IEnvelope Envelope { get; }
		ISpatialReference SpatialReference { get; set; }
		bool IsEmpty { get; }
		/// <summary>Moves the geometry into the coordinate system given (README: the stand-in has no projection engine).</summary>
		void Project(ISpatialReference newReferenceSystem);
		/// <summary>Puts the bounds of the geometry into the envelope given.</summary>
		void QueryEnvelope(IEnvelope outEnvelope);
		void SetEmpty();
	}
}
