using System.IO;
using BDSLib;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// Access to the data files of the product
	/// </summary>
	public static class DBUtilities
	{
		/// <summary>
		/// Opens a .bds data file as a feature class, or as a table when openTable is set. Its folder is
		/// opened as a workspace of the BDS engine, which may open windows of its own under hWnd.
		/// </summary>
		public static IDataset OpenBDSDataset(string path, bool openTable, int hWnd)
		{
			IPropertySet properties = new PropertySetClass();
			properties.SetProperty("DATABASE", Path.GetDirectoryName(path));
			IFeatureWorkspace workspace = (IFeatureWorkspace)new BDSWorkspaceFactoryClass().Open(properties, hWnd);
			if (openTable)
			{
				return workspace.OpenTable(Path.GetFileName(path)) as IDataset;
			}
			return workspace.OpenFeatureClass(Path.GetFileName(path)) as IDataset;
		}
	}
}
