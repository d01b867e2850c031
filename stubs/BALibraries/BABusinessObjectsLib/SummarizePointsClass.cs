// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README): the
// summarize-points analysis. Each boundary (or each union of the boundaries of one FieldToUnionBy
// value) counts the points inside it that the where clause keeps, and sums their ReportFields;
// with a GroupFieldName, one output feature per group value found in the boundary. The output
// (the boundary's shape, its ID and name fields, the group field, the sums and POINTCOUNT) is
// written into AnalysisWS as AnalysisFCName.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using BACommonInterfacesLib;

namespace BABusinessObjectsLib
{
	public class SummarizePointsClass : IBABusinessObject, IOutputParameters, IBASelectionParameters, ISummarizePointsParameters2
	{
		private string[] m_boundaryFields = new string[0], m_boundaryOutputNames = new string[0];

		public IFeatureLayer BoundaryLayer { get; set; }
		public bool UseSelectedBoundaries { get; set; }
		public IFeatureLayer PointLayer { get; set; }
		public bool UseSelectedPoints { get; set; }
		public string IDFieldName { get; set; }
		public string NameFieldName { get; set; }
		public IFields ReportFields { get; set; }
		public string GroupFieldName { get; set; }
		public string WhereClause { get; set; }
		public string FieldToUnionBy { get; set; }
		public IWorkspace AnalysisWS { get; set; }
		public string AnalysisFCName { get; set; }
		public IFeatureLayer AnalysisFL { get; private set; }
		public IGeometry AnalysisExtent { get; set; }

		public void Start(ITrackCancel trackCancel)
		{
			IFeatureClass boundaries = BoundaryLayer.FeatureClass, points = PointLayer.FeatureClass;
			m_boundaryFields = new[] { IDFieldName, NameFieldName }.Where(f => !string.IsNullOrEmpty(f)).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
			var sums = Enumerable.Range(0, ReportFields == null ? 0 : ReportFields.FieldCount).Select(i => ReportFields.get_Field(i).Name).ToArray();
			var outputFields = AnalysisOutput.CopyFields(boundaries.Fields, m_boundaryFields, AnalysisWS, out m_boundaryOutputNames).ToList();
			if (!string.IsNullOrEmpty(GroupFieldName))
				outputFields.Add(points.Fields.get_Field(AnalysisOutput.Index(points, GroupFieldName)).Clone());
			foreach (string sum in sums)
				outputFields.Add(new FieldClass { Name = sum, Type = esriFieldType.esriFieldTypeDouble });
			outputFields.Add(new FieldClass { Name = "POINTCOUNT", Type = esriFieldType.esriFieldTypeInteger });
			IFeatureClass output = AnalysisOutput.Create(AnalysisWS, AnalysisFCName, esriGeometryType.esriGeometryPolygon, ((IGeoDataset)boundaries).SpatialReference, outputFields);

			List<IFeature> pointFeatures = AnalysisOutput.Features(PointLayer, UseSelectedPoints, AnalysisExtent, WhereClause);
			IFeatureCursor insert = output.Insert(true);
			foreach (Boundary boundary in Boundaries(boundaries))
			{
				var inside = pointFeatures.Where(p => AnalysisOutput.Contains(boundary.Shape, p.Shape));
				var groups = string.IsNullOrEmpty(GroupFieldName)
					? new[] { new KeyValuePair<object, List<IFeature>>(null, inside.ToList()) }
					: inside.GroupBy(p => p.get_Value(AnalysisOutput.Index(points, GroupFieldName))).Select(g => new KeyValuePair<object, List<IFeature>>(g.Key, g.ToList())).ToArray();
				foreach (var group in groups)
				{
					List<IFeature> members = group.Value;
					var values = m_boundaryOutputNames.Select((name, i) => new KeyValuePair<string, object>(name, boundary.Values[i])).ToList();
					if (!string.IsNullOrEmpty(GroupFieldName))
						values.Add(new KeyValuePair<string, object>(GroupFieldName, group.Key));
					foreach (string sum in sums)
					{
						int field = AnalysisOutput.Index(points, sum);
						values.Add(new KeyValuePair<string, object>(sum, members.Select(p => p.get_Value(field)).Where(v => !(v is DBNull)).Sum(v => Convert.ToDouble(v, CultureInfo.InvariantCulture))));
					}
					values.Add(new KeyValuePair<string, object>("POINTCOUNT", members.Count));
					AnalysisOutput.Insert(output, insert, boundary.Shape, values);
				}
			}
			insert.Flush();
			AnalysisFL = AnalysisOutput.Layer(output);
		}

		/// <summary>The boundary fields (ID and name) and their output names.</summary>
		public void GetFieldsNamesMap(out string[] sourceNames, out string[] outputNames, esriBASummarizePointsAnalysisIndexes index)
		{
			sourceNames = m_boundaryFields;
			outputNames = m_boundaryOutputNames;
		}

		/// <summary>The boundaries with their ID and name values; those of one FieldToUnionBy value as one union.</summary>
		private IEnumerable<Boundary> Boundaries(IFeatureClass boundaries)
		{
			var indexes = m_boundaryFields.Select(f => AnalysisOutput.Index(boundaries, f)).ToArray();
			var features = AnalysisOutput.Features(BoundaryLayer, UseSelectedBoundaries, AnalysisExtent, null);
			var groups = string.IsNullOrEmpty(FieldToUnionBy) ? features.Select(f => new[] { f })
				: features.GroupBy(f => f.get_Value(AnalysisOutput.Index(boundaries, FieldToUnionBy))).Select(g => g.ToArray());
			foreach (IFeature[] group in groups)
			{
				IGeometry shape = group[0].ShapeCopy;
				if (group.Length > 1)
				{
					var bag = new GeometryBagClass();
					foreach (IFeature feature in group)
						bag.AddGeometry(feature.ShapeCopy);
					var union = new PolygonClass();
					union.ConstructUnion(bag);
					shape = union;
				}
				yield return new Boundary { Shape = shape, Values = indexes.Select(i => group[0].get_Value(i)).ToArray() };
			}
		}

		private class Boundary
		{
			internal IGeometry Shape;
			internal object[] Values;
		}
	}
}
