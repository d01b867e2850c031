
using BABusinessObjectsLib;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// The demographic values computed for a feature.
	/// </summary>
	public class DemocalcResult
	{
		public DemocalcResult(IFeature feature, IBADemoCalcSummary summary)
		{
			Feature = feature;
			Summary = summary;
		}

		public IFeature Feature { get; private set; }

		public IBADemoCalcSummary Summary { get; private set; }
	}
}
