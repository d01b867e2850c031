/*
 * Checks FieldChecker's renaming of field names and FieldTree's flat views of calculator fields
 * and query tables. It works on copies of the sample templates in the TemplateFolder temp folder
 * and runs in the template collection, one class at a time.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using dalraRa.ReportTemplates;
using Xunit;

namespace dalraRa.Tests.Templates
{
	[Collection(TemplateFolder.Collection)]
	public class FieldCheckerTests : TemplateFolder
	{
		[Fact]
		public void FieldNamesAreNormalisedAndMadeUnique()
		{
			// The leading digit, the spaces and the dot each become an underscore, and the letters
			// are upper-cased.
			Assert.Equal("_ND_RING_POP_", FieldChecker.ValidateFieldName("2nd ring pop."));
			Assert.Equal("_", FieldChecker.ValidateFieldName(""));
			// "a b" becomes A_B; the second A_B clashes and gets 0, and "a-b" gets 1.
			Assert.Equal(new[] { "A_B", "A_B0", "A_B1", "POP" }, FieldChecker.ValidateFieldNames(new[] { "a b", "A_B", "a-b", "pop" }));

			string longName = new string('x', 300);
			var taken = new HashSet<string> { FieldChecker.ValidateFieldName(longName) };
			// The predicate rejects the truncated name, so a suffix is needed.
			string unique = FieldChecker.ValidateFieldName(longName, n => !taken.Contains(n));
			Assert.Equal(FieldChecker.MaxLength, unique.Length);
			// The suffix replaces the last characters of the name, so the result stays at
			// MaxLength.
			Assert.EndsWith("X0", unique);
		}

		[Fact]
		public void FieldTreeOfACalculatorFlattensItsFieldGroups()
		{
			var meta = FusionReportMeta.Deserialize(Copy("datacollection", "dc"));
			var demographic = (DemographicMeta)meta.Calculators["demographics"];
			var tree = new FieldTree(demographic, CalculatorMeta.FieldsProperty, DemographicMeta.CalculatedFieldsProperty);
			var changes = new List<NotifyCollectionChangedEventArgs>();
			tree.CollectionChanged += (sender, e) => changes.Add(e);

			// Plain fields come first and calculated ones after, so AVGHHSZ is the first
			// calculated field.
			Assert.Equal(new[] { "TOTPOP", "TOTHH", "MEDHINC", "AVGHHSZ", "INCOME_K", "INC_IDX" }, tree.Select(f => f.Name));

			var added = new ScriptField { Name = "HH_K", Script = "ReturnValue([TOTHH] / 1000)" };
			// Index 1 among the calculated fields is tree index 4: three plain fields, then
			// AVGHHSZ, then HH_K.
			demographic.CalculatedFields.Insert(1, added);
			tree.Filter = f => f is CalculatedField;

			Assert.Equal(NotifyCollectionChangedAction.Add, changes[0].Action);
			Assert.Equal(4, changes[0].NewStartingIndex);
			Assert.Same(added, changes[0].NewItems[0]);
			// Changing Filter raises Reset instead of per-item events.
			Assert.Equal(NotifyCollectionChangedAction.Reset, changes[1].Action);
			Assert.Equal(new[] { "AVGHHSZ", "HH_K", "INCOME_K", "INC_IDX" }, tree.Select(f => f.Name));
			Assert.Equal("Median Household Income", FieldTree.GetAlias(demographic.Fields["MEDHINC"]));
			// A field with no alias is shown as calculator name plus field name.
			Assert.Equal("demographics.HH_K", FieldTree.GetAlias(added));
		}

		[Fact]
		public void FieldTreeOfAQueryListsTheFieldsOfItsTables()
		{
			var template = new dalraRa.ReportTemplates.ReportTemplateEx();
			template.Load(Copy("legacy", "legacy"));

			var names = new FieldTree(template, "default").Select(f => f.Table + "." + f.Name).ToList();

			Assert.Equal("headers.AREA_ID", names.First());
			Assert.Contains("headers.SITE_NAME", names);
			Assert.Equal("demographics.VAC_RATE", names.Last());
			// Each table's fields are listed in order, and TOTPOP comes three places after
			// demographics.AREA_ID.
			Assert.Equal(names.IndexOf("demographics.AREA_ID") + 3, names.IndexOf("demographics.TOTPOP"));
		}
	}
}
