/*
 * Checks merging of report metadata, purging of unused metadata, and dragging template sections
 * into another template with undo. Meta builds comparable metas on one BDS, and the template tests
 * load copies of the legacy sample under separate names in the temp folder.
 */
using System.IO;
using System.Linq;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;
using Xunit;

namespace dalraRa.Tests.Templates
{
	[Collection(TemplateFolder.Collection)]
	public class TemplateMergeTests : TemplateFolder
	{
		/// <summary>
		/// Standard parameters, headers and demographics on one BDS, with the given fields (name and
		/// BDS variable) and a Subtitle variable.
		/// </summary>
		private static FusionReportMeta Meta(string bds, string subtitle, params string[] fields)
		{
			var meta = new FusionReportMeta();
			Compatibility100Common.LoadParameters(meta);
			Compatibility100Common.LoadSpecialFields(meta);
			var demographic = Compatibility100Common.LoadDemographic(meta, new BdsReference(bds, null));
			foreach (var field in fields)
				demographic.Fields.Add(new FieldMeta { Name = field.Split('=')[0], MapTo = field.Split('=')[1] });
			meta.Variables.Add(new ReportVariableMeta { Name = "Subtitle", Value = subtitle });
			return meta;
		}

		[Fact]
		public void MergingTwoMetasJoinsEqualElementsAndRenamesClashes()
		{
			var target = Meta("USA Demographics", "Rings", "TOTPOP=TOTPOP_CY", "TOTHH=TOTHH_CY");
			// The source maps TOTPOP to another variable, has another subtitle and adds OWNER; the
			// two canada calculators differ in their data.
			var source = Meta("USA Demographics", "Drive times", "TOTPOP=TOTPOP_FY", "TOTHH=TOTHH_CY", "OWNER=OWNER_CY");
			target.Calculators.Add(new DemographicMeta { Name = "canada", Data = new BdsReference("Canada 2016", null) });
			source.Calculators.Add(new DemographicMeta { Name = "canada", Data = new BdsReference("Canada 2021", null) });

			// The target is changed in place, and the result records, per child collection, the
			// items that were joined and the renames made.
			var result = target.MergeWith(source);

			// The 10 equal parameters are joined, so none are added.
			Assert.Equal(10, target.Parameters.Count);
			Assert.Equal(10, result.Children["Parameters"].MergedItems.Count);
			// The subtitles differ in value, so the source's variable is added under the name
			// Subtitle_2.
			Assert.Equal("Subtitle_2", result.Children["Variables"].RenamingMap["Subtitle"]);
			Assert.Equal(new[] { "Rings", "Drive times" }, target.Variables.Select(v => v.Value));
			var calculators = result.Children["Calculators"];
			Assert.Equal(new[] { "headers", "demographics" }, calculators.MergedItems.Select(i => i.Target.Name));
			// The canada calculators differ in data and are not joined, so the source's is added
			// as canada_2.
			Assert.Equal("canada_2", calculators.RenamingMap["canada"]);
			var demographic = (DemographicMeta)target.Calculators["demographics"];
			Assert.Equal(new[] { "TOTPOP=TOTPOP_CY", "TOTHH=TOTHH_CY", "TOTPOP0=TOTPOP_FY", "OWNER=OWNER_CY" },
				demographic.Fields.Select(f => f.Name + "=" + f.MapTo));
			// Within the joined calculator, TOTHH matches and is joined, TOTPOP clashes and is
			// renamed with a digit suffix, and OWNER is simply added.
			Assert.Equal("TOTPOP0", calculators.Children["demographics"].Children["Fields"].RenamingMap["TOTPOP"]);
		}

		[Fact]
		public void PurgeDropsUnusedVariablesCalculatorsFieldsAndParameters()
		{
			var meta = FusionReportMeta.Deserialize(Copy("datacollection", "dc"));

			// The first argument lists the fields still used; the second lists the variable names
			// still used.
			meta.Purge(new[] { new FieldReference("demographics", "TOTPOP"), new FieldReference("nearest", "DISTANCE") }, new[] { "Subtitle" });

			Assert.Equal(new[] { "Subtitle" }, meta.Variables.Select(v => v.Name));
			// Calculators with no used field are dropped.
			Assert.Equal(new[] { "demographics", "nearest" }, meta.Calculators.Select(c => c.Name));
			var demographic = (DemographicMeta)meta.Calculators["demographics"];
			Assert.Equal(new[] { "TOTPOP" }, demographic.Fields.Select(f => f.Name));
			Assert.Empty(demographic.CalculatedFields);
			Assert.Empty(demographic.RawFields);
			var locator = (LocatorMeta)meta.Calculators["nearest"];
			Assert.Equal(new[] { "DISTANCE" }, locator.Fields.Select(f => f.Name));
			Assert.Empty(locator.StoreFields);
			// Only these parameters survive the purge.
			Assert.Equal(new[] { "BOUNDARIES", "USE_SELECTED_FEATURES", "DATA", "STORES" }, meta.Parameters.Select(p => p.Name));

			// Script fields that use each other are both kept.
			meta = FusionReportMeta.Deserialize(Copy("datacollection", "cycle"));
			var ratios = meta.Calculators["ratios"];
			ratios.Fields.Add(new ScriptField { Name = "A", Script = "ReturnValue([B])", ScriptLanguage = "VB" });
			ratios.Fields.Add(new ScriptField { Name = "B", Script = "ReturnValue([A])", ScriptLanguage = "VB" });
			// Only A is listed as used; B is kept because A's script uses it.
			meta.Purge(new[] { new FieldReference("ratios", "A") }, new string[0]);
			Assert.Equal(new[] { "A", "B" }, meta.Calculators["ratios"].Fields.Select(f => f.Name));
		}

		[Fact]
		public void DraggedSectionsAreMergedIntoAnotherTemplateAndTheMergeIsUndone()
		{
			var target = new ReportTemplateEx();
			target.Load(Copy("legacy", "target"));
			var sourceFolder = Copy("legacy", "source");
			string metadata = Path.Combine(sourceFolder.Directory, "metadata.xml");
			// The source's data is renamed so that its demographics calculator differs from the
			// target's and must be added under a new name.
			File.WriteAllText(metadata, File.ReadAllText(metadata).Replace("USA Demographics", "Canada Demographics"));
			var source = new ReportTemplateEx();
			source.Load(sourceFolder);
			var details = source.Sections.Single(s => s.Type == SectionType.Details);
			var targetMeta = target.Meta;
			var connection = new ReportEditorConnection(ReportEditorConnection.ReportEditorMode.Desktop, new DesktopBdsService());

			// 3 is the position the dropped section takes, the end of the target's three sections.
			// The call only prepares the merge; the target is unchanged until DoMerge.
			var merge = MergeHelper.Merge(source, new[] { details }, target, 3, t => true, connection);

			Assert.Equal(3, target.Sections.Count);
			Assert.Same(targetMeta, target.Meta);

			merge.DoMerge(null);

			Assert.Equal(4, target.Sections.Count);
			var dropped = target.Sections[3];
			// The target gets a copy; the dragged section object stays with the source.
			Assert.NotSame(details, dropped);
			Assert.Equal(new[] { "demographics_2.TOTPOP", "demographics_2.AVGHHSZ", "demographics_2.OWNER", "demographics_2.PCT_OWNER" },
				TreeHelper.GetChildrenRecursively<FieldObject>(dropped).Select(f => f.Field.ToString()));
			var added = (DemographicMeta)target.Meta.Calculators["demographics_2"];
			Assert.Equal("Canada Demographics", added.Data.Text);
			Assert.Equal(new[] { "PCT_OWNER", "AVGHHSZ" }, added.CalculatedFields.Select(f => f.Name));
			// The query gains a join to the added calculator's table.
			Assert.Contains(target.Queries.Single().Joins, j => j.Table == "demographics_2");
			// The source's section still points at its own calculator.
			Assert.Equal("demographics.TOTPOP", TreeHelper.GetChildrenRecursively<FieldObject>(details).First().Field.ToString());

			merge.UndoMerge(null);

			Assert.Equal(3, target.Sections.Count);
			Assert.DoesNotContain(dropped, target.Sections);
			// Undo brings back the target's original Meta object, not a copy.
			Assert.Same(targetMeta, target.Meta);
			Assert.False(target.Meta.Calculators.Contains("demographics_2"));
		}
	}
}
