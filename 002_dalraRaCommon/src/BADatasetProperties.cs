
using System.Globalization;
using BAInterfaces;
using BADatasetsManagerLib;

namespace dalraRa.Common
{
	/// <summary>
	/// The settings of a dataset as named properties: DemographyDataDir0, DemographyDataDir1, ...
	/// are its data folders; any other name is a setting of the dataset. Unknown names give null.
	/// </summary>
	public class BADatasetProperties : IBA9PropertySet
	{
		public string DatasetID { get; set; }

		public object GetProperty(string name)
		{
			const string dataDir = "DemographyDataDir";
			int index;
			if (name.StartsWith(dataDir) && int.TryParse(name.Substring(dataDir.Length), NumberStyles.None, CultureInfo.InvariantCulture, out index))
			{
				string[] dirs = DatasetUtilities.GetDemographyDataDirs(DatasetID);
				return index < dirs.Length ? dirs[index] : null;
			}
			IDSDataset dataset = DatasetUtilities.GetDSManager().Datasets.FindDatasetByID(DatasetID);
			string value = dataset == null ? "" : dataset.SimpleProperties.GetValueByName(name);
			return value == "" ? null : value;
		}

		public void SetProperty(string name, object value)
		{
			throw new System.NotSupportedException("The settings of a dataset are read only.");
		}
	}
}
