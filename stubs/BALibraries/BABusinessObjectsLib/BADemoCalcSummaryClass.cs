// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README).
using System;
using BDSLib;

namespace BABusinessObjectsLib
{
	public class BADemoCalcSummaryClass : IBADemoCalcSummary7, IBADatasetInfo, IBASuppressedDataInfo
	{
		public int SummarizationsCount { get { throw new NotImplementedException("The demographic summary comes with the report calculators."); } }

		public string get_SummarizationName(int index)
		{
			throw new NotImplementedException("The demographic summary comes with the report calculators.");
		}

		public object get_ValueAsObject(string name)
		{
			throw new NotImplementedException("The demographic summary comes with the report calculators.");
		}

		public void AddValue(BDSSummarization summarization, double value, double weight)
		{
			throw new NotImplementedException("The demographic summary comes with the report calculators.");
		}

		public void AddObjectValue(BDSSummarization summarization, object value, double weight)
		{
			throw new NotImplementedException("The demographic summary comes with the report calculators.");
		}

		public int AggregationMethod { get; set; }

		public string ActiveDatasetID { get; set; }

		public bool get_ContainsSuppressedData(string name)
		{
			return false;
		}
	}
}
