// Stand-in for the host GIS framework's map (stubs/ESRI.ArcGIS, see README).
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
	public class MapClass : IMap, IActiveView
	{
		private readonly List<ILayer> m_layers = new List<ILayer>();

		public string Name { get; set; }

		public int LayerCount { get { return m_layers.Count; } }

		public ILayer get_Layer(int Index)
		{
			return m_layers[Index];
		}

		public void AddLayer(ILayer Layer)
		{
			m_layers.Add(Layer);
		}

		public void DeleteLayer(ILayer Layer)
		{
			m_layers.Remove(Layer);
		}

		public ISpatialReference SpatialReference { get; set; }

		public esriUnits DistanceUnits { get; set; }

		public IMap FocusMap { get { return this; } }

		public IScreenDisplay ScreenDisplay { get { throw new NotImplementedException("Map images come with the map series calculator."); } }

		public IEnvelope Extent { get; set; }

		public void Output(int hDC, int Dpi, ref tagRECT pixelBounds, IEnvelope VisibleBounds, ITrackCancel TrackCancel)
		{
			throw new NotImplementedException("Map images come with the map series calculator.");
		}
	}
}
