// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README): what
// the analyses share: reading the features of an input layer (its selection, an extent, a where
// clause) and writing the output feature class into the analysis workspace.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace BABusinessObjectsLib
{
	internal static class AnalysisOutput
	{
		/// <summary>The features of the layer (only the selected ones when asked) in the extent that the where clause keeps.</summary>
		internal static List<IFeature> Features(IFeatureLayer layer, bool selectedOnly, IGeometry extent, string whereClause)
		{
			IFeatureClass featureClass = layer.FeatureClass;
			var filter = extent == null ? new QueryFilterClass() : new SpatialFilterClass { Geometry = extent, GeometryField = featureClass.ShapeFieldName, SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects };
			filter.WhereClause = whereClause;
			var features = new List<IFeature>();
			if (selectedOnly)
			{
				ICursor cursor;
				((IFeatureSelection)layer).SelectionSet.Search(filter, false, out cursor);
				for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
					features.Add((IFeature)row);
			}
			else
			{
				IFeatureCursor cursor = featureClass.Search(filter, false);
				for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
					features.Add(feature);
			}
			return features;
		}

		/// <summary>Copies of the fields of the names given, renamed to valid and distinct output names.</summary>
		internal static IField[] CopyFields(IFields source, IEnumerable<string> names, IWorkspace workspace, out string[] outputNames)
		{
			var fields = new FieldsClass();
			foreach (string name in names)
			{
				int index = source.FindField(name);
				if (index < 0)
					throw new ArgumentException("The input has no field " + name + ".");
				fields.AddField(source.get_Field(index));
			}
			IField[] result = Validate(fields, workspace);
			outputNames = result.Select(f => f.Name).ToArray();
			return result;
		}

		/// <summary>Copies of the fields under names valid in the workspace and distinct, even where a name is given twice.</summary>
		internal static IField[] Validate(IFields fields, IWorkspace workspace)
		{
			IEnumFieldError errors;
			IFields valid;
			new FieldCheckerClass { ValidateWorkspace = workspace }.Validate(fields, out errors, out valid);
			return Enumerable.Range(0, valid.FieldCount).Select(valid.get_Field).ToArray();
		}

		/// <summary>A new feature class of the name in the workspace (one of that name is replaced), with the fields given after its shape.</summary>
		internal static IFeatureClass Create(IWorkspace workspace, string name, esriGeometryType shapeType, ISpatialReference spatialReference, IEnumerable<IField> fields)
		{
			var featureWorkspace = (IFeatureWorkspace)workspace;
			IEnumDataset existing = workspace.get_Datasets(esriDatasetType.esriDTAny);
			for (IDataset dataset = existing.Next(); dataset != null; dataset = existing.Next())
				if (string.Equals(dataset.Name, name, StringComparison.OrdinalIgnoreCase))
					dataset.Delete();
			var all = new FieldsClass();
			all.AddField(new FieldClass { Name = "Shape", Type = esriFieldType.esriFieldTypeGeometry, GeometryDef = new GeometryDefClass { GeometryType = shapeType, SpatialReference = spatialReference } });
			foreach (IField field in fields)
				all.AddField(field);
			return featureWorkspace.CreateFeatureClass(name, all, null, null, esriFeatureType.esriFTSimple, "Shape", "");
		}

		/// <summary>Adds a feature of the shape and of the values by field name.</summary>
		internal static void Insert(IFeatureClass output, IFeatureCursor cursor, IGeometry shape, IEnumerable<KeyValuePair<string, object>> values)
		{
			IFeatureBuffer buffer = output.CreateFeatureBuffer();
			buffer.Shape = shape;
			foreach (KeyValuePair<string, object> value in values)
				buffer.set_Value(output.FindField(value.Key), value.Value);
			cursor.InsertFeature(buffer);
		}

		/// <summary>True when the point lies in the area of the shape.</summary>
		internal static bool Contains(IGeometry shape, IGeometry point)
		{
			return !((ITopologicalOperator)shape).Intersect(point, esriGeometryDimension.esriGeometry0Dimension).IsEmpty;
		}

		/// <summary>The index of the field; throws when the class has none of that name.</summary>
		internal static int Index(IFeatureClass featureClass, string field)
		{
			int index = featureClass.FindField(field ?? "");
			if (index < 0)
				throw new ArgumentException("The layer has no field " + field + ".");
			return index;
		}

		internal static IFeatureLayer Layer(IFeatureClass featureClass)
		{
			return new FeatureLayerClass { FeatureClass = featureClass };
		}
	}
}
