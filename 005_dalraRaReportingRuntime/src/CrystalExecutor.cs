/*
 * Builds a Crystal report from a builder's template list, using the template's data source, its
 * deserialized metadata and the builder's report style.
 */
using dalraRa.Common.DataAccess;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime;
using System;

namespace dalraRa.ReportingRuntime
{
	internal class CrystalExecutor : ReportBuilder.Executor
	{
		public CrystalExecutor(ReportBuilder builder)
			: base(builder)
		{
		}

		public override void Run()
		{
			// Exactly one template is accepted, because several Crystal reports cannot be merged;
			// zero templates also reach the exception.
			if (Builder.Templates.Count == 1)
			{
				ReportInput template = Builder.Templates[0];
				ReportFrameworkUtilities.CreateCrystalReport((CrystalDataSource)template.DataSource, dalraRa.Common.ReportTemplateMetadata.Deserialize((FileBasedFileContainer)template.Files), Builder.ReportStyle);
			}
			else
				throw new NotSupportedException("Could not stitch multiple Crystal Reports");
		}
	}
}
