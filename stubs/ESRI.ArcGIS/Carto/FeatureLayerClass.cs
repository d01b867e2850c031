// Stand-in for the host GIS framework's feature layer (stubs/ESRI.ArcGIS, see README): a named layer
// over a feature class, with a selection of its features; drawing fills and outlines the features
// inside the display's visible bounds.
using System;
using System.Drawing;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
	public class FeatureLayerClass : IFeatureLayer, IGeoFeatureLayer, IFeatureSelection, IDataset, IGeoDataset
	{
		private IFeatureClass m_featureClass;
		private ISelectionSet m_selectionSet;

		public FeatureLayerClass()
		{
			Visible = true;
		}

		/// <summary>The feature class; setting it clears the selection and names an unnamed layer.</summary>
		public IFeatureClass FeatureClass
		{
			get { return m_featureClass; }
			set
			{
				m_featureClass = value;
				m_selectionSet = null;
				if (Name == null && value != null)
					Name = value.AliasName;
			}
		}

		public IFeatureClass DisplayFeatureClass { get { return FeatureClass; } }

		public IFeatureCursor SearchDisplayFeatures(IQueryFilter queryFilter, bool recycling)
		{
			return FeatureClass.Search(queryFilter, recycling);
		}

		/// <summary>The selected features; empty until features are added.</summary>
		public ISelectionSet SelectionSet
		{
			get { return m_selectionSet ?? (m_selectionSet = new SelectionSetClass((ITable)FeatureClass)); }
			set { m_selectionSet = value; }
		}

		public string Name { get; set; }

		public bool Valid { get { return FeatureClass != null; } }

		public IEnvelope AreaOfInterest { get { return Extent; } }

		public double MinimumScale { get; set; }

		public double MaximumScale { get; set; }

		public bool Visible { get; set; }

		public bool ShowTips { get; set; }

		public string get_TipText(double x, double y, double Tolerance)
		{
			return null;
		}

		public bool Cached { get; set; }

		public int SupportedDrawPhases { get { return (int)esriDrawPhase.esriDPGeography; } }

		/// <summary>The feature class's coordinate system (setting it changes nothing: the stand-in does not project).</summary>
		public ISpatialReference SpatialReference
		{
			get { return ((IGeoDataset)FeatureClass).SpatialReference; }
			set { }
		}

		public IEnvelope Extent { get { return ((IGeoDataset)FeatureClass).Extent; } }

		public IWorkspace Workspace { get { return ((IDataset)FeatureClass).Workspace; } }

		public IName FullName { get { return ((IDataset)FeatureClass).FullName; } }

		public IDataset Copy(string copyName, IWorkspace copyWorkspace)
		{
			return ((IDataset)FeatureClass).Copy(copyName, copyWorkspace);
		}

		public void Delete()
		{
			throw new NotSupportedException("A layer is not deleted; its feature class is.");
		}

		/// <summary>Draws the features that lie in the visible bounds of a device display.</summary>
		public void Draw(esriDrawPhase DrawPhase, IDisplay Display, ITrackCancel TrackCancel)
		{
			var display = Display as DeviceDisplay;
			if (display == null || FeatureClass == null || DrawPhase != esriDrawPhase.esriDPGeography)
				return;
			var filter = new SpatialFilterClass
			{
				Geometry = display.VisibleBounds,
				GeometryField = FeatureClass.ShapeFieldName,
				SpatialRel = esriSpatialRelEnum.esriSpatialRelEnvelopeIntersects
			};
			IFeatureCursor cursor = FeatureClass.Search(filter, true);
			for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
				if (feature.Shape != null)
					display.Draw(feature.Shape, Color.FromArgb(110, 255, 170, 80), Color.SaddleBrown);
		}
	}
}
