// Stand-in for the product's native dataset manager (stubs/BALibraries, see README): a dataset read
// from a <Dataset> element of the catalogue file.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BACommonInterfacesLib;

namespace BADatasetsManagerLib
{
	internal class DSDataset : IDSDataset, IDSDataset3
	{
		internal DSDataset(XElement element, string folder)
		{
			ID = (string)element.Attribute("ID");
			PresetDataDir = Path.Combine(folder, (string)element.Attribute("PresetDataDir") ?? "");
			var dirs = element.Elements("DataDir").Select(d => Path.Combine(folder, d.Value));
			SimpleProperties = new DSSimpleProperties(new Dictionary<string, string> { { "DataDirs", string.Join(";", dirs) } });
			Version = (string)element.Attribute("Version") ?? "";
			Tasks = new DSTask(element);
			Layers = new DSLayers(element.Elements("Layer").Select(l => new DSLayer(l)));
		}

		public string ID { get; private set; }
		public IDSLayers Layers { get; private set; }
		public string PresetDataDir { get; private set; }
		public IDSSimpleProperties SimpleProperties { get; private set; }
		public string Version { get; private set; }
		/// <summary>The dataset's tasks: its Task elements.</summary>
		public IDSTasks Tasks { get; private set; }
	}
}
