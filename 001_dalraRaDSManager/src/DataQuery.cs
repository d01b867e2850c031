/*
 * Opens the GIS data behind a dataset layer, named by a layer ID and a dataset ID, and reports
 * where its files live. get_FeatureClass and get_Table both call OpenDatasetByDSLayerID, which
 * looks up the dataset and layer through the dataset manager, builds a file name from the layer's
 * FileToFind property plus an extension chosen by its WorkspaceType, finds the folder with
 * GetFilePath and opens the file with the matching workspace factory. get_FullPath repeats the
 * lookup and folder search but returns a path string. Instance hands out one shared object, and
 * the window handle is passed on only when opening BDS data.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Collections;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;

using BADatasetsManagerLib;

using BACommonInterfacesLib;
using dalraRa.Common;
using BABusinessObjectsLib;


namespace dalraRa.DSManager
{
	[ClassInterface(ClassInterfaceType.None),
	Guid("6763FF50-325B-4cb8-90F1-9A10A6015F4B")]
	public class DataQuery : IDataQueryOptions, IDataQuery
	{
		#region Members
		Hashtable m_DSIDs2FCsCache = new Hashtable(2);
		Hashtable m_DSIDs2TablesCache = new Hashtable(2);

		IDSDatasets m_Datasets;
		int m_hWnd;

		bool m_bAskForCD = false;

		/// <summary>
		/// Created on the first call to Instance and returned by every later call; it is built with
		/// the parameterless constructor, so it holds the application's window handle.
		/// </summary>
		static DataQuery m_instance = null;

		#endregion

		#region Constructors
		public DataQuery()
		{
			// The handle is handed to DBUtilities.OpenBDSDataset when a BDS file is opened.
			m_hWnd = Common.Utilities.GetApplicationHWHD();
		}

		/// <summary>
		/// Lets a caller supply its own window handle in place of the application's.
		/// </summary>
		public DataQuery(int hWnd)
		{
			m_hWnd = hWnd;
		}
		#endregion

		#region Public methods
		public static DataQuery Instance()
		{
			if (m_instance == null)
			{
				m_instance = new DataQuery();
			}
			
			return m_instance;
		}

		/// <summary>
		/// Static helper whose result comes wholly from DatasetUtilities.GetFullPath; it does not
		/// use the layer lookup of the instance method get_FullPath.
		/// </summary>
		public static string GetFullPath(string layerID, string datasetID)
		{
			return DatasetUtilities.GetFullPath(layerID, datasetID);
		}

		/// <summary>
		/// Throws a BAException when the manager is null, so a failed factory call is reported here
		/// rather than on a later use.
		/// </summary>
		public void Init(IDSManager pVal)
		{
			if (pVal == null)
			{
				throw new BAException("Cannot initialize DataQuery. IDSManager parameter is null",null);
			}

			this.m_Datasets = pVal.Datasets;
		}
		#endregion

		#region IDataQuery Members
		/// <summary>
		/// Asks for a feature class, not a table. The result is null when the layer is not found,
		/// its file is not found, its workspace type is unknown or the opened dataset is not a
		/// feature class. Failures inside an opener reach the caller as BAException.
		/// </summary>
		public IFeatureClass get_FeatureClass(string pLayerID, string pDataSetID)
		{
			Logger.Trace("DataQuery::get_FeatureClass( " + pLayerID + ")", "Performance", TraceLevel.Error);
			IDataset ds = OpenDatasetByDSLayerID(pLayerID, pDataSetID, false);
			IFeatureClass featureClass = ds as IFeatureClass;
			
			Logger.Trace("DataQuery::get_FeatureClass exit", "Performance", TraceLevel.Error);

			return featureClass;
		}

		/// <summary>
		/// Returns "" for an unknown dataset or layer, an SDC file that was not found or an unsupported
		/// workspace type, but null for a BDS file or GDB folder that was not found. Callers must
		/// handle both.
		/// </summary>
		public string get_FullPath(string pLayerID, string pDataSetID)
		{
			string filePath, fileToSearchExt;

			IDSDataset pDataSet = GetDSDataset(pDataSetID);
			if (pDataSet == null)
			{
				return "";
			}
			IDSLayer pDSLayer = GetDSLayerByIDFromDataSet( pLayerID, pDataSet );
			if( pDSLayer == null)
			{
				return "";
			}

			// WorkspaceType is matched with exact, case-sensitive string equality; any other
			// value, including the shapefile, StreetMap, Access and SDE types that
			// OpenDatasetByDSLayerID handles, falls to the default and returns "".
			switch(pDSLayer.WorkspaceType) 
			{
			case "SDCWorkspace":
				// For FileToFind "usa" the searched name is "usa.sdc", and the path built at the
				// end of the method is its folder joined with "usa.sdc".
				fileToSearchExt =  pDSLayer.WorkspaceProperties.GetValueByName("FileToFind") + ".sdc";
				filePath = GetFilePath(pDSLayer, pDataSet, fileToSearchExt);
				if (!CheckFilePath(filePath, fileToSearchExt))
				{
					return "";
				}
				
				break;
				
			case "BDSWorkspace":
				fileToSearchExt =  pDSLayer.WorkspaceProperties.GetValueByName("FileToFind") + ".bds";
				filePath = GetFilePath(pDSLayer, pDataSet, fileToSearchExt);
				if (CheckFilePath(filePath, fileToSearchExt))
				{
					return Path.Combine(filePath, fileToSearchExt);
				}
				
				return null;
				
			case "GDBWorkspace":
				// The GDB result points inside the .gdb folder: a folder "dir", FileToFind "Demo"
				// and layer name "Roads" give "dir\Demo.gdb\Roads".
				string lpFileToSearchExt = pDSLayer.WorkspaceProperties.GetValueByName("FileToFind") + ".gdb";
				// When GetFilePath finds nothing it returns "", and Path.Combine then yields just
				// "Demo.gdb", so Directory.Exists tests that name against the current working
				// directory.
				string lsBDSFile = Path.Combine(GetFilePath(pDSLayer, pDataSet, lpFileToSearchExt), lpFileToSearchExt);

				// The existence test is Directory.Exists rather than CheckFilePath, because a file
				// geodatabase is a folder.
				if (Directory.Exists(lsBDSFile))
				{
                    return Path.Combine(lsBDSFile, pDSLayer.LayerName);
				}
				else
				{
					return null;
				}
			default:

				return "";
			}

            // Only the SDC case gets here; every other case has already returned.
            return Path.Combine(filePath, fileToSearchExt);
		}

		/// <summary>
		/// Opens the layer's data as a table; null comes back under the same conditions as in
		/// get_FeatureClass.
		/// </summary>
		public ITable get_Table(string pLayerID, string pDataSetID)
		{
			try
			{
					IDataset ds = OpenDatasetByDSLayerID(pLayerID, pDataSetID, true);
					return ds as ITable;
			}
			catch(Exception ex)
			{
				// Every failure, including a BAException thrown by an opener, is wrapped once more
				// so the message names the layer ID.
				throw new BAException("Cannot open table. LayerId = '" + pLayerID + "'", ex);
			}
		}
		#endregion

		#region IDataQueryOptions Members
		public bool AskForCD
		{
			get {return m_bAskForCD;}
			set {m_bAskForCD = value;}
		}
		#endregion		

		#region Private methods

		#region Open datasets

		/// <summary>
		/// The file's folder becomes the workspace and its file name, with the extension, is the
		/// class name: "dir\roads.shp" opens workspace "dir" and class "roads.shp".
		/// </summary>
		private static IDataset OpenShapeDataset(string sShapeDataPath, bool bOpenTable)
		{		
			try
			{
				IBAWorkspaceFactoryProvider ws_factory_provider = new BAWorkspaceFactoryProviderClass();
				IWorkspaceFactory pWorkspaceFactory = ws_factory_provider.GetWorkspaceFactory( esriBAWorkspaceFactoryTypes.esriBAShapefileWorkspaceFactory );
				IPropertySet pPropSet = new PropertySetClass();
				pPropSet.SetProperty("DATABASE", Path.GetDirectoryName( sShapeDataPath ) );
				IFeatureWorkspace pWorkspace = pWorkspaceFactory.Open( pPropSet, 0 ) as IFeatureWorkspace;
				if( !bOpenTable )
				{   
					return pWorkspace.OpenFeatureClass( Path.GetFileName( sShapeDataPath ) ) as IDataset; 
				}
				else
				{
					return pWorkspace.OpenTable( Path.GetFileName( sShapeDataPath ) ) as IDataset; 
				}
			}
			catch( Exception ex )
			{
				throw new BAException("Failed to open shape dataset", ex);
			}
		}

        // it is now expected this gets the feature class name from dataset layer's WorkspaceProperties' FeatureClassName element
		private IDataset OpenSDCDataset(string sSDCDataPath, string fcName, bool bOpenTable)
		{
			try
			{
				IPropertySet pPropSet = new PropertySetClass();
				// The workspace is the folder that holds the .sdc file; the file itself is then
				// opened as a feature dataset within it.
				pPropSet.SetProperty("DATABASE", Path.GetDirectoryName( sSDCDataPath ) );
				IBAWorkspaceFactoryProvider ws_factory_provider = new BAWorkspaceFactoryProviderClass();
				IWorkspaceFactory pWorkspaceFactory = ws_factory_provider.GetWorkspaceFactory( esriBAWorkspaceFactoryTypes.esriBASDCWorkspaceFactory );
				IWorkspace pWorkspace = pWorkspaceFactory.Open( pPropSet, 0 );
				IFeatureWorkspace pFeatWorkspace = pWorkspace as IFeatureWorkspace;
				string sFileName = Path.GetFileName( sSDCDataPath );

				if( !bOpenTable )
				{
					IFeatureDataset pFeatDataSet = pFeatWorkspace.OpenFeatureDataset( sFileName );
					IFeatureClassContainer pFCContainer = pFeatDataSet as IFeatureClassContainer;
					if( fcName != "")
					{
						return pFCContainer.get_ClassByName( fcName ) as IDataset;
					}
					else 
					{
						try
						{
							return pFCContainer.get_ClassByName( Path.GetFileNameWithoutExtension(sFileName) ) as IDataset;
						}
						catch(Exception e)
						{
							Logger.Trace( e.ToString() );
							try
							{
								return pFCContainer.get_Class( 0 ) as IDataset;
							}
							catch(Exception e2)
							{
								Logger.Trace( e2.ToString() );
								return pFeatWorkspace.OpenFeatureClass( sFileName ) as IDataset;
							}
						}
					}
				}
				else
				{
					// Tables are opened by the .sdc file name itself; fcName plays no part in this
					// branch.
					return pFeatWorkspace.OpenTable( Path.GetFileName( sSDCDataPath ) ) as IDataset; 
				}
			}
			catch(Exception ex)
			{
				throw new BAException("Failed to open SDC dataset", ex);
			}
		}

		private IDataset OpenBDSDataset(string sBDSDataPath, bool bOpenTable)
		{
			// The window handle is passed through with the path and the table flag.
			return DBUtilities.OpenBDSDataset( sBDSDataPath, bOpenTable, m_hWnd );			
		}

		/// <summary>
		/// Returns the first folder that holds the target, or "". Each data directory of the
		/// dataset is joined with the layer's DATABASE subfolder and tested; for dirs "A" and "B",
		/// DATABASE "sub" and target "x.sdc" it checks "A\sub\x.sdc" and then "B\sub\x.sdc". If
		/// none match and PathType is "Preset", the preset data folder is tried last.
		/// </summary>
		private string GetFilePath(IDSLayer pDSLayer, IDSDataset pDataSet, string fileToSearchExt)
		{
			bool isGDB = false;
			if(pDSLayer.WorkspaceType == "GDBWorkspace")
			{
				isGDB = true;
			}
			
			string paths = "";
			string sDBPath = "";
			
			IDSSimpleProperties pSimpleProps = pDSLayer.WorkspaceProperties;			
			// A DATABASE value of "." is treated like an empty one, so the data directory itself
			// is searched.
			if (pSimpleProps.GetValueByName("DATABASE") != "" && 
				pSimpleProps.GetValueByName("DATABASE") != ".")
			{
				sDBPath = pSimpleProps.GetValueByName("DATABASE");
			}

			string[] dirs = Common.DatasetUtilities.GetDemographyDataDirs(pDataSet.ID);

			foreach (string dir in dirs)
			{
				string st = "";
				if (sDBPath != "")
				{
					st = Path.Combine(dir, sDBPath);
				}
				else
				{
					st = dir;
				}
				
				// The returned folder does not include the file name; callers join the two with
				// Path.Combine.
				if ( File.Exists( Path.Combine(st, fileToSearchExt) ) )
				{
					return st;
				}
                
                // A geodatabase is a folder, so for GDB layers a directory with the target name
                // also counts as a match.
                if (isGDB)
                {
                    if (Directory.Exists( Path.Combine(st, fileToSearchExt) ) )
                    {
                        return st;
                    }
                }
			} // foreach

			// "paths" is presumably still "" at this point

			if (pDSLayer.PathType == "Preset")
			{
				paths = Path.Combine(pDataSet.PresetDataDir, sDBPath);

				// Tests the same subfolder and file under the preset folder. The returned path
				// includes sDBPath, like the matches in the loop.
				string s = Path.Combine(paths, fileToSearchExt);
				if (!File.Exists(s) && !Directory.Exists(s))
				{
					paths = "";
				}
			}
			// An empty result makes the callers' CheckFilePath test decide that the file was not
			// found.
			return paths;
		}

		/// <summary>
		/// Every file-based branch in this class runs its GetFilePath result through this test
		/// before opening or returning anything.
		/// </summary>
		public static bool CheckFilePath(string FilePath, string FileNameExt)
		{
			return Common.DatasetUtilities.CheckFilePath(FilePath, FileNameExt);
		}

        private IDataset OpenSDEDataset(IDSLayer pDSLayer, bool bOpenTable)
		{
            string dbname ="";
			try
			{
				// All connection settings come from the layer's WorkspaceProperties; the layer
				// name is the class or table to open.
				string server = pDSLayer.WorkspaceProperties.GetValueByName("server");
				string service = pDSLayer.WorkspaceProperties.GetValueByName("service");
				dbname = pDSLayer.WorkspaceProperties.GetValueByName("database");
                string dbdataset = pDSLayer.WorkspaceProperties.GetValueByName("dataset");
                string layername = pDSLayer.LayerName;
				string user = pDSLayer.WorkspaceProperties.GetValueByName("username");
				string pass = pDSLayer.WorkspaceProperties.GetValueByName("password");
				string version = pDSLayer.WorkspaceProperties.GetValueByName("version");
				// With no version set, the default is built from the database name: database "gis"
				// gives "gis.DEFAULT", and no database name gives "sde.DEFAULT".
				if(version == "")
				{
					if(dbname == "")
					{
						version = "sde.DEFAULT";
					}
					else
					{
						version = dbname + ".DEFAULT";
					}
				}

				IPropertySet pPropSet = new PropertySetClass();
				pPropSet.SetProperty("Server", server);
				pPropSet.SetProperty("Instance", service);
				pPropSet.SetProperty("Database", dbname);
				pPropSet.SetProperty("user", user);
				pPropSet.SetProperty("password", pass);
				pPropSet.SetProperty("version", version);
				// This is the only opener in the class that builds its factory directly instead of
				// asking BAWorkspaceFactoryProviderClass for one.
				IWorkspaceFactory pWorkspaceFactory = new SdeWorkspaceFactoryClass();
				IWorkspace pWorkspace = pWorkspaceFactory.Open(pPropSet, 0);
				IFeatureWorkspace pFeatWorkspace = pWorkspace as IFeatureWorkspace;

                IDataset dataSet = null;
                if(dbdataset == "")
				{
					if(!bOpenTable)
					{
						dataSet = pFeatWorkspace.OpenFeatureClass(layername) as IDataset; 
					}
					else
					{
						dataSet = pFeatWorkspace.OpenTable(layername) as IDataset; 
					}
                }

                return dataSet;
			}
			catch(Exception ex)
			{
                throw new BAException("Failed to open SDE dataset", ex);
			}
		}

		private IDataset OpenStreetMapDataset(string sPath, bool bOpenTable)
		{		
			try
			{
				// OpenFromFile receives the folder, and the .edg file name is then opened within
				// that workspace.
				IWorkspaceFactory pWorkspaceFactory = new StreetMapWorkspaceFactoryClass();
				IFeatureWorkspace pWorkspace = pWorkspaceFactory.OpenFromFile(Path.GetDirectoryName( sPath ), 0) as IFeatureWorkspace;
				if( !bOpenTable )
				{   
					return pWorkspace.OpenFeatureClass( Path.GetFileName( sPath ) ) as IDataset; 
				}
				else
				{
					return pWorkspace.OpenTable( Path.GetFileName( sPath ) ) as IDataset; 
				}
			}
			catch( Exception ex )
			{
				throw new BAException("Failed to open StreetMap dataset", ex);
			}
		}

		private IDataset OpenAccessDataset(string sPath, string sFeatireClassName, bool bOpenTable)
		{
			try
			{
				IPropertySet pPropSet = new PropertySetClass();
				// The whole .mdb path is the DATABASE property, and the layer name selects the
				// class or table inside it.
				pPropSet.SetProperty("DATABASE", sPath);
				IWorkspaceFactory pWorkspaceFactory;
				IWorkspace pWorkspace;

				IBAWorkspaceFactoryProvider ws_factory_provider = new BAWorkspaceFactoryProviderClass();
				pWorkspaceFactory = ws_factory_provider.GetWorkspaceFactory( esriBAWorkspaceFactoryTypes.esriBAAccessWorkspaceFactory );
				pWorkspace = pWorkspaceFactory.Open( pPropSet, 0 );
				IFeatureWorkspace pFeatWorkspace = pWorkspace as IFeatureWorkspace;
				if( !bOpenTable )
				{   
					return pFeatWorkspace.OpenFeatureClass(sFeatireClassName) as IDataset; 
				}
				else
				{
					return pFeatWorkspace.OpenTable(sFeatireClassName) as IDataset; 
				}
			}
			catch(Exception ex)
			{
				throw new BAException("Failed to open Access dataset", ex);
			}
		}

		private IDataset OpenGDBDataset(string sPath, string sFeatureClassName, bool bOpenTable)
		{
			try
			{
				IPropertySet propertySet = new PropertySetClass();
				// The .gdb folder path is the DATABASE property, and the layer name selects the
				// class or table inside it.
				propertySet.SetProperty("DATABASE", sPath);
				IWorkspaceFactory workspaceFactory;
				IWorkspace workspace;

				IBAWorkspaceFactoryProvider wsFactoryProvider = new BAWorkspaceFactoryProviderClass();
				workspaceFactory = wsFactoryProvider.GetWorkspaceFactory( esriBAWorkspaceFactoryTypes.esriBAFileGDBWorkspaceFactory );
				workspace = workspaceFactory.Open( propertySet, 0 );
				IFeatureWorkspace featureWorkspace = workspace as IFeatureWorkspace;
				if( !bOpenTable )
				{   
					return featureWorkspace.OpenFeatureClass(sFeatureClassName) as IDataset; 
				}
				else
				{
					return featureWorkspace.OpenTable(sFeatureClassName) as IDataset; 
				}
			}
			catch(Exception ex)
			{
				throw new BAException("Failed to open GDB dataset", ex);
			}
		}

        private IDataset OpenDatasetByDSLayerID(string sLayerID, object sDataSetID, bool bOpenTable)
        {
            // A missing dataset ID falls back to the current dataset ID; if that is also null,
            // nothing is opened.
            if (sDataSetID == null)
            {
                sDataSetID = BAPropertiesUtilities.GetCurrDatasetID();
            }

            if (sDataSetID == null)
            {
                return null;
            }

            IDataset dataSet = null;

            IDSDataset pDataSet = GetDSDataset(sDataSetID);
            IDSLayer pDSLayer = GetDSLayerByIDFromDataSet(sLayerID, pDataSet);
            if (pDSLayer == null)
            {
                return null;
            }

            string filePath, fileToSearchExt, featureClassName;


            // Each file-based branch uses the same three steps: build the file name from
            // FileToFind and the type's extension, find its folder, and return null if
            // CheckFilePath rejects it. An unknown WorkspaceType leaves dataSet null.
            if (pDSLayer.WorkspaceType == "SDCWorkspace")
            {
                fileToSearchExt = pDSLayer.WorkspaceProperties.GetValueByName("FileToFind") + ".sdc";

                filePath = GetFilePath(pDSLayer, pDataSet, fileToSearchExt);
                if (!CheckFilePath(filePath, fileToSearchExt))
                {
                    return null;
                }

                featureClassName = pDSLayer.WorkspaceProperties.GetValueByName("FeatureClassName");
                // A null FeatureClassName becomes "", so OpenSDCDataset falls back to its
                // name-guessing steps.
                if (featureClassName == null)
                {
                    featureClassName = "";
                }

                dataSet = OpenSDCDataset(Path.Combine(filePath, fileToSearchExt), featureClassName, bOpenTable);
            }
            else if (pDSLayer.WorkspaceType == "ShapefileWorkspace")
            {
                fileToSearchExt = pDSLayer.WorkspaceProperties.GetValueByName("FileToFind") + ".shp";
                filePath = GetFilePath(pDSLayer, pDataSet, fileToSearchExt);
                if (!CheckFilePath(filePath, fileToSearchExt))
                {
                    return null;
                }

                dataSet = OpenShapeDataset(Path.Combine(filePath, fileToSearchExt), bOpenTable);
            }
            else if (pDSLayer.WorkspaceType == "StreetMapWorkspace")
            {
                fileToSearchExt = pDSLayer.WorkspaceProperties.GetValueByName("FileToFind") + ".edg";
                filePath = GetFilePath(pDSLayer, pDataSet, fileToSearchExt);
                if (!CheckFilePath(filePath, fileToSearchExt))
                {
                    return null;
                }

                dataSet = OpenStreetMapDataset(Path.Combine(filePath, fileToSearchExt), bOpenTable);
            }
            else if (pDSLayer.WorkspaceType == "AccessWorkspace")
            {
                fileToSearchExt = pDSLayer.WorkspaceProperties.GetValueByName("FileToFind") + ".mdb";

                filePath = GetFilePath(pDSLayer, pDataSet, fileToSearchExt);
                if (!CheckFilePath(filePath, fileToSearchExt))
                {
                    return null;
                }

                dataSet = OpenAccessDataset(Path.Combine(filePath, fileToSearchExt), pDSLayer.LayerName, bOpenTable);
            }
            else if (pDSLayer.WorkspaceType == "GDBWorkspace")
            {
                fileToSearchExt = pDSLayer.WorkspaceProperties.GetValueByName("FileToFind") + ".gdb";

                filePath = GetFilePath(pDSLayer, pDataSet, fileToSearchExt);
                if (!CheckFilePath(filePath, fileToSearchExt))
                {
                    return null;
                }

                dataSet = OpenGDBDataset(Path.Combine(filePath, fileToSearchExt), pDSLayer.LayerName, bOpenTable);
            }
            else if (pDSLayer.WorkspaceType == "SDEWorkspace")
            {
                // SDE needs no file search: the connection comes entirely from the layer's
                // properties.
                dataSet = OpenSDEDataset(pDSLayer, bOpenTable);
            }
            else if (pDSLayer.WorkspaceType == "BDSWorkspace")
            {
                fileToSearchExt = pDSLayer.WorkspaceProperties.GetValueByName("FileToFind") + ".bds";

                filePath = GetFilePath(pDSLayer, pDataSet, fileToSearchExt);
                if (!CheckFilePath(filePath, fileToSearchExt))
                {
                    return null;
                }

                dataSet = OpenBDSDataset(Path.Combine(filePath, fileToSearchExt), bOpenTable);
            }
            return dataSet;
        }

		#endregion

		#region Get Datasets
		/// <summary>
		/// Returns null for a null ID. OpenDatasetByDSLayerID passes the result on to
		/// GetDSLayerByIDFromDataSet without a null check, and that method reads its Layers.
		/// </summary>
		private IDSDataset GetDSDataset(object sDataSetID)
		{		
			IDSManager pDSManager = DatasetUtilities.GetDSManager();
			// The ID is matched by its string form, so non-string IDs from OpenDatasetByDSLayerID
			// work too.
			if (sDataSetID != null)
				return pDSManager.Datasets.FindDatasetByID(sDataSetID.ToString());
			else 
				return null;
		}

		private IDSLayer GetDSLayerByIDFromDataSet(string sLayerID, IDSDataset pDataSet)
		{		
			// Reads Layers directly, so pDataSet must not be null; callers check the returned
			// layer for null.
			IDSLayers pLayers = pDataSet.Layers;
			return pLayers.FindLayerByID(sLayerID);
		}
		#endregion

		#endregion	

		#region Static methods
		/// <summary>
		/// The result comes entirely from DatasetUtilities.GetParentFolder for the given map layer.
		/// </summary>
		public static string GetParentFolder(ILayer pLayer)
		{
			return DatasetUtilities.GetParentFolder(pLayer);
		}
		#endregion
	}
}
