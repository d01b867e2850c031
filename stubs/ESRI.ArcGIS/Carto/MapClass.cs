// Stand-in for the host GIS framework's map (stubs/ESRI.ArcGIS, see README): its layers, and a data
// view whose Output draws the visible layers (the last one first) onto a device that an export
// handed out.
using System.Collections.Generic;
using System.Drawing;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
	public class MapClass : IMap, IActiveView
	{
		private readonly List<ILayer> m_layers = new List<ILayer>();
		private readonly ScreenDisplayClass m_screenDisplay = new ScreenDisplayClass();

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

		/// <summary>The display; its visible bounds are the layers' full extent until set.</summary>
		public IScreenDisplay ScreenDisplay
		{
			get
			{
				if (m_screenDisplay.DisplayTransformation.VisibleBounds == null)
					m_screenDisplay.DisplayTransformation.VisibleBounds = FullExtent();
				return m_screenDisplay;
			}
		}

		/// <summary>The visible bounds of the display.</summary>
		public IEnvelope Extent
		{
			get { return ScreenDisplay.DisplayTransformation.VisibleBounds; }
			set { m_screenDisplay.DisplayTransformation.VisibleBounds = value; }
		}

		/// <summary>Draws the map on the device of the handle: white, then the layers, the visible bounds (else Extent) fitted into the pixel bounds.</summary>
		public void Output(int hDC, int Dpi, ref tagRECT pixelBounds, IEnvelope VisibleBounds, ITrackCancel TrackCancel)
		{
			Graphics graphics = DeviceDisplay.GetDevice(hDC);
			graphics.FillRectangle(Brushes.White, pixelBounds.left, pixelBounds.top, pixelBounds.right - pixelBounds.left, pixelBounds.bottom - pixelBounds.top);
			var display = new DeviceDisplay(graphics, VisibleBounds ?? Extent, pixelBounds);
			for (int i = m_layers.Count - 1; i >= 0; i--)
				if (m_layers[i].Visible)
					m_layers[i].Draw(esriDrawPhase.esriDPGeography, display, TrackCancel);
		}

		private IEnvelope FullExtent()
		{
			var extent = new EnvelopeClass { SpatialReference = SpatialReference };
			foreach (ILayer layer in m_layers)
			{
				var data = layer as IGeoDataset;
				if (data != null)
					extent.Union(data.Extent);
			}
			return extent;
		}
	}
}
