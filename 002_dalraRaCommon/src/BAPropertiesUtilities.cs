
using BAInterfaces;

namespace dalraRa.Common
{
	/// <summary>
	/// Settings of the application
	/// </summary>
	public static class BAPropertiesUtilities
	{
		private static object s_currDatasetID;

		/// <summary>
		/// ID of the dataset the application works with, or null when none is chosen
		/// </summary>
		public static object GetCurrDatasetID()
		{
			return s_currDatasetID;
		}

		/// <summary>
		/// Makes the dataset the one the application works with; the host does this when the user
		/// chooses a dataset
		/// </summary>
		public static void SetCurrDatasetID(object datasetID)
		{
			s_currDatasetID = datasetID;
		}

		/// <summary>
		/// The global settings (GlobalProperties) as named properties; "Default Dataset ID" is the
		/// current dataset.
		/// </summary>
		public static IBA9PropertySet GetBAGlobalProperties()
		{
			return new GlobalPropertySet();
		}

		/// <summary>
		/// The settings of the current dataset
		/// </summary>
		public static IBA9PropertySet GetCurrentDatasetProperties()
		{
			return new BADatasetProperties { DatasetID = s_currDatasetID as string };
		}

		private class GlobalPropertySet : IBA9PropertySet
		{
			public object GetProperty(string name)
			{
				return name == "Default Dataset ID" ? s_currDatasetID : GlobalProperties.Get(name, null);
			}

			public void SetProperty(string name, object value)
			{
				GlobalProperties.Set(name, value == null ? null : value.ToString());
			}
		}
	}
}
