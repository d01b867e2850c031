// Stand-in for the host GIS framework's feature cursor interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IFeatureCursor
	{
		IFields Fields { get; }
		int FindField(string Name);
		/// <summary>The next feature, or null after the last.</summary>
		IFeature NextFeature();
		/// <summary>Adds a feature with the buffer's values (an insert cursor); returns its object ID.</summary>
		object InsertFeature(IFeatureBuffer buffer);
		/// <summary>Writes the inserted features.</summary>
		void Flush();
	}
}
