// Stand-in for the product's native dataset manager (stubs/BALibraries, see README): a layer read
// from a <Layer> element of the catalogue file, its <Property> elements the workspace properties.
using System;
using System.Linq;
using System.Xml.Linq;
using BACommonInterfacesLib;

namespace BADatasetsManagerLib
{
	internal class DSLayer : IDSLayer
	{
		internal DSLayer(XElement element)
		{
			ID = (string)element.Attribute("ID");
			LayerName = (string)element.Attribute("LayerName") ?? "";
			WorkspaceType = (string)element.Attribute("WorkspaceType") ?? "";
			PathType = (string)element.Attribute("PathType") ?? "";
			ReportFormat = (string)element.Attribute("ReportFormat");
			SingleDescription = (string)element.Attribute("SingleDescription") ?? "";
			MultipleDescription = (string)element.Attribute("MultipleDescription") ?? "";
			WorkspaceProperties = new DSSimpleProperties(element.Elements("Property").ToDictionary(
				p => (string)p.Attribute("Name"), p => p.Value, StringComparer.OrdinalIgnoreCase));
		}

		internal string ID { get; private set; }
		public string WorkspaceType { get; private set; }
		public IDSSimpleProperties WorkspaceProperties { get; private set; }
		public string LayerName { get; private set; }
		public string PathType { get; private set; }
		public string ReportFormat { get; private set; }
		public string SingleDescription { get; private set; }
		public string MultipleDescription { get; private set; }
	}
}
