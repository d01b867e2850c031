
using System.Collections.Generic;
using System.Linq;
using BABusinessObjectsLib;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
	/// <summary>
	/// The values that a data collection computed for features, handed to COM callers.
	/// </summary>
	public class BADataCollectionCalcResults : IDataCollectionCalcResults
	{
		public BADataCollectionCalcResults(IEnumerable<DemocalcResult> results, ITrackCancel trackCancel)
		{
			Results = results.ToList();
			TrackCancel = trackCancel;
		}

		public IList<DemocalcResult> Results { get; private set; }

		public ITrackCancel TrackCancel { get; private set; }
	}
}
