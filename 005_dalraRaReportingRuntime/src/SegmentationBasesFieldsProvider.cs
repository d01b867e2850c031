/*
 * Serves field names for segmentation bases, reading bases, clusters and per-base field names from
 * the current dataset's "Segmentation" task. The static constructor loads the base and cluster
 * lists once. Per-base providers are built lazily by GetSegmentationBasesFieldsProviderByBaseName
 * and cached in a static hashtable keyed by base name, so repeated requests share one instance.
 * Separate static helpers turn a cluster ID into metadata node names.
 */
using System;
using System.Runtime.InteropServices;

namespace dalraRa.ReportingRuntime
{
	[ComVisible(false)]
    public class SegmentationBasesFieldsProvider
	{
		private static string[] m_clasters;
		private static System.Collections.Hashtable m_hashProviders;
		private System.Collections.Hashtable m_idToFieldName = new System.Collections.Hashtable();
		private string m_strTotalFieldName = "";
		private static string[] m_astrBases;
		/// <summary>
		/// Runs once, before first use of the class, so the bases and clusters reflect whatever
		/// dataset is current at that moment and are not refreshed afterwards.
		/// </summary>
		static SegmentationBasesFieldsProvider()
		{
            m_clasters = null;
            m_hashProviders = new System.Collections.Hashtable();
            m_astrBases = null;

            Common.SegmentationTask oSegTask = new Common.SegmentationTask(Common.DatasetUtilities.CurrentDataset.Tasks.FindTaskByID("Segmentation"));

            m_astrBases = oSegTask.Bases;
            m_clasters = oSegTask.GetClusters();
		}



		private SegmentationBasesFieldsProvider(string baseName)
		{
            Common.SegmentationTask oSegTask = new Common.SegmentationTask(Common.DatasetUtilities.CurrentDataset.Tasks.FindTaskByID("Segmentation"));


            // Maps each cluster ID from the static list to this base's field for it, using the
            // same task the static lists came from.
            foreach(string claster in m_clasters)
            {
                m_idToFieldName[claster] = oSegTask.GetFieldName(baseName, claster);
            }

            m_strTotalFieldName = oSegTask.GetTotalFieldName(baseName);
		}

        public static string [] Clasters
		{
			get{return m_clasters;}
		}

        public static string[] Bases
		{
			get{return m_astrBases;}
		}

		public string TotalFieldName
		{
			get{return m_strTotalFieldName;}
		}


		public string GetFieldNameByID(string id)
		{
            // An ID with no entry returns null, because the Hashtable indexer yields null for a
            // missing key.
            return (string)m_idToFieldName[id];
		}

        /// <summary>
        /// Single-character IDs are zero-padded to two characters: "7" gives "Count07Field" and
        /// "12" gives "Count12Field". The Index and NatlCount variants below follow the same rule.
        /// </summary>
        public static string GetMRIMetaValueNodeName(string id)
        {
            if (id.Length == 1)
            {
                id = "0" + id;
            }
            return "Count" + id + "Field";
        }

        public static string GetMRIMetaIndexNodeName(string id)
        {
            if (id.Length == 1)
            {
                id = "0" + id;
            }
            return "Index" + id + "Field";
        }

        public static string GetMRIMetaBaseValueNodeName(string id)
        {
            if (id.Length == 1)
            {
                id = "0" + id;
            }
            return "NatlCount" + id + "Field";
        }


        /// <summary>
        /// The first call for a base name builds and stores its provider, and later calls return
        /// that cached instance.
        /// </summary>
        public static SegmentationBasesFieldsProvider GetSegmentationBasesFieldsProviderByBaseName(string baseName)
        {
            if (!m_hashProviders.Contains(baseName))
            {
                m_hashProviders[baseName] = new SegmentationBasesFieldsProvider(baseName);
            }
            return m_hashProviders[baseName] as SegmentationBasesFieldsProvider;
        }


    }
}
