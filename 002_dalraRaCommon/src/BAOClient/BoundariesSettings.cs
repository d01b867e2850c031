
/*
 * Holds the field names that BoundariesBuilder sends in role order as study-area attributes, the
 * site name sent as SITE_NAME, and whether only selected features are read.
 */
namespace dalraRa.BAOClient
{
	/// <summary>The fields of a boundary layer that online reports show.</summary>
	public class BoundariesSettings
	{
		public string AreaIdField { get; set; }
		public string AreaDescField { get; set; }
		public string AreaDesc2Field { get; set; }
		public string AreaDesc3Field { get; set; }
		public string StoreIdField { get; set; }
		public bool SelectedFeaturesOnly { get; set; }
		public string SiteName { get; set; }
		public string StoreAddressField { get; set; }
		public string LatitudeField { get; set; }
		public string LongitudeField { get; set; }
	}
}
