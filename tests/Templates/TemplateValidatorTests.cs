/*
 * Checks ReportTemplateValidator on a template built in code and validated through a desktop
 * connection. Missing BDS fields and scripts that use unknown or missing fields give a Warning. An
 * unreadable BDS raises InvalidBds, whose handler can swap in another BDS and go on, or cancel and
 * fail the calculator with an Error. The last test also shows that an Error result outweighs a
 * Warning when results are combined.
 */
using System.IO;
using System.Linq;
using dalraRa.Common;
using dalraRa.ReportTemplates;
using dalraRa.Shared;
using Xunit;
using ValidationResultCode = dalraRa.ReportTemplates.ReportTemplateValidator.ValidationResultCode;

namespace dalraRa.Tests.Templates
{
	/// <summary>
	/// Validation against the desktop BDS service, which reads tests/data/templates/usa.bds through
	/// the BDS library's stand-in.
	/// </summary>
	[Collection(TemplateFolder.Collection)]
	public class TemplateValidatorTests
	{
		/// <summary>
		/// Shared by every test as the readable BDS; its path points at usa.bds in the test data.
		/// </summary>
		private static readonly DesktopBdsReference Usa = new DesktopBdsReference { Text = "USA Demographics", BdsFile = TemplateFolder.DataPath("usa.bds") };

		private static readonly ReportEditorConnection Connection =
			new ReportEditorConnection(ReportEditorConnection.ReportEditorMode.Desktop, new DesktopBdsService());

		/// <summary>
		/// A template with headers and demographics: TOTPOP and TOTHH are BDS variables (TOTHH in
		/// another case), MEDVAL is not; AVGSZ uses valid fields, VALUE_K uses MEDVAL, an unknown
		/// field and REGION_ID.
		/// </summary>
		private static ReportTemplateEx Template(IBdsReference bds)
		{
			var template = new ReportTemplateEx();
			// Parameters are loaded before the demographic calculator, which is handed the BDS and
			// returned for the fields below.
			Compatibility100Common.LoadParameters(template.Meta);
			Compatibility100Common.LoadSpecialFields(template.Meta);
			var demographic = Compatibility100Common.LoadDemographic(template.Meta, bds);
			demographic.Fields.Add(new FieldMeta { Name = "TOTPOP", MapTo = "TOTPOP_CY" });
			demographic.Fields.Add(new FieldMeta { Name = "TOTHH", MapTo = "tothh_cy" });
			demographic.Fields.Add(new FieldMeta { Name = "MEDVAL", MapTo = "MEDVAL_CY" });
			demographic.CalculatedFields.Add(new ScriptField { Name = "AVGSZ", Script = "ReturnValue([TOTPOP] / [TOTHH])", ScriptLanguage = "VB" });
			// REGION_ID ends up in neither list of the expected result, so the validator accepts
			// it.
			demographic.CalculatedFields.Add(new ScriptField { Name = "VALUE_K", Script = "ReturnValue([MEDVAL] / [UNKNOWN] * [REGION_ID])", ScriptLanguage = "VB" });
			return template;
		}

		[Fact]
		public void ValidatorReportsMissingFieldsAndScriptsThatUseUnknownFields()
		{
			var result = new ReportTemplateValidator().Validate(Template(Usa), Connection);

			// Missing fields give only a Warning, not an Error.
			Assert.Equal(ValidationResultCode.Warning, result.ValidatonResult);
			var demographic = result.CalcResults.Single();
			// The lowercase "tothh_cy" mapping is not reported, so matching against BDS variables
			// ignores case.
			Assert.Equal(new[] { "MEDVAL" }, demographic.MissingFields.Select(f => f.Name));
			var script = demographic.ProblemScripts.Single();
			Assert.Equal("VALUE_K", script.Script.Name);
			Assert.Equal(new[] { "UNKNOWN" }, script.MissingFields);
			// UNKNOWN is not declared at all and is listed by name; MEDVAL is declared but missing
			// from the BDS and is listed as a field.
			Assert.Equal(new[] { "MEDVAL" }, script.InvalidFields.Select(f => f.Name));
		}

		[Fact]
		public void AnInvalidBdsIsReplacedThroughTheInvalidBdsEvent()
		{
			// The folder does not exist, so this BDS cannot be opened.
			var missing = new DesktopBdsReference { Text = "Old data", BdsFile = Path.Combine(Path.GetTempPath(), "no such folder", "old.bds") };
			var template = Template(missing);
			var validator = new ReportTemplateValidator();
			IBdsReference reported = null;
			int changes = 0;
			// Records the BDS reported as invalid and replaces it with Usa.
			validator.InvalidBds += (sender, e) => { reported = e.Bds; e.ChangeBds(Usa); };
			validator.BdsPathChanged += (sender, e) => changes++;

			var result = validator.Validate(template, Connection);

			Assert.Same(missing, reported);
			Assert.Equal(1, changes);
			// The replacement is written into the template's DATA parameter.
			Assert.Same(Usa, template.Meta.Parameters["DATA"].Value);
			// Validation goes on with the new BDS and reports the same missing field as the first
			// test.
			Assert.Equal(new[] { "MEDVAL" }, result.CalcResults.Single().MissingFields.Select(f => f.Name));
		}

		[Fact]
		public void CancellingTheInvalidBdsEventFailsTheCalculator()
		{
			var validator = new ReportTemplateValidator();
			validator.InvalidBds += (sender, e) => e.Cancel = true;

			var result = validator.Validate(Template(new DesktopBdsReference { Text = "Nothing", BdsFile = Path.Combine(Path.GetTempPath(), "nothing.bds") }), Connection);

			Assert.Equal(ValidationResultCode.Error, result.ValidatonResult);
			// With the event cancelled, the calculator fails with an error instead of going on.
			Assert.Equal("Invalid BDS", result.CalcResults.Single().ErrorDescription);
			// An error outweighs another calculator's warning.
			var warning = new ReportTemplateValidator.CalculatorValidationResult(null, new[] { new FieldMeta() }, new ReportTemplateValidator.CalculatorValidationResult.ScriptvalidationInfo[0]);
			// The warning comes first, so the combined Error does not depend on taking the last
			// result.
			Assert.Equal(ValidationResultCode.Error, new ReportTemplateValidator.TemplateValidationResult(new[] { warning, result.CalcResults.Single() }).ValidatonResult);
		}
	}
}
