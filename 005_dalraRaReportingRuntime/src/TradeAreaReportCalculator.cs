/*
 * Builds report boundaries from a boundary feature class. CreateOutputTable registers the output
 * table. EnumerateBoundaries2 reads features, optionally filtered to AnalysisExtent and to
 * selected boundaries, and passes them through EnumerateUnions, which groups them by the union-by
 * field. Depending on the summarization options, it also merges every group into one whole-layer
 * boundary that is yielded last. SetRawValues copies a boundary's mapped attributes into an output
 * row, and static helpers collect a boundary's OIDs, either directly or through metadata against a
 * standard geography class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Shared;
using System.Data.OleDb;
using System.Text;
using ESRI.ArcGIS.Carto;
using System.Runtime.InteropServices;
using BABusinessObjectsLib;
using System.Windows.Forms;

namespace dalraRa.ReportingRuntime
{
	abstract class TradeAreaReportCalculator : ReportCalculator
	{
		protected ReportDataTable CreateOutputTable(ReportDataSource reportDataSource)
		{
			var meta = (TradeAreaCalculatorMeta) Meta;
			var outputTable = new ReportDataTable(meta.Name);
			AddColumnsFromLayer(outputTable, meta.RawFields, meta.Boundaries);
			reportDataSource.Tables.Add(outputTable.Name, outputTable);
			return outputTable;
		}

		/// <summary>
		/// This is an iterator, so no query runs until enumeration starts. The cursor release at
		/// the end runs only after the last item has been consumed.
		/// </summary>
		protected IEnumerable<IBoundary> EnumerateBoundaries2(bool queryShape, IEnumerable<string> fields)
		{
			var meta = (TradeAreaCalculatorMeta) Meta;
			var boundariesUI = meta.Boundaries;

			IQueryFilter queryFilter;
			if (AnalysisExtent != null)
			{
				var spatialFilter = new SpatialFilterClass();
				Utilities.ApplySAGeometryFilter(spatialFilter, boundariesUI.GetFeatureClass(), AnalysisExtent);
				queryFilter = spatialFilter;
			}
			else
			{
				queryFilter = new QueryFilterClass();
			}

			var boundaryFC = boundariesUI.GetFeatureClass();
			var unionByField = meta.UnionBy;

			// SubFields is built from the OID field, the shape field when queryShape is true, the
			// union-by field, and the non-empty requested fields, in that order. For example, OID
			// "OBJECTID", union-by "ZIP" and fields ["NAME", ""] give "OBJECTID,ZIP,NAME" once the
			// trailing comma is removed.
			var sb = new StringBuilder();
			if (boundaryFC.HasOID)
			{
				sb.Append(boundaryFC.OIDFieldName + ",");
			}
			if (queryShape)
			{
				sb.Append(boundaryFC.ShapeFieldName + ",");
			}
			if (!String.IsNullOrEmpty(unionByField))
			{
				sb.Append(unionByField + ",");
			}
			foreach (var field in fields)
			{
				if (!String.IsNullOrEmpty(field))
				{
					sb.Append(field + ",");
				}
			}
			if (sb.Length > 0)
			{
				sb.Length--;
			}
			queryFilter.SubFields = sb.ToString();
            // A feature layer is used as the source when one exists; otherwise the feature class
            // is used. Both are cast to IDataset for GetFeatureCursor.
            IDataset boundarySource = (IDataset)boundariesUI.GetFeatureLayer() ?? (IDataset)boundaryFC;
            IFeatureCursor featCursor = Utilities.GetFeatureCursor(boundarySource, meta.UseSelectedBoundaries, queryFilter);

			// An index of -1 turns off grouping, and EnumerateUnions then yields each feature on
			// its own. FindField also returns -1 when the field is missing.
			int unionByIndex;
			if (!String.IsNullOrEmpty(unionByField))
			{
				unionByIndex = featCursor.FindField(unionByField);
			}
			else
			{
				unionByIndex = -1;
			}

			FeatureUnion wholeLayerBoundary = null;
			var sumOptions = meta.SummarizationOptions;
			if (sumOptions != SummarizationOptions.None)
			{
				wholeLayerBoundary = new FeatureUnion(queryShape);
			}

			var fieldIndices = new FieldIndices();
			foreach (var field in fields)
			{
				if (!String.IsNullOrEmpty(field))
				{
					fieldIndices[field] = featCursor.FindField(field);
				}
			}

			// With None, only the groups are yielded. With Union, only the whole-layer boundary is
			// yielded. With any other option, the groups are yielded first and the whole-layer
			// boundary follows.
			foreach (var union in EnumerateUnions(featCursor, queryShape, fieldIndices, unionByIndex))
			{
				if (sumOptions != SummarizationOptions.None)
				{
					wholeLayerBoundary.Append(union);
				}
				if (sumOptions != SummarizationOptions.Union)
				{
					yield return union;
				}
			}
			if (sumOptions != SummarizationOptions.None)
			{
				// Configured whole-layer values replace any merged attributes that share the same
				// MapTo key.
				SetWholeLayerValues(wholeLayerBoundary.Attributes);
				yield return wholeLayerBoundary;
			}

			if (Marshal.IsComObject(featCursor))
				Marshal.ReleaseComObject(featCursor);
		}

		/// <summary>
		/// For each raw field that has a MapTo name and a non-null whole-layer value, this stores
		/// that value under the MapTo key.
		/// </summary>
		protected virtual void SetWholeLayerValues(IDictionary<string, object> attributes)
		{
			var meta = (TradeAreaCalculatorMeta) Meta;
			foreach (var field in meta.RawFields)
			{
				var mapTo = field.MapTo;
				if (!string.IsNullOrEmpty(mapTo))
				{
					var val = field.GetValue(TradeAreaCalculatorMeta.WholeLayerValueProperty);
					if (val != null)
					{
						attributes[mapTo] = val;
					}
				}
			}
		}

		/// <summary>
		/// The value is read from the boundary under MapTo and written to the column named after
		/// the field. A missing or null attribute leaves that cell unset.
		/// </summary>
		protected void SetRawValues(ReportDataRow outputRow, IBoundary boundary)
		{
			var meta = (TradeAreaCalculatorMeta) Meta;
			foreach (var field in meta.RawFields)
			{
				string mapTo = field.MapTo;
				object val;
				if (!String.IsNullOrEmpty(mapTo) && boundary.Attributes.TryGetValue(mapTo, out val) && val != null)
				{
					outputRow.SetValue(field.Name, val);
				}
			} 
		}

	    /// <summary>
	    /// For each boundary OID, a BAEnumIDs object initialized from the boundary class metadata
	    /// lists matching IDs in stdGeoFC until Next returns a negative value. The HashSet removes
	    /// IDs shared between OIDs.
	    /// </summary>
	    protected static IEnumerable<int> GetOIDsFromMetadata(
		    IFeatureClass boundaries, IFeatureClass stdGeoFC, IBoundary boundary)
	    {
            var oids = new HashSet<int>();
            foreach (var oid in boundary.OIDs)
			{
                var enumObj = new BAEnumIDsClass();
                enumObj.InitFromMetadata((IMetadata)boundaries, oid, stdGeoFC);
                enumObj.Reset();
                int pdfZipOutputID = enumObj.Next();
                while (pdfZipOutputID >= 0)
                {
                    oids.Add(pdfZipOutputID);

                    pdfZipOutputID = enumObj.Next();
                }
			}
		    return oids;
	    }

	    /// <summary>
	    /// Returns the boundary's own OIDs with duplicates removed.
	    /// </summary>
	    protected static IEnumerable<int> GetOIDsFromFeature(IBoundary boundary)
	    {
	        var oids = new HashSet<int>();
	        foreach (var oid in boundary.OIDs)
	        {
	            oids.Add(oid);
	        }
	        return oids;
	    }

		/// <summary>
		/// Returns the region ID field name found for stdGeoFC and the OIDs, or an empty string
		/// when none is found.
		/// </summary>
		protected static string GetRegionIDStdGeo(IFeatureClass stdGeoFC, IEnumerable<int> oids)
		{
			string regionIDFieldName;
			if (ReportFrameworkUtilities.GetRegionID(stdGeoFC, oids, out regionIDFieldName))
			{
				return regionIDFieldName;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// A snapshot of one feature taken at construction. It holds the requested attribute values
		/// read by index, zero or one OID, and a shape copy only when queryShape is true; otherwise
		/// Shape stays null.
		/// </summary>
		class SingleFeature : IBoundary
		{
            public SingleFeature(IFeature feature, bool queryShape, FieldIndices indices)
			{
				Attributes = new Dictionary<string, object>(indices.Count);
				foreach (var kvp in indices)
				{
					Attributes[kvp.Key] = feature.get_Value(kvp.Value);
				}
				if (feature.HasOID)
				{
					OIDs = new[] { feature.OID };
				}
				else
				{
					OIDs = new int[0];
				}
				if (queryShape)
				{
					Shape = feature.ShapeCopy;
				}
			}

			public IDictionary<string, object> Attributes
			{
				get;
				private set;
			}

			public int[] OIDs
			{
				get;
				private set;
			}

			public IGeometry Shape
			{
				get;
				private set;
			}
		}

		/// <summary>
		/// Merges several boundaries into one. The attributes keep only values that no appended
		/// member contradicts, OIDs gather across all members, and the shapes are collected in a
		/// geometry bag.
		/// </summary>
		class FeatureUnion : IBoundary
		{
			GeometryBag bag;
			List<int> oids;

			public FeatureUnion(bool hasShape)
			{
				Attributes = new Dictionary<string, object>();
				if (hasShape)
				{
					bag = new GeometryBag();
				}
				oids = new List<int>();
			}

			public IDictionary<string, object> Attributes
			{
				get;
				private set;
			}

			public int[] OIDs
			{
				get
				{
					return oids.ToArray();
				}
			}

			public IGeometry Shape
			{
				get
				{
					// A union created without shapes has no geometry to return.
					if (bag == null)
					{
						throw new InvalidOperationException();
					}
					// The union is rebuilt and simplified on every read, so repeated reads each
					// pay the full ConstructUnion cost.
					var result = new Polygon();
					var resultTopoOp = (ITopologicalOperator2) result;
					resultTopoOp.ConstructUnion((IEnumGeometry) bag);
					resultTopoOp.IsKnownSimple = false;
					resultTopoOp.Simplify();
					return result;
				}
			}

			public void Append(IBoundary other)
			{
				if (bag != null)
				{
					// Each shape is cloned before it goes into the bag. The bag takes the spatial
					// reference of the first shape added.
					var clone = (IGeometry) ((IClone) other.Shape).Clone();
					if (bag.SpatialReference == null)
					{
						bag.SpatialReference = clone.SpatialReference;
					}
					bag.AddGeometry(clone);
				}

				// A key is dropped when the other boundary has a different value for it. For
				// example, NAME "A" against "B" is removed, while STATE "CA" against "CA" is kept,
				// as is any key the other boundary lacks. An empty dictionary stays empty, so
				// callers seed Attributes before the first Append.
				var badAttributeNames = new List<string>();
				foreach (var kvp in Attributes)
				{
					object otherValue;
					if (other.Attributes.TryGetValue(kvp.Key, out otherValue) && !Object.Equals(otherValue, kvp.Value))
					{
						badAttributeNames.Add(kvp.Key);
					}
				}
				foreach (var name in badAttributeNames)
				{
					Attributes.Remove(name);
				}

				oids.AddRange(other.OIDs);
			}
		}

		/// <summary>
		/// Without a union-by index, each feature is yielded as soon as it is read. With one,
		/// features with equal values are grouped and the groups are yielded only after the cursor
		/// is exhausted.
		/// </summary>
		private IEnumerable<IBoundary> EnumerateUnions(IFeatureCursor featCursor,
			bool queryShape, FieldIndices fieldIndices, int unionByIndex)
		{
			Dictionary<object, IBoundary> unions;
			if (unionByIndex >= 0)
			{
				unions = new Dictionary<object, IBoundary>();
			}
			else
			{
				unions = null;
			}

			IFeature feature;
			// A null cursor yields nothing.
			while (featCursor != null && (feature = featCursor.NextFeature()) != null)
			{
				if (unionByIndex < 0)
				{
					yield return new SingleFeature(feature, queryShape, fieldIndices);
				}
				else
				{
					var unionByValue = feature.get_Value(unionByIndex);
					IBoundary currUnion;
					if (!unions.TryGetValue(unionByValue, out currUnion))
					{
						currUnion = new SingleFeature(feature, queryShape, fieldIndices);
						unions.Add(unionByValue, currUnion);
					}
					else
					{
						// The second feature with the same key turns the stored SingleFeature into
						// a FeatureUnion. The union is seeded with the first feature's attributes,
						// and the first feature is appended before the current one.
						if (currUnion is SingleFeature)
						{
							var featureUnion = new FeatureUnion(queryShape);
							foreach (var kvp in currUnion.Attributes)
							{
								featureUnion.Attributes.Add(kvp);
							}
							featureUnion.Append(currUnion);
							currUnion = featureUnion;
							unions[unionByValue] = featureUnion;
						}
						((FeatureUnion) currUnion).Append(new SingleFeature(feature, queryShape, fieldIndices));
					}
				}
			}

			if (unionByIndex >= 0)
			{
				foreach (var union in unions.Values)
				{
					yield return union;
				}
			}
		}

		/// <summary>
		/// The common shape of single features and unions: attribute values by field name,
		/// contributing OIDs, and geometry.
		/// </summary>
		protected interface IBoundary
		{
			IDictionary<string, object> Attributes { get; }
			int[] OIDs { get; }
			IGeometry Shape { get; }
		}
	}
}
