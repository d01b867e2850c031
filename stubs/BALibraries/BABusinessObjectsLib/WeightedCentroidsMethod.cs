// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README): the
// method that computes an area's values from the small areas of a data source. For a geometry,
// the small areas whose centroid lies inside it count whole; by object IDs, the areas of those
// IDs. Each counted area adds its field values to the summary with weight 1 (an average: the
// value of its weight field).
using System;
using System.Globalization;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace BABusinessObjectsLib
{
	internal class WeightedCentroidsMethod : IBADemoCalcMethod, IBAStdGeoLevelBasedAreasMethod
	{
		private readonly BADemoCalcDataSourceClass m_dataSource;

		internal WeightedCentroidsMethod(BADemoCalcDataSourceClass dataSource)
		{
			m_dataSource = dataSource;
		}

		public IBADemoCalcSummary CalculateGeom(IGeometry geometry, bool recycling)
		{
			var summary = NewSummary();
			IFeatureClass areas = m_dataSource.FeatureClass;
			var filter = new SpatialFilterClass { Geometry = geometry, GeometryField = areas.ShapeFieldName, SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects };
			IFeatureCursor cursor = areas.Search(filter, recycling);
			for (IFeature area = cursor.NextFeature(); area != null; area = cursor.NextFeature())
			{
				if (AnalysisOutput.Contains(geometry, ((IArea)area.Shape).Centroid))
					Add(summary, area, areas);
			}
			return summary;
		}

		public IBADemoCalcSummary CalculateByOIDs(IEnumIDs ids, IFeatureClass featureClass, bool recycling)
		{
			var summary = NewSummary();
			ids.Reset();
			for (int id = ids.Next(); id >= 0; id = ids.Next())
				Add(summary, featureClass.GetFeature(id), featureClass);
			return summary;
		}

		/// <summary>A summary that holds every variable, at 0 until areas add to it.</summary>
		private BADemoCalcSummaryClass NewSummary()
		{
			var summary = new BADemoCalcSummaryClass();
			foreach (BDSLib.BDSSummarization variable in m_dataSource.Variables)
				summary.AddValue(variable, 0, 0);
			return summary;
		}

		private void Add(BADemoCalcSummaryClass summary, IFeature area, IFeatureClass areas)
		{
			foreach (BDSLib.BDSSummarization variable in m_dataSource.Variables)
			{
				int field = areas.FindField(variable.FieldName ?? variable.Name);
				if (field < 0)
					continue;
				double weight = 1;
				int weightField = string.IsNullOrEmpty(variable.WeightField) ? -1 : areas.FindField(variable.WeightField);
				if (weightField >= 0 && !(area.get_Value(weightField) is DBNull))
					weight = Convert.ToDouble(area.get_Value(weightField), CultureInfo.InvariantCulture);
				summary.AddObjectValue(variable, area.get_Value(field), weight);
			}
		}
	}
}
