using System;
using System.IO;
using System.Collections;
using BACommonInterfacesLib;
using dalraRa.Common;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.ReportingRuntime
{
   /// <summary>
   /// Implements Segmentation Study report specific methods.
   /// </summary>
   public abstract class SSUtilities
   {
      /// <summary>
      /// Creates SegAnalysisMetadata and set all necesary fields.
      /// </summary>
      /// <param name="outputDir">Output directory for SegAnalysisMetadata.</param>
      /// <param name="wizardParams">Wizard parameters.</param>
      /// <returns>SegAnalysisMetadata with all necesary fields.</returns>
      public static SegAnalysisMetadata CreateSegAnalysisMetadata(string outputDir, IPropertySet wizardParams)
      {
         string srcMetadata = Path.Combine(outputDir, "metadata.xml");
         string dstMetadata = Path.Combine(outputDir, "ReportMetadata.xml");
			// File.Move throws if ReportMetadata.xml already exists, so this can run only once on
			// an output directory.
			File.Move(srcMetadata, dstMetadata);
			SegAnalysisMetadata SAMetadata = new SegAnalysisMetadata();
         SAMetadata.AnalysisType = SegAnalysisMetadata.SegAnalysisTypeEnum.SAMetadata_Segmentation;
         ((SessionParameters)SAMetadata).Parameters = wizardParams;

         //---Set ReportMetadata for sub reports---
			ReportMetadata reportMetadata = ReportMetadata.DeserializeFromFile(dstMetadata);
			SAMetadata.ReportMetadata = reportMetadata;

			SAMetadata.Serialize(outputDir);
         return SAMetadata;
      }

      private static string GetSegmentationDataValueFromDataset(string complexName, string propertyName)
      {
         // A missing task or a missing property name gives a NullReferenceException here, because
         // GetSegmentationStudyTask returns null when it fails.
         return GetSegmentationStudyTask().ArrayProperties.GetPropertyByName("SegmentationReportsLocalization").GetPropertyByName(complexName).SimpleProperties.GetValueByName(propertyName);
      }

      public static string GetTemplateSourceFromDataset(string GPName)
      {
         string templateSource = GetSegmentationDataValueFromDataset("AvailableTemplateSources", GPName);
         if (string.IsNullOrEmpty(templateSource))
             throw new BAException(string.Format(RMW.GetStr("IDS_MISSING_TEMPLATE", typeof(SSUtilities)), GPName)) { Data = { { "GPName", GPName } } };
         return templateSource;
      }

      /// <summary>
      /// Changes comments and folder name of declared SegStudyMetadata.
      /// </summary>
      /// <param name="existSegStudy">SegStudyMetadata object which will be changed.</param>
      /// <param name="newName">New folder name of output folder for declared SegStudyMetadata.</param>
      /// <param name="newComments">New comment for declared SegStudyMetadata.</param>
      /// <returns>On succeed return true else return false.</returns>
      public static bool RenameItem(SegStudyMetadata existSegStudy, string newName, string newComments)
      {
         return RenameItem(existSegStudy, newName, newComments, null);
      }

      /// <summary>
      /// A null or empty name returns false without doing anything; every other failure is wrapped
      /// in a BAException instead of returning false.
      /// </summary>
      public static bool RenameItem(SegStudyMetadata existSegStudy, string newName, string newComments, SubReport tableOfConetnts)
      {
         if (existSegStudy == null || newName == null || newName == "")
            return false;
            
         try
         {
            if (newComments != null)
               ((SessionParameters)existSegStudy).Comments = newComments; 

            string newFullName = Path.Combine(Directory.GetParent(existSegStudy.FolderPath).FullName, newName);
            string oldFullName = existSegStudy.FolderPath;
            // The folder is compared ignoring letter case, so a change of letter case alone counts
            // as the same folder and goes through the temp-folder branch.
            if (!string.Equals(oldFullName, newFullName, StringComparison.OrdinalIgnoreCase))
            {
               Directory.Move(oldFullName, newFullName);
            }
            // The old metadata.xml is removed after the move so the later Serialize writes the
            // current metadata into the renamed folder.
            File.Delete(Path.Combine(newFullName, "metadata.xml"));
            if (existSegStudy.GenerateContents && tableOfConetnts != null)
               existSegStudy.SubReports.Add(tableOfConetnts);
            // The metadata is written into the target folder before any table copy or case-only
            // rename takes place.
            existSegStudy.Serialize(newFullName);

            if (!string.Equals(oldFullName, newFullName, StringComparison.OrdinalIgnoreCase))
            {
                // FIXED ISSUE #46474: Segmentation reports: Not all analysis tables are copied to a Segmentation Study
                SegStudyMetadata.SetSubReportsTables(existSegStudy);
            }
            else if (oldFullName != newFullName)
            {
                // Moving to a temporary folder beside it and back lets a rename that changes only
                // letter case take effect on a file system that ignores case.
                string sTempPath = Path.Combine(Directory.GetParent(oldFullName).FullName, Guid.NewGuid().ToString("N"));
                Directory.Move(oldFullName, sTempPath);
                Directory.Move(sTempPath, newFullName);
            }
         }
         catch (Exception ex)
         {
            throw new BAException(RMW.GetStr("IDS_ERR_SS_RENAME",typeof(SSUtilities)), ex);
         }

         return true;
      }

      public static void SetValue(IRowBuffer rowBuff, int fldIndex, object value)
      {
         try
         {
            object val = value;
            IField fld = rowBuff.Fields.get_Field(fldIndex);
            // The value is converted to match the column type, because set_Value on an integer or
            // double column may reject a value of another numeric type.
            if (fld.Type == esriFieldType.esriFieldTypeInteger)
               val = Convert.ToInt32(val);
            if (fld.Type == esriFieldType.esriFieldTypeDouble)
               val = Convert.ToDouble(val);
            rowBuff.set_Value(fldIndex, val);
         }
         catch (COMException ex)
         {
            throw new BAException("Can't set value in field with index " + fldIndex, ex);
         }
      }

      public static void InsertRow(ITable toTable, IRowBuffer rowBuff)
      {
         ICursor cursor = null;
         try
         {
            // A buffered insert cursor; releasing it in finally without a Flush call depends on
            // the release to write the buffered row (a cursor that is no COM object is flushed).
            cursor = toTable.Insert(true);
            cursor.InsertRow(rowBuff);
         }
         catch (COMException ex)
         {
            throw new BAException("Can't insert row to table " + ((IDataset)toTable).Name, ex);
         }
         finally
         {
            if (cursor != null)
            {
               if (Marshal.IsComObject(cursor))
                  Marshal.ReleaseComObject(cursor);
               else
                  cursor.Flush();
            }
         }
      }

      /// <summary>
      /// Removes the segments absent in the base profile from the xml chart data.
      /// </summary>
      /// <param name="strXmlChartData">Xml chart data.</param>
      /// <returns>Normalized xml chart data.</returns>
      public static string NormalizeDataForChart(string strXmlChartData)
      {
         // Create a temporary file to save xml chart data string
         string strTempPath = System.IO.Path.GetTempFileName();
         // The chart XML takes a round trip through a temp file because SegChartData reads and
         // writes files only; the file is left behind if any step throws.
         StreamWriter sw = File.CreateText(strTempPath);
         sw.Write(strXmlChartData);
         sw.Close();

         // deserialize chart data object
         SegChartData chartData = SegChartData.DeserializeFromFile(strTempPath);

         // erase segments, absent in base profile
         SegChartData.PreviewDataClass preview = chartData.PreviewData;
         // Removes clusters from every target profile and from the base profile in place, before
         // serializing.
         NormalizeTargetsByBase(preview.Profiles, preview.BaseProfile);

         // serialize and save chart data object back to temporary file
         chartData.SerializeToFile(strTempPath);

         // retrieve new string from xml file
         StreamReader readFile = File.OpenText(strTempPath);
         strXmlChartData = readFile.ReadToEnd();
         readFile.Close();

         // remove temporary file
         File.Delete(strTempPath);

         return strXmlChartData;
      }

      /// <summary>
      /// Erase all segments, which are absent in base segment file
      /// </summary>
      /// <param name="targets">targets segment arrays</param>
      /// <param name="baseProf">base segment array</param>
      /// <returns></returns>
      public static bool NormalizeTargetsByBase(ProfileDataClass[] targets, ProfileDataClass baseProf)
      {
         // segSegTask keeps the segmentation filter so filtered-out IDs can be found; segTarTask
         // ignores the filter so it lists every cluster in the dataset.
         IDSTask segTask = DatasetUtilities.CurrentDataset.Tasks.FindTaskByID("Segmentation");
         SegmentationTask segSegTask = new SegmentationTask(segTask);
         SegmentationTask segTarTask = new SegmentationTask(segTask, false); // ignore filter
         
         // put all the Cluster IDs from baseProfiles to base profile hash
         Hashtable baseProfIDs = new Hashtable(baseProf.Clusters.Count);
         Hashtable hashRemoved = new Hashtable();
         for (int i = 0; i < baseProf.Clusters.Count; i++)
         {
             ProfileDataClass.ClusterDataClass cdc = (ProfileDataClass.ClusterDataClass)baseProf.Clusters[i];
             // Hashtable.Add throws on duplicate IDs, so a base profile with a repeated cluster ID
             // makes normalization fail.
             baseProfIDs.Add(cdc.ID, cdc.ID);
         }
         // put all cluster IDs from target segmentation data set, which are absent in base profile to IDs remove hash

         foreach (string strID in segTarTask.GetClusters())
             if (!baseProfIDs.ContainsKey(strID))
                hashRemoved.Add(strID, strID);

         // put all filter IDs to IDs remove hash
         if (segSegTask.FilterOn)
         {
            // Filter IDs may already be in the set from the base check; the ArgumentException from
            // a duplicate Add is swallowed.
            foreach (string strID in segSegTask.GetFilterIDs())
               try
               {
                  hashRemoved.Add(strID, strID);
               }
            catch (System.ArgumentException)
            {
            } // do nothing, means such ID already exists in hash
         }

         // if nothing to delete from target and base profiles, do nothing
         if(hashRemoved.Count == 0)
            return true;

         // remove cluster profiles, listed in IDs remove hash from hash
         foreach (ProfileDataClass pat in targets)
            DelSegmentsFromProfile(pat, hashRemoved);
         // The base profile is filtered with the same set so targets and base keep matching
         // clusters; IDs present only in the base and also filtered are removed too.
         DelSegmentsFromProfile(baseProf, hashRemoved);
         
         // Always returns true; failures show up only as exceptions.
         return true;
      }

      // Remove cluster profiles, listed in IDs remove hash
      private static void DelSegmentsFromProfile(ProfileDataClass profile, Hashtable hashRemoved)
      {
         // Despite its name, this list keeps the clusters that survive, in their original order,
         // and then replaces profile.Clusters.
         ArrayList delClustersList = new ArrayList(profile.Clusters.Count);
         for (int i = 0; i < profile.Clusters.Count; i++)
         {
             ProfileDataClass.ClusterDataClass cdc = (ProfileDataClass.ClusterDataClass)profile.Clusters[i];
             //if in hash, ignore this segment
             if (hashRemoved.ContainsKey(cdc.ID))
                continue;
          
             //copy segment to segment arrays
             delClustersList.Add( profile.Clusters[i]);
         }
         profile.Clusters = delClustersList;
      }

      /// <summary>
      /// Total profile volume sum
      /// </summary>
      /// <param name="profilePath">path to profile</param>
      /// <param name="totalVolumeInfo">total volume sum</param>
      public static void GetProfileVolumeInfoSum(string profilePath, out double totalVolumeInfo)
      {
         // Any failure, including a missing file or a non-cluster entry, returns -1 rather than
         // throwing, so callers must test for a negative total.
         try
         {
            ProfileDataClass profile = ProfileDataClass.DeserializeFromFile(profilePath);
            int nProfiles = profile.Clusters.Count;
            double vol = 0;
            for (int j = 0; j < nProfiles; j++)
            {
               ProfileDataClass.ClusterDataClass cluster =
                  profile.Clusters[j] as ProfileDataClass.ClusterDataClass;
               vol += cluster.VolumeInfo;
            }
            totalVolumeInfo = vol;
         }
         catch { totalVolumeInfo = -1; }
      }

      /// <summary>
      /// Get segmtentation task by ID
      /// </summary>
      /// <returns></returns>
      public static IDSTask GetSegmentationStudyTask()
      {
         IDSTask segTask = null;
         try
         {
            // Any missing link in this chain is turned into a null result, so callers must check
            // for null.
            segTask = DatasetUtilities.CurrentDataset.Tasks.FindTaskByID("Segmentation").SubTasks.FindTaskByID("Segmentation.SegmentationStudy");
         }
         catch
         {
            segTask = null;
         }
         return segTask;
      }
   }

   /// <summary>
   /// Represents production code and comparator
   /// </summary>
   public class ProdCode : System.IComparable
   {
      /// <summary>
      /// Creates object and checks if code is integer or not
      /// This property is used for comparation needs
      /// </summary>
      /// <param name="val">Value corresponding to production code</param>
      public ProdCode(object val)
      {
         // A null val throws here; DBNull gives an empty code that is not numeric.
         Code = val.ToString();

         int val2 = -1;
         // Codes such as "007" count as numeric and compare as 7, although Equals still compares
         // the text.
         if (int.TryParse(Code, out val2) == true)
         {
            isNumeric = true;
            numValue  = val2;
         }
      }

      

      /// <summary>
      /// Production code of analysis cluster
      /// </summary>
      public string Code { get; set; }

      /// <summary>
      /// Inherited from object
      /// </summary>
      /// <returns>code</returns>
      public override string ToString()
      {
         return Code;
      }

      /// <summary>
      /// This method is needed for sorting the segmentation profiles
      /// </summary>
      /// <param name="obj">Other production code</param>
      /// <returns></returns>
      public int CompareTo(object obj)
      {
         ProdCode other = obj as ProdCode;
         // Comparing with null or a non-ProdCode throws, so sorted collections must hold ProdCode
         // values only.
         if(other == null)
            throw new ArgumentException();

          // if both are the numbers (not the strings like "ASA")
          // compare integer values
          if (other.isNumeric && isNumeric)
              return numValue.CompareTo(other.numValue);
          else
              return Code.CompareTo(other.Code);
      }

      /// <summary>
      /// Equality is by text only, which can disagree with CompareTo: "7" and "07" compare as equal
      /// but are not Equal.
      /// </summary>
      public override bool Equals(object obj)
      {
         return (obj is ProdCode) && (this.Code == (obj as ProdCode).Code);
      }

      public override int GetHashCode()
      {
         return this.Code == null ? 0 : this.Code.GetHashCode();
      }

      // if production code contains strictly digits
      public bool isNumeric = false;
      
      // numeric value of production code
      public int numValue = -1;
   }
}
