// Stand-in for the product's native BDS library (stubs/BALibraries, see README).
// There is no BDS engine here: a .bds file is a small XML file that lists the variables of the BDS.
//   <BDS Name="USA Demographics" ScriptLanguage="VB">
//     <Summarization Name="TOTPOP_CY" Alias="Total Population" FieldName="TOTPOP_CY"
//                    Category="Population" Type="esriFieldTypeDouble"/>   (Type: default double)
//     <Summarization Name="MEDHINC_CY" FieldName="MEDHINC_CY" SummaryType="AVG" WeightField="TOTHH_CY"/>
//   </BDS>                 (SummaryType: SUM, the default, or AVG; Script and UsedFields: a calculated variable)
// A BDS whose areas are a shapefile has the shapefile's name beside it (blockgroups.shp, blockgroups.bds);
// StandardLayer="layer ID" names the dataset layer of its standard geography.
namespace BDSLib
{
	public class BDSReaderProviderClass : IBDSReaderProvider2
	{
		/// <summary>Reads the whole file; throws when it is missing or not a BDS file.</summary>
		public object GetBDSReader2(string path, bool readOnly)
		{
			var reader = new BDSReaderClass();
			reader.Load(path);
			return reader;
		}
	}
}
