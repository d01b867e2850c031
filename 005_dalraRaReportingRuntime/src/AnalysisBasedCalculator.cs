/*
 * Runs a business-analysis function that writes its result into the default scratch workspace,
 * then copies chosen fields of that output feature class into a new table of the report data
 * source. Execute is sealed and fixes the order of work. It asks the subclass for the function
 * through CreateFunction and gives it a validated output table name and the analysis extent. It
 * starts the function and lets OnExecuted inspect it. It then asks GetOutputFields which output
 * fields (by MapTo) become report columns (by Name). GetDummyIdField is a helper for subclasses
 * that need any ordinary attribute field of a layer.
 */
using BACommonInterfacesLib;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace dalraRa.ReportingRuntime
{
	/// <summary>
	/// Base class for a template of any calculator in BA
	/// </summary>
	internal abstract class AnalysisBasedCalculator : ReportCalculator
	{
		/// <summary>
		/// Maps a field name to another name and stores the name is used in the report data source.
		/// </summary>
		[DebuggerDisplay("\\{Name={Name}, MapTo={MapTo}\\}")]
		protected struct FieldMap
		{
			private string name;

			private string mapTo;

			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					name = value;
				}
			}

			public string MapTo
			{
				get
				{
					return mapTo;
				}
				set
				{
					mapTo = value;
				}
			}

			public FieldMap(string name, string mapTo)
			{
				this.name = name;
				this.mapTo = mapTo;
			}

			public FieldMap(FieldMeta field)
			{
				name = field.Name;
				mapTo = field.MapTo;
			}
		}

		public sealed override void Execute(ReportDataSource reportDataSource)
		{
			base.Execute(reportDataSource);
			IBABusinessObject ibaBusinessObject = CreateFunction();
			ESRI.ArcGIS.Geodatabase.IWorkspace workspace = WorkspaceFactories.Scratch.DefaultScratchWorkspace;
			ESRI.ArcGIS.Geodatabase.FieldCheckerClass fieldChecker = new ESRI.ArcGIS.Geodatabase.FieldCheckerClass();
			fieldChecker.ValidateWorkspace = workspace;
			// The validated name is used both as the function's output name and for the fallback
			// open below, so the two always refer to the same table.
			fieldChecker.ValidateTableName(base.Meta.Name, out string ValidTableName);
			IOutputParameters outputParameters = (IOutputParameters)ibaBusinessObject;
			outputParameters.AnalysisWS = workspace;
			outputParameters.AnalysisFCName = ValidTableName;
			((IBASelectionParameters)ibaBusinessObject).AnalysisExtent = AnalysisExtent;
			ibaBusinessObject.Start(TrackCancel);
			OnExecuted(ibaBusinessObject);
			ESRI.ArcGIS.Geodatabase.IFeatureClass featureClass = null;
			// If reading the output layer throws, the feature class is opened by name from the
			// scratch workspace, where the function was told to write it.
			try
			{
				featureClass = outputParameters.AnalysisFL.FeatureClass;
			}
			catch
			{
				featureClass = (workspace as ESRI.ArcGIS.Geodatabase.IFeatureWorkspace).OpenFeatureClass(ValidTableName);
			}
			ReportDataTable reportDataTable = new ReportDataTable(base.Meta.Name);
			reportDataSource.Tables.Add(reportDataTable.Name, reportDataTable);
			StringBuilder stringBuilder = new StringBuilder();
			FieldIndices fieldIndices = new FieldIndices();
			IEnumerable<FieldMap> outputFields = GetOutputFields(ibaBusinessObject);
			foreach (FieldMap item in outputFields)
			{
				string mapTo = item.MapTo;
				// FindField returns -1 for a name that is not in the output; such a field gets no
				// column and is not read.
				int num = featureClass.FindField(mapTo);
				if (num >= 0)
				{
					stringBuilder.Append(mapTo + ",");
					string name = item.Name;
					// Keyed by report column name, valued by the field's index in the feature
					// class; the row loop below reads values through these indices.
					fieldIndices[name] = num;
					ESRI.ArcGIS.Geodatabase.IField field = featureClass.Fields.get_Field(num);
					reportDataTable.Columns.AddNew(name, ReportFrameworkUtilities.GetDataType(field.Type));
				}
			}
			// Drops the trailing comma, e.g. "POP,AREA," becomes "POP,AREA", the form SubFields
			// expects.
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Length--;
			}
			// The function object is released once its field list has been read; only the feature
			// class is needed from here on.
			if (Marshal.IsComObject(ibaBusinessObject))
				Marshal.ReleaseComObject(ibaBusinessObject);
			ibaBusinessObject = null;
			ESRI.ArcGIS.Geodatabase.IFeatureClass featureClass2 = featureClass;
			ESRI.ArcGIS.Geodatabase.QueryFilterClass queryFilterClass = new ESRI.ArcGIS.Geodatabase.QueryFilterClass();
			queryFilterClass.SubFields = stringBuilder.ToString();
			// A recycling cursor reuses one feature object between NextFeature calls, so every
			// value is copied into the row before the next call.
			ESRI.ArcGIS.Geodatabase.IFeatureCursor value = featureClass2.Search(queryFilterClass, true);
			ESRI.ArcGIS.Geodatabase.IFeature value2 = value.NextFeature();
			while (value2 != null)
			{
				ReportDataRow reportDataRow = reportDataTable.NewRow();
				foreach (KeyValuePair<string, int> item2 in fieldIndices)
				{
					object value3 = value2.get_Value(item2.Value);
					reportDataRow.SetValue(item2.Key, value3);
				}
				reportDataRow.Store();
				value2 = value.NextFeature();
			}
			if (Marshal.IsComObject(value))
				Marshal.ReleaseComObject(value);
			if (Marshal.IsComObject(featureClass))
				Marshal.ReleaseComObject(featureClass);
		}

		protected abstract IBABusinessObject CreateFunction();

		protected abstract IEnumerable<FieldMap> GetOutputFields(IBABusinessObject function);

		protected virtual void OnExecuted(IBABusinessObject function)
		{
		}

		/// <summary>
		/// Returns the name of the first field that is neither the object ID nor the geometry. It
		/// throws ArgumentException when the layer has only such fields.
		/// </summary>
		protected static string GetDummyIdField(Shared.ILayerReference layer)
		{
			ESRI.ArcGIS.Geodatabase.IFields fields = layer.GetFeatureClass().Fields;
			for (int i = 0; i < fields.FieldCount; i++)
			{
				ESRI.ArcGIS.Geodatabase.IField field = fields.get_Field(i);
				if (field.Type != ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeOID && field.Type != ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeGeometry)
				{
					return field.Name;
				}
			}
			throw new ArgumentException("No suited fields found in the layer");
		}
	}
}
