
using System;
using System.Collections.Generic;
using BADatasetsManagerLib;

namespace dalraRa.Common.Dataset
{
	/// <summary>
	/// The region settings of a dataset: the layer of its regions (states), their code and
	/// abbreviation fields, and the geography levels above the regions.
	/// </summary>
	public class BADSRegionIDCalculationTask
	{
		public BADSRegionIDCalculationTask()
		{
			HigherLevels = new List<GeographyLevel>();
		}

		public string DatasetID { get; private set; }
		public string RegionsLayer { get; private set; }
		public string RegionsDataLayer { get; private set; }
		public string RegionCodeField { get; private set; }
		public string RegionAbbreviationField { get; private set; }
		public List<GeographyLevel> HigherLevels { get; private set; }

		/// <summary>Reads the settings of the dataset; false when it defines no regions layer.</summary>
		public bool Init(IDSDataset dataset)
		{
			throw new NotImplementedException("Regions come with the report calculators.");
		}

		/// <summary>A geography level above the regions.</summary>
		public class GeographyLevel
		{
			public string Name { get; set; }
		}
	}
}
