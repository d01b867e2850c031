using System;
using System.Diagnostics;
using System.Linq;
using BABusinessObjectsLib;
using BACommonInterfacesLib;
using BDSLib;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Interop.TerritoryDesign;
using BADatasetsManagerLib;

namespace dalraRa.Common
{
	/// <summary>
	/// Helpers for the host application
	/// </summary>
	public static class Utilities
	{
		/// <summary>
		/// Handle of the host application's main window, the parent of any window that a COM call
		/// opens; 0 when the process has no main window
		/// </summary>
		public static int GetApplicationHWHD()
		{
			return Process.GetCurrentProcess().MainWindowHandle.ToInt32();
		}

		/// <summary>
		/// The host application object; null, because the product runs here outside the desktop
		/// application
		/// </summary>
		public static object GetApplicationObject()
		{
			return null;
		}

		/// <summary>
		/// The map document open in the host application; null outside the desktop application
		/// </summary>
		public static object GetMxDocumentObject()
		{
			return null;
		}

		/// <summary>The focus map of the host's open document; null outside the desktop application.</summary>
		public static IMap GetDocumentFocusMap()
		{
			return GetDocumentFocusMap(GetMxDocumentObject());
		}

		/// <summary>The focus map of the document; null for no document.</summary>
		public static IMap GetDocumentFocusMap(object document)
		{
			if (document == null)
			{
				return null;
			}
			throw new NotSupportedException("Map documents of the host application are not available here.");
		}

		/// <summary>The active view of the document; null for no document.</summary>
		public static IActiveView GetDocumentActiveView(object document)
		{
			if (document == null)
			{
				return null;
			}
			throw new NotSupportedException("Map documents of the host application are not available here.");
		}

		public static void SetDocumentActiveView(object document, IActiveView activeView)
		{
			throw new NotSupportedException("Map documents of the host application are not available here.");
		}

		/// <summary>The map of the host's default document; null outside the desktop application.</summary>
		public static IMap GetMapFromDefaultMXD()
		{
			return null;
		}

		/// <summary>True when map images switch to a projection of their own extent (global property UpdateSpatialReference).</summary>
		public static bool IsBA9UpdateSR()
		{
			return string.Equals(GlobalProperties.Get("UpdateSpatialReference", "false"), "true", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>True when reports leave values that the data withholds empty instead of showing N/A (global property DontShowNaInReports).</summary>
		public static bool DontShowNaInReports
		{
			get { return string.Equals(GlobalProperties.Get("DontShowNaInReports", "false"), "true", StringComparison.OrdinalIgnoreCase); }
		}

		/// <summary>The folder of the report templates: the global property ReportTemplatesFolder, else ReportTemplates in the user's documents.</summary>
		public static string GetReportTemplatesFolderPath()
		{
			return GlobalProperties.Get("ReportTemplatesFolder",
				System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ReportTemplates"));
		}

		/// <summary>The names in a list of used fields, separated by ';', ',' or blanks.</summary>
		public static string[] SplitUsedFields(this string usedFields)
		{
			return (usedFields ?? "").Split(new[] { ';', ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// A cursor over the features of a feature layer or feature class that the filter keeps; of
		/// a layer's selected features only, when selectedOnly is set.
		/// </summary>
		public static IFeatureCursor GetFeatureCursor(IDataset dataset, bool selectedOnly, IQueryFilter filter)
		{
			var layer = dataset as IFeatureLayer;
			if (layer != null && selectedOnly)
			{
				ICursor cursor;
				((IFeatureSelection)layer).SelectionSet.Search(filter, false, out cursor);
				return (IFeatureCursor)cursor;
			}
			IFeatureClass featureClass = layer != null ? layer.FeatureClass : (IFeatureClass)dataset;
			return featureClass.Search(filter, false);
		}

		/// <summary>
		/// Limits the filter to the analysis extent of the product (GetBAExtension); the filter is
		/// left as it is when none is set.
		/// </summary>
		public static void ApplySAGeometryFilter(ISpatialFilter filter, IFeatureClass featureClass)
		{
			ApplySAGeometryFilter(filter, featureClass, GetBAExtension().AnalysisExtent);
		}

		/// <summary>
		/// Limits the filter to the features of the class that intersect the geometry; the geometry
		/// is moved into the class's coordinate system. A null filter, class or geometry changes nothing.
		/// </summary>
		public static void ApplySAGeometryFilter(ISpatialFilter filter, IFeatureClass featureClass, IGeometry extent)
		{
			if (filter == null || featureClass == null || extent == null)
			{
				return;
			}
			var geoDataset = featureClass as IGeoDataset;
			if (geoDataset != null)
			{
				extent.Project(geoDataset.SpatialReference);
			}
			filter.Geometry = extent;
			filter.GeometryField = featureClass.ShapeFieldName;
			filter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
		}

		/// <summary>
		/// A filter of the features of the class that intersect the geometry (all features for a
		/// null geometry), fetching the fields given.
		/// </summary>
		public static IQueryFilter CreateSAGeometryFilter(IFeatureClass featureClass, string[] subFields, IGeometry geometry)
		{
			IQueryFilter filter = new QueryFilterClass();
			if (geometry != null)
			{
				var spatialFilter = new SpatialFilterClass();
				ApplySAGeometryFilter(spatialFilter, featureClass, geometry);
				filter = spatialFilter;
			}
			filter.SubFields = string.Join(",", subFields);
			return filter;
		}

		/// <summary>The territory-design extension of a layer, or null when it has none.</summary>
		public static ITDLayer GetTerritoryLayerExtension(ILayer layer)
		{
			var extensions = layer as ILayerExtensions;
			if (extensions == null)
			{
				return null;
			}
			for (int i = 0; i < extensions.ExtensionCount; i++)
			{
				var tdLayer = extensions.get_Extension(i) as ITDLayer;
				if (tdLayer != null)
				{
					return tdLayer;
				}
			}
			return null;
		}

		/// <summary>The territory-design extension of a group layer, or null when it has none.</summary>
		public static ITDLayer GetTerritoryLayerExtension(IGroupLayer layer)
		{
			return GetTerritoryLayerExtension(layer as ILayer);
		}

		/// <summary>The product's extension of the host application.</summary>
		public static BAInterfaces.IBAExtension GetBAExtension()
		{
			return new BAExtension();
		}

		/// <summary>
		/// The product's settings in the host application: the analysis extent is the global
		/// property AnalysisExtent ("xmin ymin xmax ymax"), null when it is not set.
		/// </summary>
		private class BAExtension : BAInterfaces.IBAExtension
		{
			public IGeometry AnalysisExtent
			{
				get
				{
					string[] extent = GlobalProperties.Get("AnalysisExtent", "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (extent.Length != 4)
					{
						return null;
					}
					double[] c = extent.Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
					var envelope = new EnvelopeClass();
					envelope.PutCoords(c[0], c[1], c[2], c[3]);
					return envelope;
				}
			}
		}

		/// <summary>True when the feature class has a BDS: a .bds file of its name beside it.</summary>
		public static bool IsFeatureClassBDS(IFeatureClass featureClass)
		{
			return GetBDSPath(featureClass) != null;
		}

		/// <summary>True when the feature class is a BDS in a data folder of the current dataset.</summary>
		public static bool FeatureClassIsStandardBDS(this IFeatureClass featureClass)
		{
			string path = GetBDSPath(featureClass);
			return path != null && DatasetUtilities.DemographyDataDirs.Any(dir => path.IndexOf(dir, StringComparison.OrdinalIgnoreCase) >= 0);
		}

		/// <summary>The reader of the feature class's BDS; null when it has none.</summary>
		public static IBDSReader GetBDSReader(this IFeatureClass featureClass)
		{
			string path = GetBDSPath(featureClass);
			return path == null ? null : (IBDSReader)new BDSReaderProviderClass().GetBDSReader2(path, true);
		}

		/// <summary>The .bds file of the feature class (its name, beside it); null when there is none.</summary>
		public static string GetBDSPath(IFeatureClass featureClass)
		{
			var dataset = featureClass as IDataset;
			if (dataset == null || dataset.Workspace == null)
			{
				return null;
			}
			string path = System.IO.Path.Combine(dataset.Workspace.PathName, dataset.Name + ".bds");
			return System.IO.File.Exists(path) ? path : null;
		}

		/// <summary>The geography levels of the BDS file; null when it lists none.</summary>
		public static IBDSHierarchy GetBDSHierarchy(string bdsPath)
		{
			return ((IBDSReader2)new BDSReaderProviderClass().GetBDSReader2(bdsPath, true)).Hierarchy;
		}

		/// <summary>The finest geography level of the feature class's BDS; null when the BDS lists no levels.</summary>
		public static IFeatureClass GetFirstLayerInHierarchy(IFeatureClass featureClass)
		{
			var reader = GetBDSReader(featureClass) as IBDSReader2;
			if (reader == null || reader.Hierarchy == null || reader.Hierarchy.GeographyLevelCount == 0)
			{
				return null;
			}
			string folder = System.IO.Path.GetDirectoryName(reader.Hierarchy.FileName);
			string file = System.IO.Path.Combine(folder, reader.Hierarchy.get_GeographyLevel(0).FileName);
			var workspace = (IFeatureWorkspace)new ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass().OpenFromFile(System.IO.Path.GetDirectoryName(file), 0);
			return workspace.OpenFeatureClass(System.IO.Path.GetFileNameWithoutExtension(file));
		}

		/// <summary>
		/// The standard-geography layer of the dataset when its BDS holds every field; else another
		/// BDS of the dataset's data folders of the same standard geography (StandardLayer) that does;
		/// else null.
		/// </summary>
		public static IFeatureClass GetStandardBdsOrCompatible(IDataQuery dataQuery, string layerID, string datasetID, System.Collections.Generic.IEnumerable<string> fields)
		{
			IFeatureClass layer = dataQuery.get_FeatureClass(layerID, datasetID);
			if (layer != null && HoldsFields(GetBDSReader(layer), fields))
			{
				return layer;
			}
			foreach (string folder in DatasetUtilities.GetDemographyDataDirs(datasetID).Where(System.IO.Directory.Exists))
			{
				foreach (string bds in System.IO.Directory.GetFiles(folder, "*.bds"))
				{
					var reader = (IBDSReader)new BDSReaderProviderClass().GetBDSReader2(bds, true);
					string shapefile = System.IO.Path.ChangeExtension(bds, ".shp");
					if (string.Equals(reader.StandardLayerDatasetID, layerID, StringComparison.OrdinalIgnoreCase) && HoldsFields(reader, fields) && System.IO.File.Exists(shapefile))
					{
						var workspace = (IFeatureWorkspace)new ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
						return workspace.OpenFeatureClass(System.IO.Path.GetFileNameWithoutExtension(shapefile));
					}
				}
			}
			return null;
		}

		private static bool HoldsFields(IBDSReader reader, System.Collections.Generic.IEnumerable<string> fields)
		{
			return reader != null && fields.All(f => reader.Summarizations.FindSummarization(f) >= 0);
		}

		/// <summary>The standard-geography metadata of the feature class (StdGeoLevels in its metadata); null when it has none.</summary>
		public static MetadataValues.StdGeoLevelsMd GetStdGeoMetadata(IFeatureClass featureClass)
		{
			var metadata = featureClass as IMetadata;
			var document = metadata == null ? null : metadata.Metadata as XmlPropertySetClass;
			var element = document == null ? null : document.Root.Element("StdGeoLevels");
			return element == null ? null : new MetadataValues.StdGeoLevelsMd(element);
		}

		/// <summary>Travel distances and times need a road network, which is not available here.</summary>
		public static void InitNetwork(LocatorAnalysisClass function)
		{
			throw new NotSupportedException("No road network is available here: the locator measures straight-line distances only.");
		}

		/// <summary>
		/// The repository workspace that the application works in (the global property
		/// RepositoryWorkspace, default "Default"); null when the repository has no such folder.
		/// </summary>
		public static IBARepository GetRepository()
		{
			string path = System.IO.Path.Combine(DataAccess.Repository2.Root, GlobalProperties.Get("RepositoryWorkspace", "Default"));
			return System.IO.Directory.Exists(path) ? new DataAccess.RepositoryWorkspace(path) : null;
		}

		/// <summary>The project that the application works with, or null when there is no repository.</summary>
		public static IBAProject GetActiveProject()
		{
			IBARepository repository = GetRepository();
			return repository == null ? null : repository.GetProject(GetProjectProperty(GetApplicationObject()));
		}

		/// <summary>
		/// The name of the application's project: the global property ActiveProject (default
		/// "Default Project"), as no application object is here.
		/// </summary>
		public static string GetProjectProperty(object application)
		{
			return GlobalProperties.Get("ActiveProject", "Default Project");
		}
	}
}
