// Stand-in for the product's native dataset-manager library (stubs/BALibraries, see README).
using BACommonInterfacesLib;

namespace BADatasetsManagerLib
{
	/// <summary>A layer of a dataset: where and in which storage its data lies.</summary>
	public interface IDSLayer
	{
		/// <summary>SDCWorkspace, ShapefileWorkspace, StreetMapWorkspace, AccessWorkspace, GDBWorkspace, SDEWorkspace or BDSWorkspace.</summary>
		string WorkspaceType { get; }
		/// <summary>FileToFind, DATABASE (a subfolder), FeatureClassName, or the SDE connection.</summary>
		IDSSimpleProperties WorkspaceProperties { get; }
		string LayerName { get; }
		/// <summary>"Preset" when the data may lie in the dataset's preset folder.</summary>
		string PathType { get; }
		/// <summary>How a standard-geography feature is named in report headers, e.g. "%ID% %Name% %State%".</summary>
		string ReportFormat { get; }
		/// <summary>The header text for one selected feature.</summary>
		string SingleDescription { get; }
		/// <summary>The header text for several selected features; {0} is their count.</summary>
		string MultipleDescription { get; }
	}
}
