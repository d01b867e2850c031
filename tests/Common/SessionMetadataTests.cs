/*
 * Checks the XML session metadata classes, each test in its own temporary folder that the
 * constructor creates and Dispose deletes with its contents. ProjectMetadata must keep typed
 * parameters through its metadata file and must also read the older repeated Parameter elements.
 * MultiLayerMetadata must write layer paths relative to the target folder and resolve them to
 * absolute ones when read.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using dalraRa.Common;
using ESRI.ArcGIS.esriSystem;
using Xunit;

namespace dalraRa.Tests.Common
{
	public class SessionMetadataTests : IDisposable
	{
		private readonly string m_dir = Path.Combine(Path.GetTempPath(), "session-" + Guid.NewGuid().ToString("N"));

		public SessionMetadataTests() { Directory.CreateDirectory(m_dir); }

		public void Dispose() { Directory.Delete(m_dir, true); }

		[Fact]
		public void ProjectMetadataKeepsItsParametersThroughMetadataXml()
		{
			var metadata = new ProjectMetadata(m_dir) { NameProject = "Stores", Parameters = new PropertySetClass() };
			metadata.Parameters.SetProperty("Radius", 1.5);
			metadata.Parameters.SetProperty("Units", "Miles");
			var serializer = new XmlSerializer(typeof(ProjectMetadata));
			metadata.Serialize(serializer, m_dir, "today");

			ProjectMetadata read;
			using (var reader = File.OpenText(Path.Combine(m_dir, ProjectMetadata.DEFAULT_METADATA_FILENAME)))
				read = (ProjectMetadata)serializer.Deserialize(reader);

			Assert.Equal("Stores", read.Project.Name);
			Assert.Equal("today", read.CreationTime);
			Assert.Equal(1.5, read.Parameters.GetProperty("Radius"));
			// Stored as Units but looked up as units, so the property set read back must match
			// names regardless of case.
			Assert.Equal("Miles", read.Parameters.GetProperty("units"));
		}

		[Fact]
		public void LegacyParameterElementsAreReadIntoParameters()
		{
			const string xml = "<ProjectMetadata xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">"
				+ "<Parameter name=\"A\"><value xsi:type=\"xsd:string\">one</value></Parameter>"
				+ "<Parameter name=\"A\"><value xsi:type=\"xsd:string\">two</value></Parameter></ProjectMetadata>";
			var read = (ProjectMetadata)new XmlSerializer(typeof(ProjectMetadata)).Deserialize(new StringReader(xml));

			// Both elements are named A; they merge into one property, and the later value, two,
			// wins.
			Assert.Equal(1, read.Parameters.Count);
			Assert.Equal("two", read.Parameters.GetProperty("A"));
		}

		[Fact]
		public void MultiLayerMetadataWritesPathsRelativeAndReadsThemAbsolute()
		{
			string oldDir = Path.Combine(m_dir, "old");
			var metadata = new MultiLayerMetadata(oldDir, "main.shp");
			metadata.set_AdditionalLayer(Path.Combine(oldDir, "extra.shp"));
			metadata.set_AdditionalLayer(Path.Combine(m_dir, "elsewhere", "far.shp"));
			var serializer = new XmlSerializer(typeof(MultiLayerMetadata));

			metadata.Serialize(serializer, oldDir, m_dir);

			string text = File.ReadAllText(Path.Combine(m_dir, MultiLayerMetadata.DEFAULT_METADATA_FILENAME));
			Assert.Contains("MainLayer=\"main.shp\"", text);
			Assert.Contains("<AdditionalLayer>extra.shp</AdditionalLayer>", text);
			// Serializing also repoints the object itself: MainLayer now names main.shp in the
			// target folder m_dir, not in oldDir.
			Assert.Equal(Path.Combine(m_dir, "main.shp"), metadata.MainLayer);

			var read = (MultiLayerMetadata)serializer.Deserialize(new StringReader(text));
			MultiLayerMetadata.SetAbsolutePaths(read, m_dir);
			Assert.Equal(Path.Combine(m_dir, "extra.shp"), read.get_AdditionalLayer(0));
			Assert.Equal(Path.Combine(m_dir, "elsewhere", "far.shp"), read.get_AdditionalLayer(1));
			// An index past the two stored layers gives an empty string rather than an exception.
			Assert.Equal("", read.get_AdditionalLayer(2));
		}
	}
}
