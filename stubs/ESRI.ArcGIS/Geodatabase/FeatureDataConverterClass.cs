// Stand-in for the host GIS framework's data converter (stubs/ESRI.ArcGIS, see README): copies a
// table's rows into a new table of the output workspace.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
	public class FeatureDataConverterClass : IFeatureDataConverter
	{
		public IEnumInvalidObject ConvertTable(IDatasetName InputDatasetName, IQueryFilter InputQueryFilter, IDatasetName OutputDatasetName, IFields OutputFields, string ConfigKey, int FlushInterval, int parentHWnd)
		{
			var input = (ITable)((IName)InputDatasetName).Open();
			var workspace = (IFeatureWorkspace)((IName)OutputDatasetName.WorkspaceName).Open();
			ITable output = workspace.CreateTable(OutputDatasetName.Name, OutputFields, null, null, ConfigKey);
			ICursor insert = output.Insert(true);
			ICursor rows = input.Search(InputQueryFilter, false);
			for (IRow row = rows.NextRow(); row != null; row = rows.NextRow())
			{
				IRowBuffer buffer = output.CreateRowBuffer();
				for (int i = 0; i < OutputFields.FieldCount; i++)
				{
					IField field = OutputFields.get_Field(i);
					int from = input.FindField(field.Name);
					if (from >= 0 && field.Type != esriFieldType.esriFieldTypeOID)
						buffer.set_Value(i, row.get_Value(from));
				}
				insert.InsertRow(buffer);
			}
			insert.Flush();
			// This stub returns null and ignores FlushInterval, flushing once after the last row,
			// whereas ArcObjects returns an enumerator of the rows it could not convert.
			return null;
		}
	}
}
