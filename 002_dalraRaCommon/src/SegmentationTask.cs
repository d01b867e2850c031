
using System;
using System.Linq;
using BACommonInterfacesLib;

namespace dalraRa.Common
{
	/// <summary>
	/// The segmentation settings of a dataset: the bases, the clusters and the fields of their values.
	/// The dataset's "Segmentation" task holds them: the property Clusters lists the cluster IDs
	/// (separated by ';'), Filter the IDs that the filter leaves out when FilterOn is true, and the
	/// array Bases a group per base whose property Total names the field of the base's total and
	/// whose property of each cluster ID names the field of that cluster.
	/// </summary>
	public class SegmentationTask
	{
		private readonly IDSTask m_task;
		private readonly string[] m_filterIDs;

		/// <summary>The settings with the dataset's filter in use.</summary>
		public SegmentationTask(IDSTask task)
			: this(task, true)
		{
		}

		/// <summary>The settings; without useFilter every cluster counts.</summary>
		public SegmentationTask(IDSTask task, bool useFilter)
		{
			m_task = task;
			FilterOn = useFilter && string.Equals(Value("FilterOn"), "true", StringComparison.OrdinalIgnoreCase);
			m_filterIDs = FilterOn ? List(Value("Filter")) : new string[0];
			IDSArrayProperty bases = task.ArrayProperties.GetPropertyByName("Bases");
			Bases = bases == null ? new string[0]
				: Enumerable.Range(0, bases.Count).Select(i => bases.GetProperty(i).Name).ToArray();
		}

		/// <summary>True when the filter is in use and the dataset turns it on.</summary>
		public bool FilterOn { get; private set; }

		/// <summary>The names of the bases, in the order of the task.</summary>
		public string[] Bases { get; private set; }

		/// <summary>The IDs of the clusters, less those that the filter leaves out.</summary>
		public string[] GetClusters()
		{
			return List(Value("Clusters")).Except(m_filterIDs).ToArray();
		}

		/// <summary>The IDs of the clusters that the filter leaves out (none when it is off).</summary>
		public string[] GetFilterIDs()
		{
			return m_filterIDs;
		}

		/// <summary>The field of the cluster's values for the base ("" when the base names none).</summary>
		public string GetFieldName(string baseName, string cluster)
		{
			return Base(baseName).SimpleProperties.GetValueByName(cluster);
		}

		/// <summary>The field of the base's total.</summary>
		public string GetTotalFieldName(string baseName)
		{
			return Base(baseName).SimpleProperties.GetValueByName("Total");
		}

		private IDSComplexProperty Base(string baseName)
		{
			IDSArrayProperty bases = m_task.ArrayProperties.GetPropertyByName("Bases");
			IDSComplexProperty found = bases == null ? null : bases.GetPropertyByName(baseName);
			if (found == null)
			{
				throw new ArgumentException("The segmentation task has no base " + baseName + ".", "baseName");
			}
			return found;
		}

		private string Value(string name)
		{
			return m_task.SimpleProperties.GetValueByName(name);
		}

		private static string[] List(string value)
		{
			return value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).ToArray();
		}
	}
}
