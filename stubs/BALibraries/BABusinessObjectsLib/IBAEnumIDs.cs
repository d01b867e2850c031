// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
	/// <summary>A list of object IDs.</summary>
	public interface IBAEnumIDs
	{
		/// <summary>Reads the IDs of the standard-geography areas that the metadata keeps for a feature.</summary>
		void InitFromMetadata(IMetadata metadata, int oid, IFeatureClass featureClass);
		void AddID(int id);
		void Clear();
		int Next();
		void Reset();
	}
}
