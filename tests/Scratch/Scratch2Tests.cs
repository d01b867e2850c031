using System;
using System.IO;
using dalraRa.ReportTemplates;
using dalraRa.ReportingCoreBase;
using Xunit;
using Xunit.Abstractions;

namespace dalraRa.Tests.Scratch
{
	public class Scratch2Tests
	{
		private readonly ITestOutputHelper o;
		public Scratch2Tests(ITestOutputHelper o) { this.o = o; }
		[Fact]
		public void Xml()
		{
			var template = new ReportTemplateEx();
			template.Load(new FileBasedFileContainer("/work/wt-issue13/examples/ReportHost/samples/preview"), null);
			foreach (var p in template.Meta.Parameters) o.WriteLine(p.Name + " " + p.GetType().Name);
			((LayerParameter)template.Meta.Parameters["BOUNDARIES"]).Value = new LayerReferenceSimple { Text = "TradeAreas" };
			((FieldsParameter)template.Meta.Parameters["AREA_ID_FIELD"]).Value = new[] { new FieldParameterValue { Name = "AREA_ID" } };
			string dir = Path.Combine(Path.GetTempPath(), "x" + Guid.NewGuid().ToString("N")); Directory.CreateDirectory(dir);
			template.Meta.Serialize(new FileBasedFileContainer(dir));
			o.WriteLine(File.ReadAllText(Path.Combine(dir, "metadata.xml")).Substring(0, 1500));
		}
	}
}
