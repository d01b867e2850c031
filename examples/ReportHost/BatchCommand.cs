// The "batch" command: does the hosting application's part for batch reports through
// BABatchReportsBuilder: every template for every boundary, data from the data layer.
using System;
using System.Collections.Generic;
using System.IO;
using BADatasetsManagerLib;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ReportHost
{
	internal static class BatchCommand
	{
		/// <summary>
		/// The dictionary uses the default ordinal comparer, so a layout word with different case,
		/// such as "Single", is not found and the usage text is printed.
		/// </summary>
		private static readonly Dictionary<string, esriBAReportFrameworkOutputType> Layouts = new Dictionary<string, esriBAReportFrameworkOutputType>
		{
			{ "individual", esriBAReportFrameworkOutputType.INDIVIDUAL_REPORT_FILES },
			{ "single", esriBAReportFrameworkOutputType.SINGLE_REPORT_FILE },
			{ "by-type", esriBAReportFrameworkOutputType.STITCHED_REPORT_FILES_BY_REPORT_TYPE },
			{ "by-boundary", esriBAReportFrameworkOutputType.STITCHED_REPORT_FILES_BY_BOUNDARY },
		};

		/// <summary>
		/// batch &lt;datasets.xml&gt; &lt;dataset ID&gt; &lt;boundary layer .shp&gt; &lt;data layer .shp&gt; &lt;output folder&gt;
		///       &lt;individual|single|by-type|by-boundary&gt; &lt;format&gt;[,&lt;format&gt;...] &lt;template folder&gt; ...
		/// </summary>
		public static int Run(string[] args)
		{
			esriBAReportFrameworkOutputType layout;
			// Eight is the minimum count: seven fixed arguments plus at least one template folder.
			// Testing Length first keeps args[5] in range.
			if (args.Length < 8 || !Layouts.TryGetValue(args[5], out layout))
			{
				Console.Error.WriteLine("usage: ReportHost batch <datasets.xml> <dataset ID> <boundary layer .shp> <data layer .shp> <output folder> <individual|single|by-type|by-boundary> <format>[,<format>...] <template folder> ...");
				return 2;
			}
			// The datasets path is made absolute and set before the builder is created, so a later
			// change of working directory does not affect it.
			Environment.SetEnvironmentVariable(DSManagerClass.SettingsVariable, Path.GetFullPath(args[0]));
			BAPropertiesUtilities.SetCurrDatasetID(args[1]);
			IStringArray templates = new StrArrayClass();
			// Every argument from the eighth on is a template folder. For example, 10 arguments
			// give three templates.
			for (int i = 7; i < args.Length; i++)
			{
				templates.Add(Path.GetFullPath(args[i]));
			}
			var builder = new BABatchReportsBuilder
			{
				BoundaryInfos = Boundaries(LayerArguments.OpenFeatureClass(args[2])),
				DataFeatureClass = LayerArguments.OpenFeatureClass(args[3]),
				ReportTemplates = templates,
				OutputFolder = Path.GetFullPath(args[4]),
				OutputType = layout,
				ReportFormats = args[6].Split(',')
			};
			// This does nothing if the folder already exists.
			Directory.CreateDirectory(builder.OutputFolder);
			// Build returns the paths of the files it wrote, and the loop prints one line for
			// each.
			IStringArray reports = builder.Build();
			for (int i = 0; i < reports.Count; i++)
			{
				Console.WriteLine("wrote " + reports.get_Element(i));
			}
			return 0;
		}

		/// <summary>
		/// The boundaries as the host passes them: one per store of a trade-area layer (a layer
		/// named after the store, its rings selected), else the whole layer.
		/// </summary>
		private static IBoundaryInfoCollection Boundaries(IFeatureClass layer)
		{
			var boundaries = new BoundaryInfoCollection();
			// FindField returns -1 for a missing field. Without STORE_ID, every feature falls into
			// a single boundary keyed by the dataset's name.
			int store = layer.FindField("STORE_ID");
			int name = layer.FindField("STORE_NAME");
			var layers = new Dictionary<string, FeatureLayerClass>();
			IFeatureCursor features = layer.Search(null, false);
			for (IFeature feature = features.NextFeature(); feature != null; feature = features.NextFeature())
			{
				// Example: features whose STORE_ID values are 1, 1 and 2 give the keys "1" and
				// "2", and so two boundaries. The boundaries follow the order in which each key
				// first appears.
				string key = store < 0 ? ((IDataset)layer).Name : Convert.ToString(feature.get_Value(store));
				FeatureLayerClass storeLayer;
				if (!layers.TryGetValue(key, out storeLayer))
				{
					// Each store's layer shares the same feature class. Its name is taken from the
					// STORE_NAME of the first feature seen for that store, or is the key when the
					// field is missing.
					layers.Add(key, storeLayer = new FeatureLayerClass { FeatureClass = layer, Name = name < 0 ? key : Convert.ToString(feature.get_Value(name)) });
					boundaries.Add(new BoundaryInfo
					{
						Layer = storeLayer,
						UseSelectedFeatures = store >= 0,
						SummarizationOptions = esriBAReportSummarizationOptions.esriBAReportSummarizationOptionsIndividualFeatures,
						AreaIDField = "AREA_ID",
						AreaDescField = "AREA_DESC",
						StoreIDField = store < 0 ? "" : "STORE_ID",
						RingIDField = layer.FindField("RING") < 0 ? "" : "RING",
						StoreNameField = name < 0 ? "" : "STORE_NAME"
					});
				}
				// Each feature's OID joins the selection of its store's layer, so all of a store's
				// rings end up selected together. Without STORE_ID the selection holds every
				// feature, but UseSelectedFeatures is false.
				storeLayer.SelectionSet.Add(feature.OID);
			}
			return boundaries;
		}
	}
}
