
using System;

namespace dalraRa.Common
{
	/// <summary>
	/// The data of a segmentation chart: the target profiles and the base profile.
	/// </summary>
	public class SegChartData
	{
		public SegChartData()
		{
			PreviewData = new PreviewDataClass();
		}

		public PreviewDataClass PreviewData { get; set; }

		public static SegChartData DeserializeFromFile(string path)
		{
			throw new NotImplementedException("Segmentation charts come with the report calculators.");
		}

		public void SerializeToFile(string path)
		{
			throw new NotImplementedException("Segmentation charts come with the report calculators.");
		}

		public class PreviewDataClass
		{
			public ProfileDataClass[] Profiles { get; set; }

			public ProfileDataClass BaseProfile { get; set; }
		}
	}
}
