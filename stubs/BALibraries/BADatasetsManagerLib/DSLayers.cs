// Stand-in for the product's native dataset manager (stubs/BALibraries, see README): the layers of a dataset.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BADatasetsManagerLib
{
	internal class DSLayers : IDSLayers
	{
		private readonly List<DSLayer> m_layers;

		internal DSLayers(IEnumerable<DSLayer> layers)
		{
			m_layers = layers.ToList();
		}

		public IDSLayer FindLayerByID(string ID)
		{
			return m_layers.Find(l => string.Equals(l.ID, ID, StringComparison.OrdinalIgnoreCase));
		}
	}
}
