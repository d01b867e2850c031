/*
 * Draws a chart preview from records fetched by a preview service, and keeps those records until
 * Invalidate clears them. The constructor decides once whether the chart may show many records.
 * That happens only in detail sections, and there only for columnar tables or for cells inside the
 * fixed columns. DrawPreview builds the data on first use by trimming a clone of the report
 * metadata down to the fields the query needs, then passes the records to the chart renderer.
 */
using dalraRa.ReportingCoreBase;
using System.Drawing;
using System.Linq;

namespace dalraRa.ReportTemplates
{
	public class ChartPreviewer
	{
		public ChartPreviewer(ChartObject chartObject, TableCell tableCell, IPreviewService previewService)
		{
			this.chartObject = chartObject;
			section = tableCell.Table.Section;
			this.previewService = previewService;

			if (section.Type != SectionType.Detail)
			{
				multiRecord = false;
				return;
			}
			var table = tableCell.Table;
			switch (table.Type)
			{
				case TableType.Columnar:
					multiRecord = true;
					break;
				default:
					// For a non-columnar table with FixedColumnCount 2, cells in columns 0 and 1
					// get many records, and a cell in column 2 gets one.
					multiRecord = tableCell.ColumnIndex < table.FixedColumnCount;
					break;
			}
		}

		/// <summary>
		/// Null until the first DrawPreview after construction or after Invalidate; then holds the
		/// records attached to the chart.
		/// </summary>
		private DataRecord[] previewData;

		private readonly ChartObject chartObject;
		private readonly Section section;
		private readonly bool multiRecord;
		private readonly IPreviewService previewService;
				
		public bool MultiRecord
		{
			get { return multiRecord; }
		}

		public void DrawPreview(Graphics g, Rectangle r)
		{
			// Data is fetched and attached only when nothing is cached, so later draws reuse the
			// same records.
			if (previewData == null)
			{
				createPreviewDataTable();
				chartObject.SetValue(ChartRenderer.DataProperty, previewData);
			}
			ChartRenderer.DrawChart(chartObject, g, r);
		}

		public void Invalidate()
		{
			previewData = null;
		}

		private void createPreviewDataTable()
		{
			var queryName = section.Query;
			var template = (ReportTemplateEx)section.ReportTemplate;

			FusionReportMeta cloneMeta = template.Meta.Clone();
			// Gathers the fields the query needs: the chart's own fields, plus grouping, sorting
			// and both sides of each join.
			var chartFields = new System.Collections.Generic.HashSet<FieldReference>(chartObject.GetUsedFields());

			// First throws if no query carries the section's query name.
			ReportDataQuery q = template.Queries.First(query => query.Name == queryName);
			chartFields.UnionWith(q.GroupBy);
			chartFields.UnionWith(q.Sortings.Select(s => s.Field));
			foreach (DataJoin join in q.Joins)
			{
				foreach (string to in join.To)
				{
					chartFields.Add(new FieldReference(q.Table, to));
				}

				foreach (string key in join.Key)
				{
					chartFields.Add(new FieldReference(join.Table, key));
				}
			}

			// Purge runs on the clone, so the template's own Meta is left as it was.
			cloneMeta.Purge(chartFields, new string[0]);

			var queryData = previewService.CalculatePreview(cloneMeta).QueryData(q);
			// A single-record chart keeps at most the first record.
			if (!multiRecord)
				queryData = queryData.Take(1);
			previewData = queryData.ToArray();
		}
	}
}
