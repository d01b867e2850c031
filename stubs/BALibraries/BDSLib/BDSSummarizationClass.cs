// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace BDSLib
{
	/// <summary>A summarization.</summary>
	public class BDSSummarizationClass : BDSSummarization, IClone
	{
		public BDSSummarizationClass()
		{
			Type = esriFieldType.esriFieldTypeDouble;
			SummaryType = "SUM";
			DefaultDecimalPlaces = 2;
		}

		public string Name { get; set; }
		public string Alias { get; set; }
		public string FieldName { get; set; }
		public string Category { get; set; }
		public esriFieldType Type { get; set; }
		public string SummaryType { get; set; }
		public string UsedFields { get; set; }
		public string SummarizationScript { get; set; }
		public int DefaultDecimalPlaces { get; set; }

		public string CalcType { get; set; }

		public string ScriptLanguage { get; set; }

		public double IndexBaseValue { get; set; }

		public string PercentageField { get; set; }

		public string WeightField { get; set; }

		public IClone Clone()
		{
			return (IClone)MemberwiseClone();
		}

		public void Assign(IClone src)
		{
			var other = (BDSSummarizationClass)src;
			Name = other.Name;
			Alias = other.Alias;
			FieldName = other.FieldName;
			Category = other.Category;
			Type = other.Type;
			SummaryType = other.SummaryType;
			UsedFields = other.UsedFields;
			SummarizationScript = other.SummarizationScript;
			DefaultDecimalPlaces = other.DefaultDecimalPlaces;
			CalcType = other.CalcType;
			ScriptLanguage = other.ScriptLanguage;
			IndexBaseValue = other.IndexBaseValue;
			PercentageField = other.PercentageField;
			WeightField = other.WeightField;
		}

		public bool IsEqual(IClone other)
		{
			var summarization = other as IBDSSummarization;
			return summarization != null && summarization.Name == Name && summarization.SummarizationScript == SummarizationScript;
		}

		public bool IsIdentical(IClone other)
		{
			return ReferenceEquals(this, other);
		}
	}
}
