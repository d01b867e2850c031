
using System;
using System.Collections.Generic;
using BACommonInterfacesLib;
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

		/// <summary>
		/// Reads the dataset's task RegionIDCalculation (properties RegionsLayer, RegionsDataLayer,
		/// RegionCodeField, RegionAbbreviationField; array HigherLevels of groups with a Name); false
		/// when the dataset is missing or defines no regions layer.
		/// </summary>
		public bool Init(IDSDataset dataset)
		{
			IDSTask task = dataset == null ? null : dataset.Tasks.FindTaskByID("RegionIDCalculation");
			if (task == null || string.IsNullOrEmpty(task.SimpleProperties.GetValueByName("RegionsLayer")))
			{
				return false;
			}
			DatasetID = dataset.ID;
			RegionsLayer = task.SimpleProperties.GetValueByName("RegionsLayer");
			RegionsDataLayer = task.SimpleProperties.GetValueByName("RegionsDataLayer");
			RegionCodeField = task.SimpleProperties.GetValueByName("RegionCodeField");
			RegionAbbreviationField = task.SimpleProperties.GetValueByName("RegionAbbreviationField");
			HigherLevels.Clear();
			IDSArrayProperty levels = task.ArrayProperties.GetPropertyByName("HigherLevels");
			for (int i = 0; levels != null && i < levels.Count; i++)
			{
				HigherLevels.Add(new GeographyLevel { Name = levels.GetProperty(i).SimpleProperties.GetValueByName("Name") });
			}
			return true;
		}

		/// <summary>A geography level above the regions.</summary>
		public class GeographyLevel
		{
			public string Name { get; set; }
		}
	}
}
