
namespace dalraRa.Common.GEClient
{
	/// <summary>A geography hierarchy of a country of the online data.</summary>
	public class GEHierarchy
	{
		public string id { get; set; }
	}
}
