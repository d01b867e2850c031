using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using BACommonInterfacesLib;
using BABusinessObjectsLib;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
   /// <summary>
   /// Implementations of interfaces for the MRI Survey data
   /// </summary>
   [Guid("244F15B2-8794-4927-BA90-DB316489E96C")]
   [ClassInterface(ClassInterfaceType.None)]
   [ComVisible(false)]
   public class MRISurveyData : IMRIDataProvider
   {
      /// <summary>
      /// Sentinel returned by CheckTableField when the metadata node, the field, or a field of the
      /// expected type is missing; its value matches what FindField returns for an unknown field
      /// name.
      /// </summary>
      private const int NOT_FOUND = -1;
      /// <summary>
      /// Sentinel returned by CheckTableField when the metadata names a field that is blank after
      /// trimming; callers treat it the same as NOT_FOUND.
      /// </summary>
      private const int OBJECT_IS_EMPTY = -2;

      #region Constructors

      /// <summary>
      /// Constructs object from the demography data directories of the default dataset
      /// </summary>
      public MRISurveyData()
      {
         // An empty ID is rejected, but a null result fails the cast check only when the property
         // holds a non-string value.
         string defaultDsID = (string)BAPropertiesUtilities.GetBAGlobalProperties().GetProperty("Default Dataset ID");
         if (defaultDsID == "")
            throw new BAException("Can't get 'Default Dataset ID' from global properties.");

         BADatasetProperties bADSProperties = new BADatasetProperties();
         bADSProperties.DatasetID = defaultDsID;
         // Each directory is loaded on its own, so one bad directory does not stop the rest;
         // groups with the same name in a later directory replace earlier ones.
         string[] sDemographyDataDirectories = IOUtilities.DemographyDataDirectories(defaultDsID);
         foreach (string dataDir in sDemographyDataDirectories)
         {
            try
            {
               // Load throws when a directory is missing or holds no .mdb or .gdb, and those
               // errors are swallowed here, so the object can end up with no groups.
               Load(dataDir);
            }
            catch
            {
               // fail silently for now
            }
         }
      }

      /// <summary>
      /// Constructs object from geodatabase specified by dataDir
      /// </summary>
      /// <param name="dataDir">Data Directory where the target *.mbd can be found</param>
      public MRISurveyData(string dataDir)
      {
         // This constructor does not swallow errors, so any failure in Load reaches the caller.
         if (dataDir == null || dataDir == "")
            throw new BAException("Null reference or empty string.");
         Load(dataDir);
      }

      #endregion

      #region Private data


      /// <summary>
      /// Contains workspace path, dataset name and group name in his fields
      /// </summary>
      private class GroupDSInfo
      {
         /// <summary>
         /// Workspace path
         /// </summary>
         public string WSPath = null;
         /// <summary>
         /// Dataset name
         /// </summary>
         public string DSName = null;

         /// <summary>
         /// Group name, taken from SurveyData/SurveyTableName in the table metadata; it is also the
         /// key in m_grDSInfoHash.
         /// </summary>
         public string Name = null;

         /// <summary>
         /// Full constructor
         /// </summary>
         /// <param name="wsPath">Workspace path</param>
         /// <param name="dsName">Dataset name</param>
         /// <param name="name">Group name</param>
         public GroupDSInfo(string wsPath, string dsName, string name)
         {
            WSPath = wsPath;
            DSName = dsName;
            Name = name;
         }
      }

      /// <summary>
      /// Stores hash GroupDSInfo witn groups names in keys
      /// </summary>
      private Hashtable m_grDSInfoHash = new Hashtable();

      /// <summary>
      /// Store string names of groups
      /// </summary>
      private string[] m_groups = new string[] { };

      /// <summary>
      /// Gets names of groups in this MRI Survey data
      /// </summary>
      public string[] Groups
      {
         get
         {
            return m_groups;
         }
      }

      /// <summary>
      /// Gets an MRI group by its name from this data
      /// </summary>
      /// <param name="groupName">Name of group</param>
      /// <returns>IMRIGroup implementation</returns>
      public IMRIGroup GetGroup(string groupName)
      {
         // Only the location is stored; every call reopens the workspace and reads the whole table
         // into a new MRIGroup, so callers should keep the result rather than call this
         // repeatedly.
         GroupDSInfo dsInfo = (GroupDSInfo)m_grDSInfoHash[groupName];
         if (dsInfo == null)
            return null;
         return new MRIGroup(dsInfo);
      }
      #endregion

      #region Service Methods

      /// <summary>
      /// Loader from MDB
      /// </summary>
      /// <param name="dataDir"></param>
      private void Load(string dataDir)
      {
         // Both constructors rely on these exceptions; the default constructor ignores them and
         // the path constructor passes them on.
         if (!Directory.Exists(dataDir))
         {
            throw new BAException("The specified path is invalid.");
         }

         // GetFiles already returns full paths, so the Path.Combine below returns the second
         // argument unchanged.
         string[] mdbFileNames = Directory.GetFiles(dataDir, "*.mdb");
         // A file geodatabase is a directory, which is why .gdb entries come from GetDirectories.
         string[] gdbFileNames = Directory.GetDirectories(dataDir, "*.gdb");

         if ((mdbFileNames.Length == 0) && (gdbFileNames.Length == 0))
         {
            throw new BAException("Can't find *.mdb or *.gdb");
         }
         
         foreach(string mdbFileName in mdbFileNames)
         {
            string mdbFilePath = Path.Combine(dataDir, mdbFileName);
            ProcessMRIworkspace(mdbFilePath, esriBAWorkspaceFactoryTypes.esriBAWorkspaceFactoryTypesAccessWorkspace);
         }

         foreach(string gdbFileName in gdbFileNames)
         {
            ProcessMRIworkspace(gdbFileName, esriBAWorkspaceFactoryTypes.esriBAWorkspaceFactoryTypesFileGDBWorkspace);
         }
      }

      /// <summary>
      /// Registers each table whose metadata has a SurveyData node as a group; tables that are not
      /// surveys or that fail to read are skipped without error.
      /// </summary>
      private void ProcessMRIworkspace(
         string fullPath,
         esriBAWorkspaceFactoryTypes mriWSType)
      {
         // Create Workspace
         IBAWorkspaceFactoryProvider wsFactoryProvider = new BABusinessObjectsLib.BAWorkspaceFactoryProviderClass();
         ESRI.ArcGIS.Geodatabase.IWorkspaceFactory wsFactory = wsFactoryProvider.GetWorkspaceFactory(mriWSType);
         // Exceptions from opening the workspace are not caught here and end the Load of the whole
         // directory.
         ESRI.ArcGIS.Geodatabase.IWorkspace ws = wsFactory.OpenFromFile(fullPath, 0);
         
         // Get all table datasets
         ESRI.ArcGIS.Geodatabase.IEnumDataset enumDataset = ws.get_Datasets(ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTTable);
            
         // Check all Datasets for availability of MRI Survey Data type
         // ReSharper disable once RedundantAssignment
         ESRI.ArcGIS.Geodatabase.IDataset ds = null;
         // Only plain tables are listed; feature classes are never treated as survey groups.
         while((ds = enumDataset.Next()) != null)
         {
            ESRI.ArcGIS.Geodatabase.IMetadata dsMetadata = ds as ESRI.ArcGIS.Geodatabase.IMetadata;
            if(dsMetadata != null)
            {
               try
               {
                  // if SurveyData is not empty, add dataset to hash
                  if(dsMetadata.Metadata.GetProperty("SurveyData") != null)
                     AddGroupToHash(fullPath, ds.Name, dsMetadata.Metadata as ESRI.ArcGIS.Geodatabase.IXmlPropertySet2);
               }
               catch(Exception)
               {
                  // do nothing 
               }
            }
         }

         // copy all keys of hash to array of strings
         m_groups = new string[m_grDSInfoHash.Keys.Count];
         // m_groups is rebuilt from the whole hash after every workspace, so it collects groups
         // from all files loaded so far; Hashtable key order is unspecified.
         m_grDSInfoHash.Keys.CopyTo(m_groups, 0);
      }
      
      /// <summary>
      /// A table without SurveyData/SurveyTableName is ignored. A duplicate name replaces the
      /// earlier entry, so the last table read wins.
      /// </summary>
      private void AddGroupToHash(string mdbFilePath, string dsName, ESRI.ArcGIS.Geodatabase.IXmlPropertySet2 xmlPS)
      {
         if(xmlPS == null)
            return;
         string groupName = "";
         if(!GetStringAttrFromXmlMetadata(xmlPS, "SurveyData/SurveyTableName", "Value", ref groupName))
            return;
         m_grDSInfoHash[groupName] = new GroupDSInfo(mdbFilePath, dsName, groupName);
      }
      #endregion

      #region Auxilliary methods

      /// <summary>
      /// Extracts arbitrary XML node value from the XmlPropertySet
      /// </summary>
      /// <param name="xmlPS">Input XmlPropertySet</param>
      /// <param name="strNodeXpath">XML node Xapth name</param>
      /// <param name="strAttrName">Name of the XML attribute</param>
      /// <param name="strAttr">[out] String where extracted attribute will be stored</param>
      /// <returns>True - successful value extraction, False - failed</returns>
      public static bool GetStringAttrFromXmlMetadata(ESRI.ArcGIS.Geodatabase.IXmlPropertySet2 xmlPS,
         string strNodeXpath, string strAttrName, ref string strAttr)
      {
         object attrValueArr = null;
         try
         {
            // A missing node or attribute shows up as a COMException, which is mapped to a false
            // result instead of an error.
            xmlPS.GetAttribute(strNodeXpath, strAttrName, out attrValueArr);
         }
         catch(System.Runtime.InteropServices.COMException)
         {
            return false;
         }

         // Returns the first value only; a missing, empty, or non-string array gives false and
         // leaves strAttr unchanged apart from the null case.
         System.Array valuesArr = (System.Array)attrValueArr;
         if(valuesArr == null)
            return false;
         if(valuesArr.GetLength(0) == 0)
            return false;
         strAttr = valuesArr.GetValue(0) as string;
         if(strAttr == null)
            return false;

         return true;
      }

      /// <summary>
      /// Makes all necessary tests and checking and retrieves the table field index 
      /// </summary>
      /// <param name="row"></param>
      /// <param name="xmlPS"></param>
      /// <param name="strNodeXpath"></param>
      /// <param name="strAttrName"></param>
      /// <param name="type"></param>
      /// <returns>
      /// 0 or greater - success
      /// NOT_FOUND - if field or metadata is not exist in table 
      /// OBJECT_IS_EMPTY - if the field value object is empty
      /// </returns>
      public static int CheckTableField(ESRI.ArcGIS.Geodatabase.IRow row, ESRI.ArcGIS.Geodatabase.IXmlPropertySet2 xmlPS,
         string strNodeXpath, string strAttrName, ESRI.ArcGIS.Geodatabase.esriFieldType type)
      {
         // The field name is a metadata attribute, not a column; the actual column index is found
         // through row.Fields.
         string strFieldName = String.Empty;
         if(!GetStringAttrFromXmlMetadata(xmlPS, strNodeXpath, strAttrName, ref strFieldName))
            return NOT_FOUND;

         // Trim the name and check if it's empty
         strFieldName = strFieldName.Trim();
         if(strFieldName.Length == 0)
            return OBJECT_IS_EMPTY;

         // Find the field in the table
         int fldIdx = row.Fields.FindField(strFieldName);
         // Relies on FindField returning -1 for an unknown name, the same value as NOT_FOUND.
         if(fldIdx == NOT_FOUND)
            return NOT_FOUND;

         // Check the field type
         if(row.Fields.get_Field(fldIdx).Type != type)
            return NOT_FOUND;

         // A field whose type does not match is reported as NOT_FOUND, so callers cannot tell a
         // wrong type from a missing field.
         return fldIdx;
      }

      /// <summary>
      /// Retrieves the table field index without checking the field type
      /// </summary>
      /// <param name="row"></param>
      /// <param name="xmlPS"></param>
      /// <param name="strNodeXpath"></param>
      /// <param name="strAttrName"></param>
      /// <returns></returns>
      public static int CheckTableField(ESRI.ArcGIS.Geodatabase.IRow row, ESRI.ArcGIS.Geodatabase.IXmlPropertySet2 xmlPS,
         string strNodeXpath, string strAttrName)
      {
         // Used when the column type can vary, for example product codes held as text or as
         // numbers.
         string strFieldName = String.Empty;
         if(!GetStringAttrFromXmlMetadata(xmlPS, strNodeXpath, strAttrName, ref strFieldName))
            return NOT_FOUND;

         // Trim the name and check if it's empty
         strFieldName = strFieldName.Trim();
         if(strFieldName.Length == 0)
            return OBJECT_IS_EMPTY;

         // Find the field in the table
         int fldIdx = row.Fields.FindField(strFieldName);
         return fldIdx == NOT_FOUND ? NOT_FOUND : fldIdx;
      }

      #endregion

      #region MRI Group Implementation

      /// <summary>
      /// Implementation of MRI group
      /// </summary>
      private class MRIGroup : IMRIGroup
      {
         #region Constructors

         /// <summary>
         /// Constructs object with survey group data from specified "Group Datasource" object
         /// </summary>
         /// <param name="dsInfo">object of GroupDSInfo class representing an MRI group data</param>
         public MRIGroup(MRISurveyData.GroupDSInfo dsInfo)
         {
            // Each MRIGroup opens its own workspace and reads every row eagerly, so construction
            // cost grows with table size.
            m_name = dsInfo.Name;
            // Get the table from the Dataset (we're assuming that the type of table as well as the database can be
            // detected from the path extension
            IBAWorkspaceFactoryProvider wsFactoryProvider = new BABusinessObjectsLib.BAWorkspaceFactoryProviderClass();
            string sMRIPath = dsInfo.WSPath;
            string sPathExt = Path.GetExtension(sMRIPath);

            // The workspace type is worked out again from the path extension because GroupDSInfo
            // does not store the factory type used when loading.
            esriBAWorkspaceFactoryTypes bWSFactoryType = esriBAWorkspaceFactoryTypes.esriBAWorkspaceFactoryTypesFileGDBWorkspace;   // used as the default workspace
            
            // The extension check ignores case, so ".MDB" and ".GDB" are both accepted; any other
            // extension is rejected.
            if(String.Compare(sPathExt, ".mdb", true) == 0)
               bWSFactoryType = esriBAWorkspaceFactoryTypes.esriBAWorkspaceFactoryTypesAccessWorkspace;
            else            
               if(String.Compare(sPathExt, ".gdb", true) != 0)        
                  throw new BAException("unknown MRI groups dataset type (it should be MDB or GDB)");

            ESRI.ArcGIS.Geodatabase.IWorkspaceFactory wsFactory = wsFactoryProvider.GetWorkspaceFactory(bWSFactoryType);
            ESRI.ArcGIS.Geodatabase.IFeatureWorkspace ws = (ESRI.ArcGIS.Geodatabase.IFeatureWorkspace)wsFactory.OpenFromFile(sMRIPath, 0);
            ESRI.ArcGIS.Geodatabase.ITable tbl = ws.OpenTable(dsInfo.DSName);
            ESRI.ArcGIS.Geodatabase.IMetadata tMeta = tbl as ESRI.ArcGIS.Geodatabase.IMetadata;
            if (tMeta == null)
               throw new BAException("Can't get table metadata from " + dsInfo.DSName + ".");
            ESRI.ArcGIS.Geodatabase.IXmlPropertySet2 xmlPS = null;
            try
            {
               xmlPS = tMeta.Metadata as ESRI.ArcGIS.Geodatabase.IXmlPropertySet2;
            }
            catch (Exception ex)
            {
               throw new BAUserInfoException("Can't get table metadata from " + dsInfo.DSName + ".", ex);
            }
            // A null xmlPS (metadata that is not an IXmlPropertySet2) is passed on, and every
            // field lookup on it then fails as an exception.
            Load(tbl, xmlPS);
         }

         #endregion

         #region Private data

         private string m_name = "";
         private ArrayList m_characteristics = new ArrayList();
         
         #endregion

         #region Public properties
         /// <summary>
         /// Gets group name
         /// </summary>
         public string Name
         {
            get
            {
               return m_name;
            }
         }

         /// <summary>
         /// Gets MRI characteristic by index
         /// </summary>
         public IMRICharacteristic this[int index]
         {
            get
            {
               return (IMRICharacteristic)m_characteristics[index];
            }
         }

         /// <summary>
         /// Gets Number of MRI characteristics in this group
         /// </summary>
         public int Length
         {
            get
            {
               return m_characteristics.Count;
            }
         }

         #endregion

         #region Service methods

         /// <summary>
         /// Loads MRI field values to internal array
         /// </summary>
         private void Load(ESRI.ArcGIS.Geodatabase.ITable tbl, ESRI.ArcGIS.Geodatabase.IXmlPropertySet2 xmlPS)
         {
            ESRI.ArcGIS.Geodatabase.ICursor cursor = null;
            try
            {               
               // This is a recycling cursor, so each row object is valid only until the next
               // NextRow call; MRICharacteristic copies what it needs in its constructor.
               cursor = tbl.Search(new ESRI.ArcGIS.Geodatabase.QueryFilterClass(), true);
               // ReSharper disable once RedundantAssignment
               ESRI.ArcGIS.Geodatabase.IRow row = null;
               while((row = cursor.NextRow()) != null)
               {
                  // One characteristic per table row, kept in table order; indexes into this group
                  // match the order of the array returned by CalculateIndices.
                  MRICharacteristic mriCh = new MRICharacteristic(row, xmlPS);
                  m_characteristics.Add(mriCh);
               }
            }
            catch (BAException ex)
            {
               // Only BAException is wrapped; COM and other exceptions pass through unchanged, and
               // the cursor is released in both cases.
               throw new BAException("Can't load group.", ex);
            }
            finally
            {
               if (cursor != null && Marshal.IsComObject(cursor))
                  Marshal.ReleaseComObject(cursor);
            }
         }

         #endregion

         #region Implementation of MRI Characteristic

         /// <summary>
         /// One survey question row: a description, a base, a product code, and one value and one
         /// index per cluster field from SegmentationBasesFieldsProvider.Clasters.
         /// </summary>
         private class MRICharacteristic : IMRICharacteristic
         {
            #region Constructors

            /// <summary>
            /// Extracts a mri charactristic from a row in the MRI table
            /// </summary>
            /// <param name="row"></param>
            /// <param name="xmlPS"></param>
            public MRICharacteristic(ESRI.ArcGIS.Geodatabase.IRow row, ESRI.ArcGIS.Geodatabase.IXmlPropertySet2 xmlPS)
            {
               Load(row, xmlPS);
            }

            #endregion

            #region Private data

            private ProdCode m_prodCode;
            private string m_desc = "";
            private string m_base = "";
            private double[] m_values = new double[] { };
            private double[] m_indexes = new double[] { };
            /// <summary>
            /// Maps a cluster field name to its position in both m_values and m_indexes; both
            /// arrays are filled in the same Clasters order, so one position serves both.
            /// </summary>
            private Hashtable m_idToIndexHash = new Hashtable();
            #endregion

            #region Public properties

            /// <summary>
            /// Gets description (title) of this characteristic
            /// </summary>
            public string Description
            {
               get
               {
                  return m_desc;
               }
            }

            /// <summary>
            /// Gets value of MRI characteristic by ID
            /// </summary>
            /// <param name="id">Cluster ID</param>
            /// <returns>Value of mri characteristic</returns>
            public double GetValue(string id)
            {
               // An unknown cluster ID throws instead of returning 0, so a profile holding an ID
               // that is not in Clasters makes index sums fail.
               object idxObg = m_idToIndexHash[id];
               if (idxObg == null)
                  throw new ArgumentException("Can't get value by ID:" + id);
               return m_values[(int)idxObg];
            }

            /// <summary>
            /// Gets index of MRI characteristic by ID
            /// </summary>
            /// <param name="id">Cluster ID</param>
            /// <returns>Index of mri characteristic</returns>
            public double GetIndex(string id)
            {
               object idxObg = m_idToIndexHash[id];
               if(idxObg == null)
                  throw new ArgumentException("Can't get value by ID:" + id);
               return m_indexes[(int)idxObg];
            }

            /// <summary>
            /// Gets number of value
            /// </summary>
            public int Length
            {
               get
               {
                  return m_values.Length;
               }
            }


            /// <summary>
            /// Gets base of this characteristic
            /// </summary>
            public string Base
            {
               get
               {
                  return m_base;
               }
            }

            public ProdCode ProdCode
            {
               get { return m_prodCode; }
            }

            #endregion

            #region Service methods
            /// <summary>
            /// Loads MRI characteristic by row to internal arrays
            /// </summary>
            private void Load(ESRI.ArcGIS.Geodatabase.IRow row, ESRI.ArcGIS.Geodatabase.IXmlPropertySet2 xmlPS)
            {
               // The description and base columns must be string fields, but the product code
               // column may be any type.
               int descFldIdx = CheckTableField(row, xmlPS, "SurveyData/SurveyQuestionField",
                  "Name", ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeString);
               if (descFldIdx == NOT_FOUND || descFldIdx == OBJECT_IS_EMPTY)
                  throw new BAException("Can't get SurveyQuestionField or invalid field type.");

               int baseIdx = CheckTableField(row, xmlPS, "SurveyData/BaseField",
                  "Name", ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeString);
               if (baseIdx == NOT_FOUND || baseIdx == OBJECT_IS_EMPTY)
                  throw new BAException("Can't get BaseField or invalid field type.");

               int prodCodeFldIdx = CheckTableField(row, xmlPS, "SurveyData/ProdCodeField", "Name");

               if (prodCodeFldIdx == NOT_FOUND || prodCodeFldIdx == OBJECT_IS_EMPTY)
                  throw new BAException("Can't get ProdCodeField.");

               // A DBNull in a string column makes this cast throw InvalidCastException, which is
               // not wrapped here.
               m_desc = (string)row.get_Value(descFldIdx);
               m_base = (string)row.get_Value(baseIdx);

               // Fetch the prod code
               try
               {
                  // Any non-null value is accepted and turned into text; a DBNull becomes an empty
                  // code instead of failing.
                  m_prodCode = new ProdCode(row.get_Value(prodCodeFldIdx));
               }
               catch (InvalidCastException ex)
               {
                  throw new BAException("Can't convert ProdCodeField to long.", ex);
               }

               // Fetch the cluster values
               ArrayList valueBufferal = new ArrayList();
               // Every cluster listed in Clasters gets a slot, even when its metadata node or
               // column is missing, so arrays always have Clasters.Length entries.
               string[] clstrFlds = SegmentationBasesFieldsProvider.Clasters;
               int iIndex = 0;
               foreach (string clstrFld in clstrFlds)
               {
                  string xmlMetaValNodeName = SegmentationBasesFieldsProvider.GetMRIMetaValueNodeName(clstrFld);
                  int clstrFldIdx = CheckTableField(row, xmlPS, "SurveyData/" + xmlMetaValNodeName, "Name");
                  
                  try
                  {
                     double dVal = 0.0;
                     // A missing or blank column gives 0.0 rather than an error, so a 0 value can
                     // mean either real zero or absent data.
                     if(clstrFldIdx != NOT_FOUND && clstrFldIdx != OBJECT_IS_EMPTY)
                        dVal = System.Convert.ToDouble(row.get_Value(clstrFldIdx));
                     valueBufferal.Add(dVal);
                     // The position increases only after the value is stored, keeping the hash in
                     // step with valueBufferal.
                     m_idToIndexHash[clstrFld] = iIndex++;
                  }
                  catch (InvalidCastException ex)
                  {
                     throw new BAException("Can't convert value for ID:" + clstrFld + " to double", ex);
                  }
               }
               // Happens only when Clasters is empty, because every cluster adds a value.
               if (valueBufferal.Count == 0)
                  throw new BAException("Can't load values");
               m_values = new double[valueBufferal.Count];
               valueBufferal.CopyTo(m_values, 0);

               // Fetch the index values
               valueBufferal.Clear();
               // Same cluster order as the value pass, so the same hash position indexes
               // m_indexes.
               foreach (string clstrFld in clstrFlds)
               {
                  string xmlMetaIndexNodeName = SegmentationBasesFieldsProvider.GetMRIMetaIndexNodeName(clstrFld);
                  int clstrFldIdx = CheckTableField(row, xmlPS, "SurveyData/" + xmlMetaIndexNodeName, "Name");
                  try
                  {
                     double dVal = 0.0;
                     if (clstrFldIdx != NOT_FOUND && clstrFldIdx != OBJECT_IS_EMPTY)
                        dVal = System.Convert.ToDouble(row.get_Value(clstrFldIdx));
                     valueBufferal.Add(dVal);
                  }
                  catch (InvalidCastException ex)
                  {
                     throw new BAException("Can't convert index value for ID:" + clstrFld + " to double", ex);
                  }
               }
               if (valueBufferal.Count == 0)
                  throw new BAException("Can't load indexes");
               m_indexes = new double[valueBufferal.Count];
               valueBufferal.CopyTo(m_indexes, 0);
            }

            #endregion
         }
         #endregion
      }
      #endregion
   }
}
