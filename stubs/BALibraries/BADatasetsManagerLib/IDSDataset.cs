// Stand-in for the product's native dataset-manager library (stubs/BALibraries, see README).
using BACommonInterfacesLib;

namespace BADatasetsManagerLib
{
	public interface IDSDataset
	{
		string ID { get; }
		IDSLayers Layers { get; }
		/// <summary>The folder that "Preset" layers fall back to.</summary>
		string PresetDataDir { get; }
		/// <summary>The dataset's settings; DataDirs holds its data folders, separated by ';'.</summary>
		IDSSimpleProperties SimpleProperties { get; }
		/// <summary>The settings of the dataset's tasks.</summary>
		IDSTasks Tasks { get; }
	}
}
