
namespace dalraRa.Common.GEClient
{
	/// <summary>A country of the online data.</summary>
	public class CountryInfo
	{
		public string id { get; set; }
	}
}
