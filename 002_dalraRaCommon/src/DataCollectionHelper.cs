
using System;
using System.Collections.Generic;
using dalraRa.ReportTemplates;
using dalraRa.Shared;

namespace dalraRa.Common
{
	/// <summary>
	/// The data collections of the current dataset and their variables.
	/// </summary>
	public static class DataCollectionHelper
	{
		/// <summary>A variable found in a data collection: its collection and the field of its calculator.</summary>
		public struct DCVariableInfo
		{
			public string DataCollectionName;
			public FieldMeta CalculatorField;
		}

		public static IEnumerable<FusionReportMeta> DataCollections
		{
			get { throw new NotImplementedException("Data collections come with the report calculators."); }
		}

		public static FusionReportMeta GetDataCollection(string name, IBdsService bdsService)
		{
			throw new NotImplementedException("Data collections come with the report calculators.");
		}

		public static string GetDataCollectionFieldName(string variableName)
		{
			throw new NotImplementedException("Data collections come with the report calculators.");
		}

		public static DCVariableInfo? FindDataCollectionField(string variableName)
		{
			throw new NotImplementedException("Data collections come with the report calculators.");
		}

		public static IEnumerable<Variable> GetVariables()
		{
			throw new NotImplementedException("Data collections come with the report calculators.");
		}

		public static IEnumerable<KeyValuePair<string, Variable>> GetVariablesDict()
		{
			throw new NotImplementedException("Data collections come with the report calculators.");
		}
	}
}
