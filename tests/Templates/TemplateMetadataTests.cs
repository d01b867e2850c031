/*
 * Checks that template metadata folders are read into FusionReportMeta objects and written back
 * without change. The tests use the TemplateFolder helpers: Copy for a working copy of a test data
 * folder, Folder for an output folder and Text to read a file from it. Round trips compare
 * metadata.xml before and after with the revision date removed. They cover the DataCollection
 * format, the older FusionReportTemplate root, and legacy metadata with its calc summs, both read
 * through FusionReportMeta and saved back in legacy form by ReportTemplateEx.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;
using dalraRa.Shared;
using Xunit;

namespace dalraRa.Tests.Templates
{
	[Collection(TemplateFolder.Collection)]
	public class TemplateMetadataTests : TemplateFolder
	{
		/// <summary>
		/// Every write stamps a new revision date; the rest of the text must stay as it was.
		/// </summary>
		private static string WithoutRevisionDate(string xml)
		{
			// The star also matches an empty element, so
			// "<lastRevisionDate>123</lastRevisionDate>" and
			// "<lastRevisionDate></lastRevisionDate>" are both removed whole and the text around
			// them is kept.
			return Regex.Replace(xml, "<lastRevisionDate>[0-9]*</lastRevisionDate>", "");
		}

		[Fact]
		public void DataCollectionMetadataIsReadAndWrittenBackUnchanged()
		{
			var source = Copy("datacollection", "dc");

			// Reads metadata.xml from the copied folder; the expected name "dc" is the second
			// argument given to Copy.
			var meta = FusionReportMeta.Deserialize(source);

			Assert.Equal("dc", meta.Name);
			Assert.Equal("Demographic and Income Profile", meta.Title);
			Assert.Equal(new[] { "US", "CA" }, meta.Metadata.Countries);
			var demographic = (DemographicMeta)meta.Calculators["demographics"];
			Assert.Equal("USA Demographics", demographic.Data.Text);
			// Assert.Same requires one shared object, so the DATA parameter and the calculator's
			// Data are the same reference and not equal copies.
			Assert.Same(meta.Parameters["DATA"].Value, demographic.Data);
			var percent = (PercentCalcField)demographic.CalculatedFields["AVGHHSZ"];
			Assert.Equal(ScriptLanguage.VB, percent.ScriptLanguage);
			Assert.Equal(new[] { "TOTPOP", "TOTHH" }, percent.UsedFields);
			Assert.IsType<LocatorMeta>(meta.Calculators["nearest"]);
			Assert.Equal("demographics", ((ScriptsMeta)meta.Calculators["ratios"]).Query.Table);
			Assert.Equal(FrameMode.Grouped, ((MapSeriesMeta)meta.Calculators["images"]).FrameMode);
			// The single query's group-by expression is rendered as "table.field".
			Assert.Equal("headers.AREA_ID", meta.Queries.Single().Query.GroupBy.Single().ToString());

			var target = Folder("written");
			meta.Serialize(target);

			// Comparing the whole text, not single properties, shows that serializing loses and
			// reorders nothing except the stamped date.
			Assert.Equal(WithoutRevisionDate(Text(source, "metadata.xml")), WithoutRevisionDate(Text(target, "metadata.xml")));
		}

		[Fact]
		public void OlderFusionReportTemplateRootIsReadAndWrittenAsDataCollection()
		{
			var original = Text(Copy("datacollection", "dc"), "metadata.xml");
			var old = Folder("old");
			Directory.CreateDirectory(old.Directory);
			// The opening tag is matched with its trailing space so its attributes stay; the
			// closing tag is renamed too, leaving the XML well formed.
			File.WriteAllText(Path.Combine(old.Directory, "metadata.xml"),
				original.Replace("<DataCollection ", "<FusionReportTemplate ").Replace("</DataCollection>", "</FusionReportTemplate>"));

			var target = Folder("new");
			FusionReportMeta.Deserialize(old).Serialize(target);

			// The output equals the untouched original, so the old root is read and then written
			// as DataCollection.
			Assert.Equal(WithoutRevisionDate(original), WithoutRevisionDate(Text(target, "metadata.xml")));
		}

		[Fact]
		public void LegacyMetadataWithCalcSummsConvertsToDataCollection()
		{
			var meta = FusionReportMeta.Deserialize(Copy("legacy", "legacy"));

			// The deserialized legacy meta records the file it was read from.
			Assert.NotNull(MetadataReader.GetSourceFile(meta));
			Assert.Equal("Household Profile", meta.Title);
			// Calculators come out in this order, headers first and then demographics.
			Assert.Equal(new[] { "headers", "demographics" }, meta.Calculators.Select(c => c.Name));
			Assert.True(((SpecialTradeAreaFieldsMeta)meta.Calculators["headers"]).MultiRing);
			var demographic = (DemographicMeta)meta.Calculators["demographics"];
			Assert.Equal("USA Demographics", demographic.Data.Text);
			Assert.Equal(new[] { "TOTPOP", "TOTHH", "OWNER" }, demographic.Fields.Select(f => f.Name));
			Assert.Equal("OWNER_CY", demographic.Fields["OWNER"].MapTo);
			var percent = (PercentCalcField)demographic.CalculatedFields["PCT_OWNER"];
			Assert.Equal(new[] { "OWNER", "TOTHH" }, percent.UsedFields);
			Assert.Equal(1, percent.DenominatorDecimals);
			Assert.False(((PercentCalcField)demographic.CalculatedFields["AVGHHSZ"]).MultiplyBy100);
			Assert.Equal(64.5, ((IndexCalcField)demographic.CalculatedFields["OWN_IDX"]).BaseValue);
			var script = (ScriptField)demographic.CalculatedFields["RENTERS"];
			Assert.Equal("renters = [TOTHH] - [OWNER]\r\nReturnValue(renters)", script.Script);
			// This ScriptLanguage is the string "vb", while PercentCalcField in the first test
			// uses the ScriptLanguage enum.
			Assert.Equal("vb", script.ScriptLanguage);
			// The boundary fields are bound to the parameters a report run fills in.
			Assert.Equal("{AREA_ID_FIELD[0].Name}", demographic.RawFields["AREA_ID"].GetParameterReference(FieldMeta.MapToProperty).ToString());

			var dataCollection = Folder("converted");
			meta.Serialize(dataCollection);
			var converted = Text(dataCollection, "metadata.xml");
			// Serializing converted legacy metadata writes the DataCollection root and not the
			// legacy one.
			Assert.StartsWith("<DataCollection ", converted);

			var again = Folder("again");
			FusionReportMeta.Deserialize(dataCollection).Serialize(again);
			// A second read and write must reproduce the converted text, so the conversion is
			// stable after one pass.
			Assert.Equal(WithoutRevisionDate(converted), WithoutRevisionDate(Text(again, "metadata.xml")));
		}

		[Fact]
		public void LegacyBdsFieldsThatScriptsUseAreAddedFromTheBds()
		{
			var folder = Copy("legacy", "legacy");
			string path = Path.Combine(folder.Directory, "metadata.xml");
			// Swaps the BDS name for the absolute path of usa.bds so that the desktop BDS service
			// can open the file.
			File.WriteAllText(path, File.ReadAllText(path).Replace("bdsFileName=\"USA Demographics\"", "bdsFileName=\"" + DataPath("usa.bds") + "\""));

			// VACANT is not among the legacy fields; it is expected only because the BDS service
			// is passed in to supply it.
			var demographic = (DemographicMeta)FusionReportMeta.Deserialize(folder, new DesktopBdsService()).Calculators["demographics"];

			Assert.Equal(DataPath("usa.bds"), demographic.Data.BdsFile);
			var vacant = demographic.Fields["VACANT"];
			Assert.Equal("Vacant Housing Units", vacant.Alias);
			// The field taken from the BDS is appended after the declared fields.
			Assert.Equal(new[] { "TOTPOP", "TOTHH", "OWNER", "VACANT" }, demographic.Fields.Select(f => f.Name));
		}

		[Fact]
		public void ReportTemplateExWritesTheLegacyFormatBack()
		{
			var template = new ReportTemplateEx();
			template.Load(Copy("legacy", "legacy"));
			Assert.True(template.LegacyMetadata);
			Assert.True(template.IsDemographic);
			var demographic = (DemographicMeta)template.Meta.Calculators["demographics"];
			// Adds a field that the legacy file lacks so that the save has to write a change.
			demographic.Fields.Add(new FieldMeta { Name = "MEDHINC", MapTo = "MEDHINC_CY", Alias = "Median Household Income", Type = DataType.Integer });
			template.Meta.Title = "Household and Income Profile";

			var target = Folder("saved");
			template.Save(target);

			Assert.True(target.Contains("report.xml"));
			var metadata = Text(target, "metadata.xml");
			Assert.Contains("<ReportTemplateMetadata ", metadata);
			// A standard template names its BDS by its text.
			Assert.Contains("bdsFileName=\"USA Demographics\"", metadata);
			// The written field gets progname equal to its name and the integer type as
			// esriFieldTypeInteger.
			Assert.Contains("<Field name=\"MEDHINC\" alias=\"Median Household Income\" progname=\"MEDHINC\" type=\"esriFieldTypeInteger\" mapto=\"MEDHINC_CY\"", metadata);
			Assert.Contains("calcType=\"Average\"", metadata);
			// The index base is written to the separate calc summs file, not to metadata.xml.
			Assert.Contains("indexbase=\"64.5\"", Text(target, ReportTemplateEx.CalcSummsFileName));

			var reread = new ReportTemplateEx();
			reread.Load(target);
			var rereadDemographic = (DemographicMeta)reread.Meta.Calculators["demographics"];
			Assert.Equal("Household and Income Profile", reread.Meta.Title);
			Assert.Equal(demographic.Fields.Select(f => f.Name + "=" + f.MapTo), rereadDemographic.Fields.Select(f => f.Name + "=" + f.MapTo));
			Assert.Equal(demographic.CalculatedFields.Select(f => f.Name), rereadDemographic.CalculatedFields.Select(f => f.Name));
			Assert.Equal(((ScriptField)demographic.CalculatedFields["VAC_RATE"]).Script, ((ScriptField)rereadDemographic.CalculatedFields["VAC_RATE"]).Script);
			Assert.Equal(64.5, ((IndexCalcField)rereadDemographic.CalculatedFields["OWN_IDX"]).BaseValue);
			// Reloading compares field mappings, calculated fields, a script, the index base and
			// the section count with the template that was saved.
			Assert.Equal(template.Sections.Count, reread.Sections.Count);
		}

		[Fact]
		public void AMissingMetadataFileReadsAsNoMetadata()
		{
			// A folder without metadata.xml deserializes to null.
			Assert.Null(FusionReportMeta.Deserialize(Folder("empty")));

			var template = new ReportTemplateEx();
			var folder = Copy("legacy", "report only");
			File.Delete(Path.Combine(folder.Directory, "metadata.xml"));
			// Loading the report without metadata.xml still gives a non-null Meta, with no
			// calculators and LegacyMetadata false.
			template.Load(folder);
			Assert.False(template.LegacyMetadata);
			Assert.Empty(template.Meta.Calculators);
		}
	}
}
