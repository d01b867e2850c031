// Stand-in for the host GIS framework's feature class interface (stubs/ESRI.ArcGIS, see README).
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>A table whose rows are features with a shape.</summary>
	public interface IFeatureClass
	{
		IFields Fields { get; }
		int FindField(string Name);
		bool HasOID { get; }
		string OIDFieldName { get; }
		string ShapeFieldName { get; }
		esriGeometryType ShapeType { get; }
		string AliasName { get; }
		int FeatureClassID { get; }
		/// <summary>A cursor over the features; a null filter gives every feature.</summary>
		IFeatureCursor Search(IQueryFilter filter, bool Recycling);
		int FeatureCount(IQueryFilter QueryFilter);
		IFeature GetFeature(int ID);
		IFeature CreateFeature();
		IFeatureBuffer CreateFeatureBuffer();
		IFeatureCursor Insert(bool useBuffering);
	}
}
