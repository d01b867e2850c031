// Stand-in for the product's native dataset manager (stubs/BALibraries, see README): its datasets.
using System;
using System.Collections.Generic;

namespace BADatasetsManagerLib
{
	internal class DSDatasets : IDSDatasets
	{
		private readonly List<IDSDataset> m_datasets = new List<IDSDataset>();

		internal void Add(IDSDataset dataset)
		{
			m_datasets.Add(dataset);
		}

		public IDSDataset FindDatasetByID(string ID)
		{
			return m_datasets.Find(d => string.Equals(d.ID, ID, StringComparison.OrdinalIgnoreCase));
		}
	}
}
