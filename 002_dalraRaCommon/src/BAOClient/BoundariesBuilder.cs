
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.BAOClient
{
	/// <summary>
	/// Writes boundaries as the JSON that the online report service takes: arrays of study areas,
	/// each {"geometry":{"rings":[[[x,y],...],...],"spatialReference":{"wkid":n}},"attributes":{...}}.
	/// The attributes are the boundary's fields in their roles (AREA_ID, AREA_DESC, AREA_DESC2,
	/// AREA_DESC3, STORE_ID, STORE_ADDR, STORE_LAT, STORE_LONG) and the SITE_NAME of the settings.
	/// </summary>
	public class BoundariesBuilder
	{
		private static readonly string[] Roles = { "AREA_ID", "AREA_DESC", "AREA_DESC2", "AREA_DESC3", "STORE_ID", "STORE_ADDR", "STORE_LAT", "STORE_LONG" };

		private readonly StringBuilder m_json = new StringBuilder();
		private readonly ISpatialReference m_spatialReference;
		private bool m_separate;

		/// <param name="settings">the fields of the boundaries (each Append is given its own)</param>
		/// <param name="spatialReference">the coordinate system that the shapes are sent in; null keeps theirs</param>
		/// <param name="generalize">not applied: the shapes are sent with all their vertices</param>
		/// <param name="options">not used</param>
		public BoundariesBuilder(BoundariesSettings settings, ISpatialReference spatialReference, bool generalize, object options)
		{
			m_spatialReference = spatialReference;
		}

		/// <summary>Opens an array; a name makes it the value of that name in the enclosing object.</summary>
		public void BeginArray(string name)
		{
			Separate();
			if (!string.IsNullOrEmpty(name))
				m_json.Append(Json.Serialize(name)).Append(':');
			m_json.Append('[');
			m_separate = false;
		}

		public void EndArray()
		{
			m_json.Append(']');
			m_separate = true;
		}

		/// <summary>A study area for each feature of the layer (its selected ones when the settings say so).</summary>
		public void Append(IFeatureLayer layer, BoundariesSettings settings)
		{
			IFeatureClass featureClass = layer.FeatureClass;
			var fields = RoleFields(settings).Where(f => !string.IsNullOrEmpty(f) && featureClass.FindField(f) >= 0).Distinct().ToList();
			IFeatureCursor cursor = BaoReports.CreateFeatureCursor(layer, settings);
			for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
			{
				var values = new SortedList<string, string>();
				foreach (string field in fields)
					values.Add(field, Convert.ToString(feature.get_Value(featureClass.FindField(field)), CultureInfo.InvariantCulture));
				Append(feature.ShapeCopy, values, settings);
			}
		}

		/// <summary>A study area of the shape, whose field values (by field name) are given.</summary>
		public void Append(IGeometry geometry, SortedList<string, string> fields, BoundariesSettings settings)
		{
			string[] names = RoleFields(settings);
			var attributes = new Dictionary<string, object>();
			for (int i = 0; i < Roles.Length; i++)
				if (!string.IsNullOrEmpty(names[i]) && fields.ContainsKey(names[i]))
					attributes[Roles[i]] = fields[names[i]];
			if (!string.IsNullOrEmpty(settings.SiteName))
				attributes["SITE_NAME"] = settings.SiteName;
			Separate();
			m_json.Append("{\"geometry\":").Append(Json.Serialize(ToJson(geometry)))
				.Append(",\"attributes\":").Append(Json.Serialize(attributes)).Append('}');
			m_separate = true;
		}

		public Boundaries BuildBoundaries()
		{
			return new Boundaries { Json = m_json.ToString() };
		}

		private static string[] RoleFields(BoundariesSettings s)
		{
			return new[] { s.AreaIdField, s.AreaDescField, s.AreaDesc2Field, s.AreaDesc3Field, s.StoreIdField, s.StoreAddressField, s.LatitudeField, s.LongitudeField };
		}

		private void Separate()
		{
			if (m_separate)
				m_json.Append(',');
		}

		/// <summary>A point as x and y, a polygon as its rings: its vertices in order, each ring closed by its first point.</summary>
		private Dictionary<string, object> ToJson(IGeometry geometry)
		{
			if (m_spatialReference != null)
				geometry.Project(m_spatialReference);
			var json = new Dictionary<string, object>();
			var point = geometry as IPoint;
			if (point != null)
			{
				json["x"] = point.X;
				json["y"] = point.Y;
			}
			else
			{
				var points = (IPointCollection)geometry;
				var rings = new List<double[][]>();
				var ring = new List<double[]>();
				for (int i = 0; i < points.PointCount; i++)
				{
					IPoint vertex = points.get_Point(i);
					ring.Add(new[] { vertex.X, vertex.Y });
					if (ring.Count > 3 && vertex.X == ring[0][0] && vertex.Y == ring[0][1])
					{
						rings.Add(ring.ToArray());
						ring = new List<double[]>();
					}
				}
				json["rings"] = rings;
			}
			if (geometry.SpatialReference != null && geometry.SpatialReference.FactoryCode > 0)
				json["spatialReference"] = new Dictionary<string, object> { { "wkid", geometry.SpatialReference.FactoryCode } };
			return json;
		}
	}
}
