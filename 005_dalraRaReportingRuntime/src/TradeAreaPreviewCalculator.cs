/*
 * Fills a preview table with fixed sample values instead of querying any data. Execute adds the
 * table to the data source, creates one text column per raw field, and writes one row when a
 * union-by value is set locally or three rows otherwise. Each cell comes from GetStandardValue,
 * looked up by column name and row index.
 */
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Data.OleDb;
using ESRI.ArcGIS.Carto;

namespace dalraRa.ReportingRuntime
{
	public abstract class TradeAreaPreviewCalculator : ReportCalculator
	{
		public override void Execute(ReportDataSource reportDataSource)
		{
			var meta = (TradeAreaCalculatorMeta) Meta;
			var outputTable = new ReportDataTable(meta.Name);
			reportDataSource.Tables.Add(outputTable.Name, outputTable);
			foreach (var fm in meta.RawFields)
			{
				var fieldName = fm.Name;
				outputTable.Columns.AddNew(fm.Name, DataType.Text);
			}
			object unionByObj;
			// With a local union-by value there is a single row. Otherwise there are three rows,
			// one for each row index 0 to 2 that GetStandardValue has values for.
			var nrRows = meta.TryGetLocalValue(TradeAreaCalculatorMeta.UnionByProperty, out unionByObj) ? 1 : 3;
			for (var rowIx = 0; rowIx < nrRows; rowIx++)
			{
				var dataRow = outputTable.NewRow();
				foreach (ReportDataColumn col in outputTable.Columns)
				{
					var fieldName = col.Name;
					dataRow.SetValue(fieldName, GetStandardValue(fieldName, rowIx));
				}
				dataRow.Store();
			}
		}

		/// <summary>
		/// AREA_ID, AREA_DESC and AREA_DESC2 change with rowIndex, and the other known fields are
		/// constant. An unknown field name gives an empty string, and so does a row index outside 0
		/// to 2 for a per-row field, because the inner switch breaks out to the final return.
		/// </summary>
		public static string GetStandardValue(string fieldName, int rowIndex)
		{
			switch (fieldName)
			{
				case "AREA_ID":
					switch (rowIndex)
					{
						case 0:
							return "1_1";
						case 1:
							return "1_2";
						case 2:
							return "1_3";
					}
					break;
				case "AREA_DESC":
					switch (rowIndex)
					{
						case 0:
							return "0-1 Miles";
						case 1:
							return "1-3 Miles";
						case 2:
							return "3-5 Miles";
					}
					break;
				case "STORE_ID":
					return "1";
				case "STORE_ADDR":
					return "100 Sample Ave., Exampleville, XX 00000";
				case "AREA_DESC2":
					switch (rowIndex) 
					{
						case 0:
							return "Ring: 1 mile radius";
						case 1:
							return "Ring: 3 mile radius";
						case 2:
							return "Ring: 5 mile radius";
					}
					break;
				case "STORE_LAT":
					return "34.057166";
				case "STORE_LONG":
					return "-117.194149";
                case "SITE_NAME":
                    return "Site Name";
			}
			return "";
		}
	}
}
