/*
 * Builds one output table row for each non-empty trade-area boundary by overlaying the boundary's
 * shape through a DataCollectionDemoCalcMethod. Execute first matches report fields to variables
 * and declares columns in the order raw, mapped, calculated. It then calls SetValues once per
 * boundary. SetValues fills raw attributes from the boundary, then mapped values from the overlay
 * summary, then calculated values derived from the mapped values just written. Name matching
 * ignores case by uppercasing keys, and GetAltName supplies a swapped dotted name as a fallback.
 * The two static arrays are shared by all instances and are overwritten on every SetValues call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BABusinessObjectsLib;
using BDSLib;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;

namespace dalraRa.ReportingRuntime
{
	/// <summary>
	/// Runs an overlay analysis for each trade area and create a data row in the output table
	/// that contains the overlay results
	/// </summary>
    class DataCollectionsCalculator : TradeAreaReportCalculator
	{
		/// <summary>
		/// Single-slot arrays reused on every CalculateGeoms call, so no new array is allocated per
		/// boundary; because they are static, they hold whatever the last SetValues call stored.
		/// </summary>
		private static IGeometry[] reusableGeomsArray = new IGeometry[1];
		private static int[][] reusableGeomIndexToOIDsArray = new int[1][];// pre-create this array

		public override void Execute(ReportDataSource reportDataSource)
		{
			base.Execute(reportDataSource);

			var meta = (DataCollectionsMeta)this.Meta;

			var outputTable = new ReportDataTable(meta.Name);
			reportDataSource.Tables.Add(outputTable.Name, outputTable);

			SetProgressorRange();

			// Keys are uppercased so lookups in GetVariables ignore case; two variable names
			// differing only in case would make Add throw.
			var allVarsDict = new Dictionary<string, Variable>();
			foreach (var kvp in DataCollectionHelper.GetVariablesDict())
			{
				allVarsDict.Add(kvp.Key.ToUpper(), kvp.Value);
			}

			Dictionary<string, Variable> reportFieldNameToVariable;
			HashSet<string> reportFieldNamesForWhichVariableNotFound;
			// A field whose MapTo matches no variable, either directly or through GetAltName, gets
			// no entry in reportFieldNameToVariable.
			GetVariables(meta.Fields, allVarsDict, out reportFieldNameToVariable, out reportFieldNamesForWhichVariableNotFound);

			var varDict = reportFieldNameToVariable.Values.ToDictionary(v => v.Name);

			Action<FieldCollection, Func<FieldMeta, DataType>> addFields = (fields, fieldTypeGetter) =>
			{
				foreach (var field in fields)
				{
					outputTable.Columns.AddNew(field.Name, fieldTypeGetter(field));
				}
			};

			addFields(meta.RawFields, f => f.Type.GetValueOrDefault());

			// A mapped field takes its type from the matched variable when that variable declares
			// one; otherwise it uses the field's own type, or the default when that is unset.
			addFields(meta.Fields, delegate(FieldMeta f)
			{
				Variable var;
				if (reportFieldNameToVariable.TryGetValue(f.Name, out var) && var.FieldType.HasValue)
				{
					return ReportFrameworkUtilities.GetDataType(var.FieldType.Value);
				}
				else
				{
					return f.Type.GetValueOrDefault();
				}
			});

			addFields(meta.CalculatedFields, f => f.Type.GetValueOrDefault());

			// Only matched variables are passed, so unmatched fields get no overlay value and
			// their columns stay unset in SetValues.
			var dcDemoCaclMethod = new DataCollectionDemoCalcMethod(reportFieldNameToVariable.Values);

			IFeatureClass boundaryFC = meta.Boundaries.GetFeatureClass();

			// The raw fields' MapTo names are requested with each boundary so SetValues can copy
			// those attributes.
			var nonEmptyAreas = EnumerateBoundaries2(true, meta.RawFields.Select(f => f.MapTo));

			foreach (var boundary in nonEmptyAreas)
			{
				var outputRow = outputTable.NewRow();
				SetValues(outputRow, boundary, boundaryFC, dcDemoCaclMethod);
				outputRow.Store();

				ProgressorUtilities.DoStep(this.TrackCancel);
			}
		}

		void SetProgressorRange()
		{
			if (this.TrackCancel != null)
			{
				// Counts every boundary with no attributes requested and adds one to get the range
				// maximum, while Execute advances one step per non-empty boundary.
				var rangeMax = this.EnumerateBoundaries2(false, Enumerable.Empty<string>()).Count() + 1;
				ProgressorUtilities.SetRange(this.TrackCancel, 0, rangeMax);
			}
		}

		/// <summary>
		/// Calculates the values for a single row/region
		/// </summary>
		/// <param name="outputRow"></param>
		/// <param name="boundary"></param>
		/// <param name="boundaryFC"></param>
		/// <param name="dcDemoCaclMethod"></param>
		protected void SetValues(ReportDataRow outputRow, IBoundary boundary, IFeatureClass boundaryFC,
			DataCollectionDemoCalcMethod dcDemoCaclMethod)
		{
			var meta = (DataCollectionsMeta)this.Meta;

			foreach (FieldMeta rawField in meta.RawFields)
			{
				if (!String.IsNullOrEmpty(rawField.MapTo))
				{
					object value;
					// A missing or null attribute leaves the column unset instead of writing null.
					if (boundary.Attributes.TryGetValue(rawField.MapTo, out value) && value != null)
					{
						outputRow.SetValue(rawField.Name, value);
					}
				}
			}

			// Create an array to hold the GeoSummarizations
			// If we're looking at TradeAreas, just add the geometry of this one tradearea
			reusableGeomsArray[0] = boundary.Shape;
			// Add the OID

			reusableGeomIndexToOIDsArray[0] = boundary.OIDs;

			// Only one geometry is passed, so the first summary record is the one for this
			// boundary.
			var summaryRecord = (IBADemoCalcSummary3)dcDemoCaclMethod.CalculateGeoms(
				reusableGeomsArray, true, false, boundaryFC, reusableGeomIndexToOIDsArray)
				.First();

			var calcedFieldNameToSummaryName = new Dictionary<string, string>();

			for (int i = 0; i < summaryRecord.SummarizationsCount; i++)
			{
				// Maps each uppercased summary name to its actual spelling so the MapTo lookup
				// below ignores case; names differing only in case would make Add throw.
				calcedFieldNameToSummaryName.Add(summaryRecord.get_SummarizationName(i).ToUpper(), summaryRecord.get_SummarizationName(i));
			}

			foreach (FieldMeta field in meta.Fields)
			{
				if (!String.IsNullOrEmpty(field.MapTo))
				{
					string summaryName;
					string altName = GetAltName(field.MapTo);
					// Tries MapTo first, then its swapped form: for MapTo "pop.cy" it tries
					// "POP.CY" and then "CY.POP".
					if (calcedFieldNameToSummaryName.TryGetValue(field.MapTo.ToUpper(), out summaryName)
						|| (altName != null && calcedFieldNameToSummaryName.TryGetValue(altName.ToUpper(), out summaryName)))
					{
						object value = ReportFrameworkUtilities.GetSummaryValue(summaryRecord, summaryName);
						outputRow.SetValue(field.Name, value);
					}
				}
			}

			// Summarize regions from this TradeArea
			IBADemoCalcSummary4 regionSummarizations = new BADemoCalcSummaryClass();
			// Each field's value just written to the row is added to a fresh summary as a SUM
			// under the field's name, so calculated fields can refer to those values by name.
			foreach (var field in meta.Fields)
			{
				var x = new BDSSummarization
				{
					Name = field.Name,
					SummaryType = "SUM"
				};
				regionSummarizations.AddObjectValue(x, outputRow.GetValue(field.Name), 1);
			}

			// Add LHS summarizations
			foreach (CalculatedField calcField in meta.CalculatedFields)
			{
				// Calculated summarizations are added with value 0 after all plain fields, and
				// their results are read only after every one of them has been added.
				var calcVar = new BDSVariableSummarization(new BDSLib.BDSSummarization());
				calcField.ToSummarization(calcVar);

				regionSummarizations.AddObjectValue((BDSSummarization)calcVar.Summarization, 0, 1);
			}

			// Set values calculated from other summarizations.
			foreach (var field in meta.CalculatedFields)
			{
				object newValue = ReportFrameworkUtilities.GetSummaryValue(regionSummarizations, field.Name);
				outputRow.SetValue(field.Name, newValue);
			}
		}

		/// <summary>
		/// A null MapTo throws on ToUpper, and a field name that appears twice makes Add throw.
		/// </summary>
		private static void GetVariables(IEnumerable<FieldMeta> fields, Dictionary<string, Variable> allVarsDict,
			out Dictionary<string, Variable> reportFieldNameToVariable, out HashSet<string> reportFieldNamesForWhichVariableNotFound)
		{
			reportFieldNameToVariable = new Dictionary<string, Variable>();
			reportFieldNamesForWhichVariableNotFound = new HashSet<string>();

			foreach (var field in fields)
			{
				Variable v;
				if (allVarsDict.TryGetValue(field.MapTo.ToUpper(), out v))
				{
					reportFieldNameToVariable.Add(field.Name, v);
				}
				else
				{
					var altName = GetAltName(field.MapTo);
					if (altName != null && allVarsDict.TryGetValue(altName.ToUpper(), out v))
					{
						reportFieldNameToVariable.Add(field.Name, v);
					}
					else
					{
						reportFieldNamesForWhichVariableNotFound.Add(field.Name);
					}
				}
			}
		}

		/// <summary>
		/// Swaps a two-part dotted name and uppercases the new first part, so "abc.def" gives
		/// "DEF.abc"; a name with no dot or more than one dot gives null.
		/// </summary>
		private static string GetAltName(string name)
		{
			var parts = name.Split('.');
			if (parts.Length == 2)
			{
				return parts[1].ToUpper() + "." + parts[0];
			}
			return null;
		}
	}
}
