// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README): the
// locator analysis. For each store (all, the selected ones, or the one of SingleStoreID) it lists
// the points (Businesses) that the where clause, the area filter (the AreaFilter boundaries whose
// UnionByFieldName is the store's ID) and the limit keep (within NearestDistance, the
// ClosestBusinessesCount nearest, or the selected ones), with the straight-line distance in
// DistanceUnit (great-circle for geographic coordinates, else planar in metres) and the compass
// direction from the store. Travel distances need a road network, which is not here. The output
// (the point, ID, DISTANCE, DIRECTION, the additional store fields and the TableFields) is written
// into AnalysisWS as AnalysisFCName.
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
	public class LocatorAnalysisClass : IBABusinessObject, IOutputParameters, IBASelectionParameters, ILocatorAnalysisParameters2
	{
		private static readonly string[] Roles = { "ID", "DISTANCE", "DIRECTION" };
		private static readonly string[] Directions = { "N", "NE", "E", "SE", "S", "SW", "W", "NW" };
		private string[] m_storeFields = new string[0], m_storeOutputNames = new string[0];
		private string[] m_pointFields = new string[0], m_pointOutputNames = new string[0];

		public IFeatureLayer StoreLayer { get; set; }
		public string StoreIDField { get; set; }
		public string StoreNameField { get; set; }
		public string[] AdditionalStoreFields { get; set; }
		public string SingleStoreID { get; set; }
		public bool UseSelectedFeaturesOnly { get; set; }
		public IFeatureLayer Businesses { get; set; }
		public esriLimitBusinessesMethod BusinessesLimitMethod { get; set; }
		public double NearestDistance { get; set; }
		public int NearestDistanceUnits { get; set; }
		public int ClosestBusinessesCount { get; set; }
		public string WhereClause { get; set; }
		public IFeatureClass AreaFilter { get; set; }
		public string UnionByFieldName { get; set; }
		/// <summary>How distances are measured (the values of the distance calculation types: 2 straight line).</summary>
		public int CalculationMethod { get; set; }
		public IFields TableFields { get; set; }
		public int DistanceUnit { get; set; }
		public bool AddDistanceBack { get; set; }
		public IWorkspace AnalysisWS { get; set; }
		public string AnalysisFCName { get; set; }
		public IFeatureLayer AnalysisFL { get; private set; }
		public IGeometry AnalysisExtent { get; set; }

		public void Start(ITrackCancel trackCancel)
		{
			if (CalculationMethod != 2)
				throw new NotSupportedException("Travel distances and times need a road network, which is not available here.");
			IFeatureClass stores = StoreLayer.FeatureClass, points = Businesses.FeatureClass;
			int idField = AnalysisOutput.Index(stores, StoreIDField);
			m_storeFields = (AdditionalStoreFields ?? new string[0]).ToArray();
			m_pointFields = Enumerable.Range(0, TableFields == null ? 0 : TableFields.FieldCount).Select(i => TableFields.get_Field(i).Name).ToArray();
			var fields = new List<IField>
			{
				new FieldClass { Name = "STORE_ID", Type = esriFieldType.esriFieldTypeString, Length = 50 },
				new FieldClass { Name = "DISTANCE", Type = esriFieldType.esriFieldTypeDouble },
				new FieldClass { Name = "DIRECTION", Type = esriFieldType.esriFieldTypeString, Length = 2 }
			};
			fields.AddRange(AnalysisOutput.CopyFields(stores.Fields, m_storeFields, AnalysisWS, out m_storeOutputNames).Select(f => Renamed(f, "S_")));
			m_storeOutputNames = m_storeOutputNames.Select(n => Prefixed("S_", n)).ToArray();
			fields.AddRange(AnalysisOutput.CopyFields(points.Fields, m_pointFields, AnalysisWS, out m_pointOutputNames));
			ISpatialReference spatialReference = ((IGeoDataset)points).SpatialReference;
			IFeatureClass output = AnalysisOutput.Create(AnalysisWS, AnalysisFCName, esriGeometryType.esriGeometryPoint, spatialReference, fields);
			bool geographic = spatialReference == null || ((SpatialReferenceWkt(spatialReference) ?? "GEOGCS").TrimStart().StartsWith("GEOGCS", StringComparison.OrdinalIgnoreCase));

			List<IFeature> candidates = AnalysisOutput.Features(Businesses, BusinessesLimitMethod == esriLimitBusinessesMethod.esriLBLimitSelectedOnly, AnalysisExtent, WhereClause);
			IFeatureCursor insert = output.Insert(true);
			foreach (IFeature store in AnalysisOutput.Features(StoreLayer, UseSelectedFeaturesOnly, null, null))
			{
				string id = Convert.ToString(store.get_Value(idField), CultureInfo.InvariantCulture);
				if (!string.IsNullOrEmpty(SingleStoreID) && id != SingleStoreID)
					continue;
				var from = (IPoint)store.Shape;
				IEnumerable<IFeature> kept = candidates;
				if (AreaFilter != null)
				{
					List<IGeometry> areas = Areas(id);
					kept = kept.Where(p => areas.Any(a => AnalysisOutput.Contains(a, p.Shape)));
				}
				var measured = kept.Select(p => new { Point = p, Distance = Distance(from, (IPoint)p.Shape, geographic, DistanceUnit) }).OrderBy(m => m.Distance).ToList();
				if (BusinessesLimitMethod == esriLimitBusinessesMethod.esriLBLimitNearest)
				{
					double limit = NearestDistance * Distance(1, NearestDistanceUnits) / Distance(1, DistanceUnit);
					measured = measured.Where(m => m.Distance <= limit).ToList();
				}
				else if (BusinessesLimitMethod == esriLimitBusinessesMethod.esriLBLimitClosest)
					measured = measured.Take(ClosestBusinessesCount).ToList();
				foreach (var m in measured)
				{
					var values = new List<KeyValuePair<string, object>>
					{
						new KeyValuePair<string, object>("STORE_ID", id),
						new KeyValuePair<string, object>("DISTANCE", m.Distance),
						new KeyValuePair<string, object>("DIRECTION", Direction(from, (IPoint)m.Point.Shape))
					};
					values.AddRange(m_storeFields.Select((f, i) => new KeyValuePair<string, object>(m_storeOutputNames[i], store.get_Value(AnalysisOutput.Index(stores, f)))));
					values.AddRange(m_pointFields.Select((f, i) => new KeyValuePair<string, object>(m_pointOutputNames[i], m.Point.get_Value(AnalysisOutput.Index(points, f)))));
					AnalysisOutput.Insert(output, insert, m.Point.ShapeCopy, values);
				}
			}
			insert.Flush();
			AnalysisFL = AnalysisOutput.Layer(output);
		}

		/// <summary>Other fields: the roles ID, DISTANCE and DIRECTION; store fields; point fields; each with its output name.</summary>
		public void GetFieldsNamesMap(out string[] sourceNames, out string[] outputNames, esriBALocatorAnalysisIndexes index)
		{
			switch (index)
			{
				case esriBALocatorAnalysisIndexes.eLATOtherFieldsIndex:
					sourceNames = Roles;
					outputNames = new[] { "STORE_ID", "DISTANCE", "DIRECTION" };
					break;
				case esriBALocatorAnalysisIndexes.eLATStoreFieldsIndex:
					sourceNames = m_storeFields;
					outputNames = m_storeOutputNames;
					break;
				default:
					sourceNames = m_pointFields;
					outputNames = m_pointOutputNames;
					break;
			}
		}

		/// <summary>The area filter's boundaries of the store: those whose UnionByFieldName is its ID (all without that field).</summary>
		private List<IGeometry> Areas(string storeID)
		{
			int field = string.IsNullOrEmpty(UnionByFieldName) ? -1 : AnalysisOutput.Index(AreaFilter, UnionByFieldName);
			var areas = new List<IGeometry>();
			IFeatureCursor cursor = AreaFilter.Search(null, false);
			for (IFeature area = cursor.NextFeature(); area != null; area = cursor.NextFeature())
				if (field < 0 || Convert.ToString(area.get_Value(field), CultureInfo.InvariantCulture) == storeID)
					areas.Add(area.Shape);
			return areas;
		}

		private static string SpatialReferenceWkt(ISpatialReference spatialReference)
		{
			var wkt = spatialReference as SpatialReferenceClass;
			return wkt == null ? null : wkt.WellKnownText;
		}

		/// <summary>The distance in the units (esriUnits; unknown: miles).</summary>
		private static double Distance(IPoint from, IPoint to, bool geographic, int units)
		{
			double metres;
			if (geographic)
			{
				double lat1 = from.Y * Math.PI / 180, lat2 = to.Y * Math.PI / 180, dLat = lat2 - lat1, dLon = (to.X - from.X) * Math.PI / 180;
				double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
				metres = 2 * 6371008.8 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
			}
			else
				metres = Math.Sqrt((to.X - from.X) * (to.X - from.X) + (to.Y - from.Y) * (to.Y - from.Y));
			return metres / Distance(1, units);
		}

		/// <summary>The metres in a number of units (esriUnits; unknown: miles).</summary>
		private static double Distance(double value, int units)
		{
			switch ((esriUnits)units)
			{
				case esriUnits.esriFeet: return value * 0.3048;
				case esriUnits.esriYards: return value * 0.9144;
				case esriUnits.esriNauticalMiles: return value * 1852;
				case esriUnits.esriMeters: return value;
				case esriUnits.esriKilometers: return value * 1000;
				default: return value * 1609.344;
			}
		}

		/// <summary>The compass direction (of eight) from one point to the other.</summary>
		private static string Direction(IPoint from, IPoint to)
		{
			double bearing = Math.Atan2(to.X - from.X, to.Y - from.Y) * 180 / Math.PI;
			return Directions[(int)Math.Round((bearing + 360) % 360 / 45) % 8];
		}

		private static IField Renamed(IField field, string prefix)
		{
			var copy = (IFieldEdit)field.Clone();
			copy.Name = Prefixed(prefix, field.Name);
			return copy;
		}

		private static string Prefixed(string prefix, string name)
		{
			string result = prefix + name;
			return result.Length > 10 ? result.Substring(0, 10) : result;
		}

	}
}
