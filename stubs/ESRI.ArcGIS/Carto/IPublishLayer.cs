// Stand-in for the host GIS framework's publish layer interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Carto
{
	public interface IPublishLayer
	{
		bool SupportsPublishing { get; }
		string PublishingDescription { get; }
		bool DataValid { get; }
		string get_DataDetails(string bsPadding);
		void PrepareForPublishing();
	}
}
