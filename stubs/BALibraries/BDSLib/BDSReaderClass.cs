// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
// A BDS file read by Load (see BDSReaderProviderClass for the file).
using System.IO;
using System.Xml.Linq;
using ESRI.ArcGIS.Geodatabase;

namespace BDSLib
{
	public class BDSReaderClass : BDSReader
	{
		public string Name { get; private set; }
		public string ScriptLanguage { get; private set; }
		public IBDSSummarizations Summarizations { get; private set; }
		public string StandardLayerDatasetID { get; private set; }
		public bool IsSegDataAvailable { get; private set; }
		public IBDSHierarchy Hierarchy { get; private set; }

		/// <summary>Reads the whole file; throws when it is missing or not a BDS file.</summary>
		public void Load(string path)
		{
			XElement root = XDocument.Load(path).Root;
			if (root.Name != "BDS")
				throw new InvalidDataException(path + " is not a BDS file.");
			var summarizations = new BDSSummarizationsClass();
			foreach (XElement element in root.Elements("Summarization"))
			{
				var summarization = new BDSSummarizationClass
				{
					Name = (string)element.Attribute("Name"),
					Alias = (string)element.Attribute("Alias"),
					FieldName = (string)element.Attribute("FieldName"),
					Category = (string)element.Attribute("Category"),
					UsedFields = (string)element.Attribute("UsedFields"),
					SummarizationScript = (string)element.Attribute("Script"),
					ScriptLanguage = (string)root.Attribute("ScriptLanguage") ?? "VB",
					WeightField = (string)element.Attribute("WeightField")
				};
				summarization.SummaryType = (string)element.Attribute("SummaryType") ?? summarization.SummaryType;
				string type = (string)element.Attribute("Type");
				if (type != null)
					summarization.Type = (esriFieldType)System.Enum.Parse(typeof(esriFieldType), type);
				summarizations.Add(summarization);
			}
			Name = (string)root.Attribute("Name") ?? Path.GetFileNameWithoutExtension(path);
			ScriptLanguage = (string)root.Attribute("ScriptLanguage") ?? "VB";
			StandardLayerDatasetID = (string)root.Attribute("StandardLayer") ?? "";
			IsSegDataAvailable = (bool?)root.Attribute("SegmentationData") == true;
			Summarizations = summarizations;
		}
	}
}
