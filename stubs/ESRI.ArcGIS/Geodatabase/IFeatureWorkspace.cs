// Stand-in for the host GIS framework's feature workspace interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>Opens and creates the tables, feature classes and feature datasets of a workspace by name.</summary>
	public interface IFeatureWorkspace
	{
		IFeatureClass OpenFeatureClass(string Name);
		ITable OpenTable(string Name);
		IFeatureDataset OpenFeatureDataset(string Name);
		/// <summary>Creates a table with the fields given; the class IDs and the configuration keyword may be null.</summary>
		ITable CreateTable(string Name, IFields Fields, object CLSID, object EXTCLSID, string ConfigKeyword);
		/// <summary>Creates a feature class with the fields given; the shape field's GeometryDef gives the shape type.</summary>
		IFeatureClass CreateFeatureClass(string Name, IFields Fields, object CLSID, object EXTCLSID, esriFeatureType FeatureType, string ShapeFieldName, string ConfigKeyword);
	}
}
