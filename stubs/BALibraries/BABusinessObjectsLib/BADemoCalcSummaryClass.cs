// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README): the
// values of the variables of one area. A variable sums the weighted values it is given (SUM), or
// averages them by their weights (AVG); a text value is kept as it is. A calculated variable
// (SummaryType CALC) runs its script over the other variables when it is read (ScriptEvaluator);
// an index (SummaryType INDEX) is its field's value, or the field's share of PercentageField in
// percent, divided by IndexBaseValue, times 100.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using BDSLib;

namespace BABusinessObjectsLib
{
	public class BADemoCalcSummaryClass : IBADemoCalcSummary7, IBADatasetInfo, IBASuppressedDataInfo
	{
		/// <summary>The error code (low word 546) that the reports show to the user as it is.</summary>
		private const int UserInfoError = unchecked((int)0x80040222);

		private readonly List<Variable> m_variables = new List<Variable>();
		private readonly Dictionary<string, Variable> m_byName = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);

		public int SummarizationsCount { get { return m_variables.Count; } }

		public string get_SummarizationName(int index)
		{
			return m_variables[index].Summarization.Name;
		}

		/// <summary>The variable's value; a calculated variable is worked out now.</summary>
		public object get_ValueAsObject(string name)
		{
			Variable variable;
			if (!m_byName.TryGetValue(name ?? "", out variable))
				throw new COMException("The summary has no variable " + name + ".", UserInfoError);
			if (!variable.Calculated)
				return variable.Value;
			if (variable.Evaluating)
				throw new COMException("The calculated variable " + name + " uses itself.", UserInfoError);
			variable.Evaluating = true;
			try
			{
				return Calculate(variable.Summarization);
			}
			finally
			{
				variable.Evaluating = false;
			}
		}

		public void AddValue(BDSSummarization summarization, double value, double weight)
		{
			AddObjectValue(summarization, value, weight);
		}

		public void AddObjectValue(BDSSummarization summarization, object value, double weight)
		{
			Variable variable;
			if (!m_byName.TryGetValue(summarization.Name, out variable))
			{
				string type = (summarization.SummaryType ?? "").ToUpperInvariant();
				variable = new Variable
				{
					Summarization = summarization,
					Calculated = type == "CALC" || type == "INDEX",
					Average = type == "AVG"
				};
				m_variables.Add(variable);
				m_byName.Add(summarization.Name, variable);
			}
			if (variable.Calculated || value == null || value is DBNull)
				return;
			if (value is string || value is DateTime)
				variable.Text = value;
			else
			{
				variable.Sum += Convert.ToDouble(value, CultureInfo.InvariantCulture) * weight;
				variable.Weights += weight;
			}
		}

		public int AggregationMethod { get; set; }

		public string ActiveDatasetID { get; set; }

		/// <summary>No data is withheld here.</summary>
		public bool get_ContainsSuppressedData(string name)
		{
			return false;
		}

		private object Calculate(IBDSSummarization summarization)
		{
			var summarization4 = (IBDSSummarization4)summarization;
			if (string.Equals(summarization.SummaryType, "INDEX", StringComparison.OrdinalIgnoreCase))
			{
				double value = Number(summarization.FieldName);
				if (!string.IsNullOrEmpty(summarization4.PercentageField))
				{
					double whole = Number(summarization4.PercentageField);
					value = whole == 0 ? 0 : value / whole * 100;
				}
				return summarization4.IndexBaseValue == 0 ? 0.0 : value / summarization4.IndexBaseValue * 100;
			}
			object result = ScriptEvaluator.Evaluate(summarization.SummarizationScript, summarization4.ScriptLanguage, get_ValueAsObject);
			return result is IConvertible && !(result is string) && !(result is bool) && !(result is DateTime)
				? Convert.ToDouble(result, CultureInfo.InvariantCulture) : result;
		}

		private double Number(string name)
		{
			object value = get_ValueAsObject(name);
			return value is DBNull ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		private class Variable
		{
			internal IBDSSummarization Summarization;
			internal bool Calculated, Average, Evaluating;
			internal double Sum, Weights;
			internal object Text;

			/// <summary>The text, the sum, or the weighted average (DBNull when no weight came in).</summary>
			internal object Value
			{
				get
				{
					if (Text != null)
						return Text;
					if (!Average)
						return Sum;
					return Weights == 0 ? (object)DBNull.Value : Sum / Weights;
				}
			}
		}
	}
}
