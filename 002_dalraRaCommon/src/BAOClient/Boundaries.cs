
namespace dalraRa.BAOClient
{
	/// <summary>The boundaries that online reports are made for, as the service takes them (JSON).</summary>
	public class Boundaries
	{
		public string LayerName { get; set; }

		/// <summary>The boundaries as JSON.</summary>
		public string Json { get; set; }
	}
}
