// Stand-in for the product's native BDS library (stubs/BALibraries, see README): a summarization.
using ESRI.ArcGIS.Geodatabase;

namespace BDSLib
{
	public class BDSSummarizationClass : IBDSSummarization
	{
		public BDSSummarizationClass()
		{
			Type = esriFieldType.esriFieldTypeDouble;
		}

		public string Name { get; set; }
		public string Alias { get; set; }
		public string FieldName { get; set; }
		public string Category { get; set; }
		public esriFieldType Type { get; set; }
	}
}
