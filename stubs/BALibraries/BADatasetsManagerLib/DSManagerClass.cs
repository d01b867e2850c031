// Stand-in for the product's native dataset manager (stubs/BALibraries, see README). It reads the
// catalogue of datasets and layers from the XML file that the environment variable
// DSMANAGER_SETTINGS names (none set: no datasets); relative folders are taken from the file's folder.
//   <Datasets>
//     <Dataset ID="SAMPLE" PresetDataDir="preset">
//       <DataDir>data</DataDir>                    (one or more, searched in this order)
//       <Layer ID="Counties" LayerName="counties" WorkspaceType="ShapefileWorkspace" PathType="Preset">
//         <Property Name="FileToFind">counties</Property>
//       </Layer>
//     </Dataset>
//   </Datasets>
using System;
using System.IO;
using System.Xml.Linq;

namespace BADatasetsManagerLib
{
	public class DSManagerClass : IDSManager
	{
		public const string SettingsVariable = "DSMANAGER_SETTINGS";

		private readonly DSDatasets m_datasets = new DSDatasets();

		public DSManagerClass()
		{
			string file = Environment.GetEnvironmentVariable(SettingsVariable);
			if (string.IsNullOrEmpty(file))
				return;
			string folder = Path.GetDirectoryName(Path.GetFullPath(file));
			foreach (XElement dataset in XDocument.Load(file).Root.Elements("Dataset"))
				m_datasets.Add(new DSDataset(dataset, folder));
		}

		public IDSDatasets Datasets { get { return m_datasets; } }
	}
}
