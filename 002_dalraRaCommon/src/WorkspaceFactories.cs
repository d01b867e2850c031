
using System;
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
			/// <summary>The workspace for the output of analyses.</summary>
			public static IWorkspace DefaultScratchWorkspace
			{
				get { throw new NotImplementedException("The scratch workspace comes with the report calculators."); }
			}
		}
	}
}
