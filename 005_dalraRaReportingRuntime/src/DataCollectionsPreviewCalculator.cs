/*
 * Fills the preview table with random numbers instead of overlay results, adding a column for each
 * field and calculated field to the table named after the meta, then setting values in every row
 * the table already holds.
 */
using System.Collections.Generic;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.ReportingRuntime
{
    class DataCollectionsPreviewCalculator : TradeAreaPreviewCalculator
	{
		const double MinValue = 0;
		const double MaxValue = 100;

		/// <summary>
		/// Scales BARandom.NextDouble() into the MinValue to MaxValue range; a draw of 0.25 gives
		/// 25.
		/// </summary>
		public static double GetPreviewValue()
		{
			return MinValue + (MaxValue - MinValue) * BARandom.NextDouble();
		}

		public override void Execute(ReportDataSource reportDataSource)
		{
			base.Execute(reportDataSource);

			var meta = (DataCollectionsMeta)this.Meta;

			var outputTable = reportDataSource.Tables[meta.Name];

			foreach (var field in meta.Fields)
			{
				outputTable.Columns.AddNew(field.Name, field.Type.GetValueOrDefault());
			}

			foreach (var calcField in meta.CalculatedFields)
			{
				outputTable.Columns.AddNew(calcField.Name, calcField.Type.GetValueOrDefault());
			}

			for (int i = 0; i < outputTable.Rows.Count; i++)
			{
				var row = outputTable.Rows[i];
				foreach (var field in meta.Fields)
				{
					// Multiplying by the row position makes later rows larger on average; a draw
					// of 40 in the third row (i = 2) gives 120.
					object value = GetPreviewValue() * (i + 1);
					row.SetValue(field.Name, value);
				}
				foreach (var field in meta.CalculatedFields)
				{
					object value;
					// Only Double, Int32 and String get values, and any other type continues to
					// the next calculated field, leaving that column unset; Int32 truncates, so
					// 57.9 becomes 57.
					switch (field.Type.GetValueOrDefault())
					{
						case DataType.Double:
							value = DataCollectionsPreviewCalculator.GetPreviewValue();
							break;
						case DataType.Int32:
							value = (int)DataCollectionsPreviewCalculator.GetPreviewValue();
							break;
						case DataType.String:
							value = "";
							break;
						default:
							continue;
					}
					row.SetValue(field.Name, value);
				}
			}
		}
	}
}
