
using System;
using BACommonInterfacesLib;

namespace dalraRa.Common
{
	/// <summary>
	/// The segmentation settings of a dataset: the bases, the clusters and the fields of their values.
	/// </summary>
	public class SegmentationTask
	{
		public SegmentationTask(IDSTask task)
			: this(task, true)
		{
		}

		public SegmentationTask(IDSTask task, bool useFilter)
		{
			throw new NotImplementedException("Segmentation data comes with the report calculators.");
		}

		public bool FilterOn { get; private set; }

		public string[] Bases { get; private set; }

		public string[] GetClusters()
		{
			throw new NotImplementedException("Segmentation data comes with the report calculators.");
		}

		public string[] GetFilterIDs()
		{
			throw new NotImplementedException("Segmentation data comes with the report calculators.");
		}

		public string GetFieldName(string baseName, string cluster)
		{
			throw new NotImplementedException("Segmentation data comes with the report calculators.");
		}

		public string GetTotalFieldName(string baseName)
		{
			throw new NotImplementedException("Segmentation data comes with the report calculators.");
		}
	}
}
