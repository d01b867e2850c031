/*
 * Runs a fusion report by building one calculator per calculator meta, for either preview or real
 * execution, and letting each fill the shared report data source in meta order. Progress is split
 * into phases sized by each meta's execution time estimate. After all calculators have run, report
 * variables, title and subtitle are copied onto the data source. Created calculators stay in a
 * list until Dispose, which disposes each of them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BABusinessObjectsLib;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime.res;
using dalraRa.ReportTemplates;
using dalraRa.Shared;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.ReportingRuntime
{
	public class FusionReportCalculator : IDisposable
	{
		#region Fields

		private FusionReportMeta meta;
		private List<ReportCalculator> calculators = new List<ReportCalculator>();

		#endregion Fields

		#region Constructors

		public FusionReportCalculator(FusionReportMeta meta)
		{
			this.meta = meta;
		}

		#endregion Constructors

		#region Private methods

		public void Preview(ReportDataSource reportDataSource)
		{
			Execute(reportDataSource, true);
		}

		public void Execute(ReportDataSource reportDataSource)
		{
			Execute(reportDataSource, false);
		}

		private void Execute(ReportDataSource reportDataSource, bool preview)
		{
			double time = 0d;
			MetaCollection<CalculatorMeta> coll = meta.Calculators;
			foreach (CalculatorMeta calcMeta in coll)
			{
				time += calcMeta.ExecutionTimeEstimate;
			}
			// The range is the summed estimates times 100. For example, estimates 0.5 and 1.5 give
			// 0 to 200, with phases 0–50 and 50–200. Each phase end is truncated separately, so
			// the last phase can end slightly below the range.
			ProgressorUtilities.SetRange(TrackCancel, 0, (int)(time * 100));

			int currProgress = 0;
			foreach (CalculatorMeta calcMeta in coll)
			{
				var calculator = CreateCalculator(calcMeta, preview);
				// Calculators from every run accumulate here until Dispose.
				calculators.Add(calculator);

				string message = String.Format(localization.IDS_FUSION_REPORT_PROGRESS_MESSAGE, calcMeta.TypeDisplayName);
				Logger.Trace(message, "FusionReports", TraceLevel.Verbose);
				int newProgress = currProgress + (int)(100 * calcMeta.ExecutionTimeEstimate);
				calculator.TrackCancel = ProgressorUtilities.StartPhase(TrackCancel, currProgress, newProgress, message);
				currProgress = newProgress;
				ProgressorUtilities.SetMessage(calculator.TrackCancel, "");

				// An empty report-level language defaults to Javascript and is written back to the
				// meta.
				if (string.IsNullOrEmpty(meta.ScriptLanguage))
				{
					meta.ScriptLanguage = ScriptLanguage.Javascript.ToString();
				}
				ScriptLanguage scriptLanguage;
				// A calculator meta without its own language inherits the report's, if that parses
				// to a specified value. This has to happen before Initialize reads the meta.
				if (calcMeta.ScriptLanguage == ScriptLanguage.NotSpecified
					&& Enum.TryParse(meta.ScriptLanguage, out scriptLanguage)
					&& scriptLanguage != ScriptLanguage.NotSpecified)
				{
					calcMeta.ScriptLanguage = scriptLanguage;
				}

				calculator.Initialize(this, calcMeta);
				calculator.Execute(reportDataSource);
			}

			// With a null data source the calculators still run, but no variables or titles are
			// copied.
			if (reportDataSource != null)
			{
				foreach (ReportVariableMeta varMeta in meta.Variables)
				{
					string varValue = varMeta.Value;
					// Empty values leave any existing variable in the data source as it is.
					if (!string.IsNullOrEmpty(varValue))
					{
						reportDataSource.Variables[varMeta.Name] = varValue;
					}
				}
				reportDataSource.Title = meta.Title;
				reportDataSource.Subtitle = meta.Subtitle;
			}
		}

		// Returns the default calculator for the given meta element.
		static ReportCalculator CreateCalculator(CalculatorMeta meta, bool preview)
		{
			// The first matching meta type decides the calculator. Meta types not listed fall back
			// to RandomCalculator, which fills sample data.
			if (meta is SpecialTradeAreaFieldsMeta)
				return preview ? (ReportCalculator) new SpecialTradeAreaFieldsPreviewCalculator() : new SpecialTradeAreaFieldsCalculator();
			if (meta is DemographicMeta)
				return preview ? (ReportCalculator)new DemographicPreviewCalculator() : new DemographicReportCalculator();
			if (meta is DataCollectionsMeta)
				return preview ? (ReportCalculator)new DataCollectionsPreviewCalculator() : new DataCollectionsCalculator();
			if (meta is MapSeriesMeta)
				return preview ? (ReportCalculator)new MapSeriesPreviewCalculator() : new MapSeriesCalculator();
			if (meta is ScriptsMeta)
				return preview ? (ReportCalculator)new ScriptPreviewCalculator() : new ScriptCalculator();
			if (meta is StdGeoValuesMeta)
				return preview ? (ReportCalculator)new StdGeoValuesPreviewCalculator() : new StdGeoValuesCalculator();
			if (meta is SummarizePointsMeta)
				return preview ? (ReportCalculator)new SummarizePointsPreviewCalculator() : new SummarizePointsCalculator();
			if (meta is LocatorMeta)
				return preview ? (ReportCalculator)new LocatorPreviewCalculator() : new LocatorCalculator();

			return new RandomCalculator();
		}

		#endregion Private methods

		#region Public properties

		public IGeometry AnalysisExtent
		{
			get;
			set;
		}

		public ITrackCancel TrackCancel
		{
			get;
			set;
		}

		#endregion Public properties

		#region Dispose

		~FusionReportCalculator()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Calculators are disposed on both paths, including from the finalizer. A failing
			// Dispose of one is ignored so the rest are still disposed. After Dispose(true) the
			// list is null, so a later call skips this loop.
			if (calculators != null)
			{
				foreach (var calc in calculators)
				{
					try
					{
						calc.Dispose();
					}
					catch
					{

					}
				}
			}

			if (disposing)
			{
				AnalysisExtent = null;
				TrackCancel = null;
				calculators = null;
				meta = null;
			}
		}

		#endregion Dispose

		/// <summary> Calculator that populates data source with random values.
		/// Used for testing the class without actual calculators.</summary>
		private class RandomCalculator : ReportCalculator
		{
			/// <summary>
			/// Adds a table named after the meta, with a column per field and calculated field,
			/// then five rows. Double gets 0 up to 100, Int32 gets 0–99 and String gets "sample".
			/// Other types stay unset, and a missing Type counts as the default DataType.
			/// </summary>
			public override void Execute(ReportDataSource reportDataSource)
			{
				base.Execute(reportDataSource);
				var meta = (SpecialMeta)Meta;
				var dataSet = new ReportDataTable(meta.Name);
				reportDataSource.Tables.Add(dataSet.Name, dataSet);
				var fields = meta.Fields.Concat(meta.CalculatedFields);
				foreach (var field in fields)
					dataSet.Columns.AddNew(field.Name, field.Type.GetValueOrDefault());
				var rnd = new Random();
				for (int i = 0; i < 5; i++)
				{
					ReportDataRow dataRow = dataSet.NewRow();
					foreach (var field in fields)
						switch (field.Type.GetValueOrDefault())
						{
							case DataType.Double:
								dataRow.SetValue(field.Name, rnd.NextDouble()*100);
								break;
							case DataType.Int32:
								dataRow.SetValue(field.Name, rnd.Next(0, 100));
								break;
							case DataType.String:
								dataRow.SetValue(field.Name, "sample");
								break;
						}
					dataRow.Store();
				}
			}
		}
	}
}
