// Stand-in for the host GIS framework's data converter interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	public interface IFeatureDataConverter
	{
		/// <summary>Copies the rows of the input table into a new output table.</summary>
		IEnumInvalidObject ConvertTable(IDatasetName InputDatasetName, IQueryFilter InputQueryFilter, IDatasetName OutputDatasetName, IFields OutputFields, string ConfigKey, int FlushInterval, int parentHWnd);
	}
}
