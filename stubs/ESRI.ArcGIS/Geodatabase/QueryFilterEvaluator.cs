// Stand-in for the host GIS framework's query engine (stubs/ESRI.ArcGIS, see README): applies a
// filter's where clause through System.Data's expression evaluator (field names bare or in double
// quotes; =, <>, <, >, IN, LIKE, AND, OR, NOT, IS NULL) and a spatial filter's relation through
// NetTopologySuite. SubFields is not applied: rows keep all their values.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
	internal static class QueryFilterEvaluator
	{
		private const string RowColumn = "\u0001row";

		/// <summary>The rows that the filter keeps, in their order; a null filter keeps all.</summary>
		internal static IEnumerable<IRow> Apply(IQueryFilter filter, IFields fields, IEnumerable<IRow> rows)
		{
			if (filter == null)
				return rows;
			var spatial = filter as ISpatialFilter;
			if (spatial != null && spatial.Geometry != null && !spatial.Geometry.IsEmpty)
			{
				NetTopologySuite.Geometries.Geometry geometry = NtsGeometry.ToNts(spatial.Geometry);
				int shapeIndex = FindShapeField(fields, spatial.GeometryField);
				rows = rows.Where(r => Relates(geometry, r.get_Value(shapeIndex) as IGeometry, spatial.SpatialRel));
			}
			return string.IsNullOrWhiteSpace(filter.WhereClause) ? rows : Where(filter.WhereClause, fields, rows.ToList());
		}

		private static int FindShapeField(IFields fields, string name)
		{
			int index = string.IsNullOrEmpty(name) ? -1 : fields.FindField(name);
			for (int i = 0; index < 0 && i < fields.FieldCount; i++)
				if (fields.get_Field(i).Type == esriFieldType.esriFieldTypeGeometry)
					index = i;
			if (index < 0)
				throw new ArgumentException("A spatial filter needs a table with shapes.");
			return index;
		}

		/// <summary>
		/// The relation as the framework reads it, from the filter's geometry: Within keeps the
		/// shapes that hold the filter geometry, Contains those inside it.
		/// </summary>
		private static bool Relates(NetTopologySuite.Geometries.Geometry filter, IGeometry shape, esriSpatialRelEnum relation)
		{
			if (shape == null || shape.IsEmpty)
				return false;
			NetTopologySuite.Geometries.Geometry other = NtsGeometry.ToNts(shape);
			switch (relation)
			{
				case esriSpatialRelEnum.esriSpatialRelEnvelopeIntersects:
					return filter.EnvelopeInternal.Intersects(other.EnvelopeInternal);
				case esriSpatialRelEnum.esriSpatialRelWithin:
					return filter.Within(other);
				case esriSpatialRelEnum.esriSpatialRelContains:
					return filter.Contains(other);
				default:
					return filter.Intersects(other);
			}
		}

		private static IEnumerable<IRow> Where(string whereClause, IFields fields, List<IRow> rows)
		{
			var table = new DataTable();
			var columns = new List<int>();
			for (int i = 0; i < fields.FieldCount; i++)
			{
				IField field = fields.get_Field(i);
				if (field.Type == esriFieldType.esriFieldTypeGeometry || field.Type == esriFieldType.esriFieldTypeBlob)
					continue;
				table.Columns.Add(field.Name, ColumnType(field.Type));
				columns.Add(i);
			}
			table.Columns.Add(RowColumn, typeof(int));
			for (int r = 0; r < rows.Count; r++)
			{
				var values = new object[columns.Count + 1];
				for (int c = 0; c < columns.Count; c++)
					values[c] = rows[r].get_Value(columns[c]) ?? DBNull.Value;
				values[columns.Count] = r;
				table.Rows.Add(values);
			}
			return table.Select(ToExpression(whereClause)).Select(row => rows[(int)row[RowColumn]]).ToList();
		}

		private static Type ColumnType(esriFieldType type)
		{
			switch (type)
			{
				case esriFieldType.esriFieldTypeOID:
				case esriFieldType.esriFieldTypeInteger:
				case esriFieldType.esriFieldTypeSmallInteger:
					return typeof(int);
				case esriFieldType.esriFieldTypeDouble:
				case esriFieldType.esriFieldTypeSingle:
					return typeof(double);
				case esriFieldType.esriFieldTypeDate:
					return typeof(DateTime);
				default:
					return typeof(string);
			}
		}

		/// <summary>The clause in the evaluator's syntax: "name" becomes [name], != becomes &lt;&gt;; quoted text stays.</summary>
		private static string ToExpression(string whereClause)
		{
			var result = new StringBuilder();
			for (int i = 0; i < whereClause.Length; i++)
			{
				char c = whereClause[i];
				if (c == '\'')
				{
					int end = i + 1;
					for (; end < whereClause.Length; end++)
					{
						if (whereClause[end] != '\'')
							continue;
						if (end + 1 < whereClause.Length && whereClause[end + 1] == '\'')
							end++;
						else
							break;
					}
					result.Append(whereClause, i, Math.Min(end, whereClause.Length - 1) - i + 1);
					i = end;
				}
				else if (c == '"')
				{
					int end = whereClause.IndexOf('"', i + 1);
					if (end < 0)
						end = whereClause.Length;
					result.Append('[').Append(whereClause, i + 1, end - i - 1).Append(']');
					i = end;
				}
				else if (c == '!' && i + 1 < whereClause.Length && whereClause[i + 1] == '=')
				{
					result.Append("<>");
					i++;
				}
				else
					result.Append(c);
			}
			return result.ToString();
		}
	}
}
