/*
 * Round-trips one action of each scenario kind through XML and checks what survives. The COM
 * envelope, point and property set come back, and so do the Guid and the plain fields. A
 * shortcut's SubType and Parameters were never set, and they come back as -1 and null.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using dalraRa.Common;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace dalraRa.Tests.Common
{
	public class ScenarioActionsTests
	{
		[Fact]
		public void ScenarioWithEveryActionKindIsReadBack()
		{
			var extent = new EnvelopeClass();
			extent.PutCoords(1, 2, 3.5, 4);
			var point = new PointClass();
			point.PutCoords(10, 20);
			var parameters = new PropertySetClass();
			parameters.SetProperty("Layer", "Stores");
			var guid = Guid.NewGuid();
			var scenario = new ScenarioAction[]
			{
				new ScenarioExtent { Value = extent },
				new ScenarioCommand { Guid = guid, Parameters = parameters },
				new ScenarioTool { Guid = guid, Button = 2, Point = point },
				new ScenarioWizard { TargetPage = "3" },
				new ScenarioShortcutComponent { Id = "Report", Category = "Reports" },
			};
			// The serializer is made for the base array type, so the casts below rely on each
			// element being read back as the kind it was written as.
			var serializer = new XmlSerializer(typeof(ScenarioAction[]));
			var writer = new StringWriter();
			serializer.Serialize(writer, scenario);

			var read = (ScenarioAction[])serializer.Deserialize(new StringReader(writer.ToString()));

			Assert.Equal(3.5, ((ScenarioExtent)read[0]).Value.XMax);
			Assert.Equal("Stores", ((ScenarioCommand)read[1]).Parameters.GetProperty("Layer"));
			var tool = (ScenarioTool)read[2];
			Assert.Equal(guid, tool.Guid);
			Assert.Equal(2, tool.Button);
			Assert.Equal(20, tool.Point.Y);
			Assert.Equal("3", ((ScenarioWizard)read[3]).TargetPage);
			var shortcut = (ScenarioShortcutComponent)read[4];
			Assert.Equal("Reports", shortcut.Category);
			Assert.Equal(-1, shortcut.SubType);
			Assert.Null(shortcut.Parameters);
		}
	}
}
