/*
 * Fills the report with a locator table of sample values for preview, without running any
 * analysis.
 */
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;

namespace dalraRa.ReportingRuntime
{
	class LocatorPreviewCalculator : ReportCalculator
	{
		public override void Execute(ReportDataSource reportDataSource)
		{
			var meta = (LocatorMeta)Meta;
			var dataSet = new ReportDataTable(meta.Name);
			reportDataSource.Tables.Add(dataSet.Name, dataSet);
			// Store and point fields become String columns, Distance becomes Double and Direction
			// becomes String; any other field gets no column.
			foreach (var field in meta.StoreFields)
				dataSet.Columns.AddNew(field.Name, DataType.String);
			foreach (var field in meta.PointFields)
				dataSet.Columns.AddNew(field.Name, DataType.String);
			foreach (var field in meta.Fields)
			{
				if (field is Distance)
					dataSet.Columns.AddNew(field.Name, DataType.Double);
				else if (field is Direction)
					dataSet.Columns.AddNew(field.Name, DataType.String);
			}

			// Writes five rows: store fields "1", point fields "Sample", direction "NW", and
			// distances 0, 0.3, 0.6, 0.9 and 1.2.
			for (int i = 0; i < 5; i++)
			{
				ReportDataRow dataRow = dataSet.NewRow();
				foreach (var field in meta.StoreFields)
					dataRow.SetValue(field.Name, "1");
				foreach (var field in meta.PointFields)
					dataRow.SetValue(field.Name, "Sample");
				foreach (var field in meta.Fields)
					if (field is Distance)
						dataRow.SetValue(field.Name, 0.3*i);
					else if (field is Direction)
						dataRow.SetValue(field.Name, "NW");
				dataRow.Store();
			}
		}
	}
}
