// Stand-in for the host GIS framework's feature class interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>A table whose rows are features with a shape.</summary>
	public interface IFeatureClass
	{
		IFields Fields { get; }
		/// <summary>A cursor over the features; a null filter gives every feature.</summary>
		IFeatureCursor Search(IQueryFilter filter, bool Recycling);
	}
}
