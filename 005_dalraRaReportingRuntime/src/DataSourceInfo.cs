using System;
using System.Collections.Generic;
using BABusinessObjectsLib;
using BDSLib;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Common;
using static dalraRa.Common.MetadataValues;

namespace dalraRa.ReportingRuntime
{
	/// <summary>
	/// Holds data source metadata and objects
	/// </summary>
	public class DataSourceInfo
	{
		/// <summary>
		/// Creates the calcualted data sugmmarizations and Geo Summarizations of boundaries associated with an analysis
		/// </summary>
		/// <param name="bdsFC"></param>
		/// <param name="overlayFC"></param>
		/// <param name="selectedSummarizations">The summarizations that a report's input variables need.  This can include
		/// both Geo Summarization (used by the #GeoSumm() function in Analysis Variables) and Calculated summarizationss</param>
		/// <param name="trackCancel"></param>
		/// <returns></returns>
		public static DataSourceInfo Prepare(IFeatureClass bdsFC, IFeatureClass overlayFC, List<string> selectedSummarizations, ITrackCancel trackCancel)
		{
			// Starts with the BDS feature class as the calc target; it is swapped for a local
			// standard geography level only when one is found below.
			DataSourceInfo dataSourceInfo = new DataSourceInfo();
            dataSourceInfo.stdGeoMetadata = ReportFrameworkUtilities.GetStdGeoMetadata(overlayFC);
			dataSourceInfo.stdGeoFC = bdsFC;
			dataSourceInfo.isStdGeoLevelArea = false;

			// A set, so duplicate summarization names in the input collapse to one entry.
			dataSourceInfo.standardFields = new HashSet<string>();
			dataSourceInfo.standardFields.UnionWith(selectedSummarizations);

			// if the BDS was built using an StdGeoLevel that is present in the current BA dataset, open it up and use it
			// as the target feature class
			if (dataSourceInfo.stdGeoMetadata !=null && dataSourceInfo.stdGeoMetadata.IsLocal)
			{
				IFeatureClass stdGeoFC = Utilities.GetStandardBdsOrCompatible(DatasetUtilities.GetBADataQuery(),
					dataSourceInfo.stdGeoMetadata.DSLayerID, DatasetUtilities.CurrentDatasetID, selectedSummarizations);
			
				// If no compatible layer is found, the BDS feature class stays the target and the
				// area is not treated as a standard level.
				if ( stdGeoFC != null )
				{
					dataSourceInfo.stdGeoFC = stdGeoFC;
					dataSourceInfo.isStdGeoLevelArea = true;
				}
			}

			IBDSReader2 bdsReader = Utilities.GetBDSReader(bdsFC) as IBDSReader2;

			// Built against whichever feature class was picked above, so it must run after the
			// standard geography lookup.
			BADemoCalcDataSource dataSource = CreateDemoCalcDataSource(dataSourceInfo.stdGeoFC, bdsReader, selectedSummarizations);

			dataSourceInfo.methodSelector = new BADemoCalcMethodSelector();
			dataSourceInfo.methodSelector.Init(dataSource, trackCancel);
			dataSourceInfo.demoCalcMethod = null;
			// if the target geography is a StdGeoLevel, use the StdGeoLevelMethod, which assumes that the spatial calc will be done on 
			// only 1 shape at a time
			if (dataSourceInfo.isStdGeoLevelArea)
			{
				// assume that the number of shapes in the analysis is 1 because the target geography of the BDS
				// are the same shapes that are used for the overlay analysis
				dataSourceInfo.demoCalcMethod = dataSourceInfo.methodSelector.GetMethod(esriBADemoCalcMethods.StdGeoLevelMethod, true);
			}

			// Some StdGeoLevels have EnumIDs (which are indexes into the areas) use those enumIDs to do calc for higher performance.
			// only try to use the special method if the metadata version is >= 9.2
			dataSourceInfo.baEnumIDs = null;
			// Both stay null unless every condition below holds, so callers must check for null
			// before using the EnumID fast path.
			dataSourceInfo.baStdGeoMethod = null;
			
			// Version compares numerically by component, so "10.0" counts as newer than "9.2",
			// which a string compare would get wrong.
			if (dataSourceInfo.stdGeoMetadata != null
				&& dataSourceInfo.isStdGeoLevelArea
				&& !string.IsNullOrEmpty(dataSourceInfo.stdGeoMetadata.MetadataVersion)
				&& new Version(dataSourceInfo.stdGeoMetadata.MetadataVersion) >= new Version("9.2"))
			{
				dataSourceInfo.baEnumIDs = new BAEnumIDs();
				// The cast gives null when the method is not a standard-level method, for example
				// when GetMethod returned none.
				dataSourceInfo.baStdGeoMethod = dataSourceInfo.demoCalcMethod as IBAStdGeoLevelBasedAreasMethod;
			}

			DemoCalcSettings demoCalcSettings = new DemoCalcSettings();
			// Built once per analysis and reused for every calc call instead of being rebuilt per
			// area.
			dataSourceInfo.demoCalcProps = demoCalcSettings.GetPropertySet(bdsReader.Hierarchy);

			return dataSourceInfo;
		}

		/// <summary>
		/// Adds a field only for BDS summarizations that were also selected, in BDS order. Selected
		/// names the BDS lacks are dropped, and a name repeated in the BDS would add a duplicate
		/// field.
		/// </summary>
		static BADemoCalcDataSource CreateDemoCalcDataSource(IFeatureClass demoFC, BDSLib.IBDSReader bdsReader, List<string> selectedSummarizations)
		{
			IFieldsEdit fieldEdit = new FieldsClass();
			for (int i = 0; i < bdsReader.Summarizations.Count; i++)
			{
				string name = bdsReader.Summarizations.GetSum(i).Name;
				// Exact, case-sensitive match against the selected names.
				int j = selectedSummarizations.IndexOf(name);
				if (j < 0)
					continue;

				IFieldEdit fe = new FieldClass();
				fe.Name = selectedSummarizations[j];
				fieldEdit.AddField(fe);
			}

			BADemoCalcDataSource dataSource = new BADemoCalcDataSource();
			dataSource.Init( DatasetUtilities.CurrentDataset, DatasetUtilities.GetBADataQuery(), 
					fieldEdit, demoFC);

			return dataSource;
		}

		/// <summary>
		/// This is the standard boundary area overlay demographic calculator - AKA the DemoCalcMethod
		/// </summary>
		public IBADemoCalcMethod demoCalcMethod;

		public IBADemoCalcMethodSelector methodSelector;

		/// <summary>
		/// True if the target boundary is "standard"
		/// </summary>
		public bool isStdGeoLevelArea;
		public IBAStdGeoLevelBasedAreasMethod baStdGeoMethod;
		public IBAEnumIDs baEnumIDs;

		/// <summary>
		/// Get the current BA-Standard teography from the current BA Data
		/// </summary>
		public IFeatureClass stdGeoFC;

		/// <summary>
		/// metadata reader that describes the metadata source, OID fieldname, overlay fc, etc.
		/// </summary>
		public StdGeoLevelsMd stdGeoMetadata;

		/// <summary>
		/// PropertySet to pass into calc  - reused over and over again so create once to improve performance
		/// </summary>
		public IPropertySet demoCalcProps;

		/// <summary>
		/// This is the list of fields needed to run the report
		/// </summary>
		public HashSet<string> standardFields;
	}
}
