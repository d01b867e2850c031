
using BDSLib;
using dalraRa.Shared;

namespace dalraRa.Common
{
	/// <summary>
	/// The summarizations of a BDS as BDS variables (BDSVariableSummarization), by name in any case.
	/// </summary>
	public class BDSSummarizationCollection : BDSVariableCollection
	{
		public BDSSummarizationCollection(IBDSSummarizations summarizations)
		{
			for (int i = 0; i < summarizations.Count; i++)
			{
				var summarization = summarizations.GetSum(i) as BDSSummarization;
				if (summarization == null)
				{
					var copy = new BDSSummarizationClass();
					IBDSSummarization source = summarizations.GetSum(i);
					copy.Name = source.Name;
					copy.Alias = source.Alias;
					copy.FieldName = source.FieldName;
					copy.Category = source.Category;
					copy.Type = source.Type;
					copy.UsedFields = source.UsedFields;
					copy.SummarizationScript = source.SummarizationScript;
					summarization = copy;
				}
				Add(new BDSVariableSummarization(summarization));
			}
		}

		/// <summary>The variable of the name, or null.</summary>
		public new IBDSVariable this[string name]
		{
			get
			{
				int index = IndexOf(name);
				return index < 0 ? null : this[index];
			}
		}

		/// <summary>The summarization of the name, or null.</summary>
		public IBDSSummarization4 GetSum(string name)
		{
			return this[name] as IBDSSummarization4;
		}
	}
}
