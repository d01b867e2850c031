// Stand-in for the product's native BDS library (stubs/BALibraries, see README). There is no BDS
// engine here: a .bds file is a small XML file that lists the variables of the BDS.
//   <BDS Name="USA Demographics" ScriptLanguage="VB">
//     <Summarization Name="TOTPOP_CY" Alias="Total Population" FieldName="TOTPOP_CY"
//                    Category="Population" Type="esriFieldTypeDouble"/>   (Type: default double)
//   </BDS>
using System.IO;
using System.Xml.Linq;
using ESRI.ArcGIS.Geodatabase;

namespace BDSLib
{
	public class BDSReaderProviderClass : IBDSReaderProvider2
	{
		/// <summary>Reads the whole file; throws when it is missing or not a BDS file.</summary>
		public object GetBDSReader2(string path, bool readOnly)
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
					Category = (string)element.Attribute("Category")
				};
				string type = (string)element.Attribute("Type");
				if (type != null)
					summarization.Type = (esriFieldType)System.Enum.Parse(typeof(esriFieldType), type);
				summarizations.Add(summarization);
			}
			return new BDSReaderClass((string)root.Attribute("Name") ?? Path.GetFileNameWithoutExtension(path),
				(string)root.Attribute("ScriptLanguage") ?? "VB", summarizations);
		}
	}
}
