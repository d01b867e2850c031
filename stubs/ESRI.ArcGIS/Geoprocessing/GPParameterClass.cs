// Stand-in for the host GIS framework's geoprocessing parameter (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geoprocessing
{
	public class GPParameterClass : IGPParameterEdit
	{
		public GPParameterClass()
		{
			Enabled = true;
		}

		public string Name { get; set; }

		public string DisplayName { get; set; }

		public esriGPParameterType ParameterType { get; set; }

		public esriGPParameterDirection Direction { get; set; }

		public IGPDataType DataType { get; set; }

		public IGPValue Value { get; set; }

		public IGPDomain Domain { get; set; }

		public bool Enabled { get; set; }

		public bool Altered { get; set; }

		public bool HasBeenValidated { get; set; }

		public int DisplayOrder { get; set; }
	}
}
