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
	}
}
