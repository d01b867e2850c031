
using System;
using System.IO;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// The workspaces that analyses write into.
	/// </summary>
	public static class WorkspaceFactories
	{
		public static class Scratch
		{
			/// <summary>
			/// The workspace for the output of analyses: the folder that the global property
			/// ScratchWorkspace names, else dalraRa/scratch in the temporary folder; made when missing.
			/// </summary>
			public static IWorkspace DefaultScratchWorkspace
			{
				get
				{
					string folder = GlobalProperties.Get("ScratchWorkspace", Path.Combine(Path.GetTempPath(), "dalraRa", "scratch"));
					Directory.CreateDirectory(folder);
					return new ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
				}
			}
		}
	}
}
