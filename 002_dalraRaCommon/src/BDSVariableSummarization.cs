
/*
 * Wraps a BDS library summarization so that it can be used as a BDS variable. Most properties read
 * and write the wrapped object directly, so a change made through either interface lands on the
 * same summarization. Search tags, the default percentage and average names, preview value, base
 * type, the flags and the descriptions are held only in this wrapper and are never written to the
 * summarization. Type and ScriptLanguage translate between the variable's enums and the
 * summarization's field type and language string.
 */
using BDSLib;
using dalraRa.Shared;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// A summarization of the BDS library seen as a BDS variable: the variable's name, alias,
	/// field, category, script and its language, used fields, summary type, decimal places, type,
	/// calculation type, index base, percentage and weight fields are the
	/// summarization's own, so writing the variable writes the summarization.
	/// </summary>
	public class BDSVariableSummarization : IBDSVariable, IBDSSummarization4
	{
		public BDSVariableSummarization(BDSSummarization summarization)
		{
			Summarization = summarization;
		}

		/// <summary>The summarization of the BDS library.</summary>
		public BDSSummarization Summarization { get; private set; }

		public string Name { get { return Summarization.Name; } set { Summarization.Name = value; } }
		public string FieldName { get { return Summarization.FieldName; } set { Summarization.FieldName = value; } }
		public string Alias { get { return Summarization.Alias; } set { Summarization.Alias = value; } }
		public string Category { get { return Summarization.Category; } set { Summarization.Category = value; } }
		public string UsedFields { get { return Summarization.UsedFields; } set { Summarization.UsedFields = value; } }
		public string SummarizationScript { get { return Summarization.SummarizationScript; } set { Summarization.SummarizationScript = value; } }
		public string SummaryType { get { return Summarization.SummaryType; } set { Summarization.SummaryType = value; } }
		public int DefaultDecimalPlaces { get { return Summarization.DefaultDecimalPlaces; } set { Summarization.DefaultDecimalPlaces = value; } }

		public BDSVariableType Type
		{
			get { return DesktopBdsService.GetVariableType(Summarization.Type); }
			set
			{
				// String maps to a string field and Int32 to an integer field; every other
				// variable type is stored as a double field.
				Summarization.Type = value == BDSVariableType.String ? esriFieldType.esriFieldTypeString
					: value == BDSVariableType.Int32 ? esriFieldType.esriFieldTypeInteger : esriFieldType.esriFieldTypeDouble;
			}
		}

		/// <summary>
		/// The explicit IBDSSummarization form passes the raw field type through with no mapping,
		/// for callers that use the summarization interface.
		/// </summary>
		esriFieldType IBDSSummarization.Type { get { return Summarization.Type; } set { Summarization.Type = value; } }

		/// <summary>
		/// This and the other auto-properties below live only in the wrapper; a new wrapper around
		/// the same summarization starts with them empty.
		/// </summary>
		public string SearchTags { get; set; }
		public string DefaultPercentageSummName { get; set; }
		public string DefaultPercentageSummAlias { get; set; }
		public string DefaultAverageBaseName { get; set; }
		public string DefaultAverageBaseAlias { get; set; }
		public string CalcType { get { return Summarization.CalcType; } set { Summarization.CalcType = value; } }
		public string PercentageField { get { return Summarization.PercentageField; } set { Summarization.PercentageField = value; } }
		public double IndexBaseValue { get { return Summarization.IndexBaseValue; } set { Summarization.IndexBaseValue = value; } }
		public ScriptLanguage ScriptLanguage
		{
			get
			{
				ScriptLanguage language;
				// Parsing ignores case, and a null, empty or unrecognized language string reads as
				// Undefined instead of throwing.
				return System.Enum.TryParse(Summarization.ScriptLanguage, true, out language) ? language : ScriptLanguage.Undefined;
			}
			// The language is written as the member's name, which the getter parses back without
			// regard to case.
			set { Summarization.ScriptLanguage = value.ToString(); }
		}
		/// <summary>
		/// The explicit interface form passes the string through unparsed, so a value that the enum
		/// does not name is kept as it is here.
		/// </summary>
		string IBDSSummarization4.ScriptLanguage { get { return Summarization.ScriptLanguage; } set { Summarization.ScriptLanguage = value; } }
		public string PreviewValue { get; set; }
		public string BaseType { get; set; }
		public string WeightField { get { return Summarization.WeightField; } set { Summarization.WeightField = value; } }
		public string IndexBaseValueName { get; set; }
		public bool RateBasedVariable { get; set; }
		public bool LandAreaFlag { get; set; }
		public bool IsIndexable { get; set; }
		public string LongDescription { get; set; }
		public string DefaultValueType { get; set; }
		public bool Derivative { get; set; }
	}
}
