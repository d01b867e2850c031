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
		/// Limits the filter to the analysis extent of the product: the global property
		/// AnalysisExtent ("xmin ymin xmax ymax"); the filter is left as it is when none is set.
		/// </summary>
		public static void ApplySAGeometryFilter(ISpatialFilter filter, IFeatureClass featureClass)
		{
			string[] extent = GlobalProperties.Get("AnalysisExtent", "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (extent.Length == 4)
			{
				double[] c = extent.Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
				var envelope = new EnvelopeClass();
				envelope.PutCoords(c[0], c[1], c[2], c[3]);
				ApplySAGeometryFilter(filter, featureClass, envelope);
			}
		}

		/// <summary>Limits the filter to the geometry given.</summary>
		public static void ApplySAGeometryFilter(ISpatialFilter filter, IFeatureClass featureClass, IGeometry extent)
		{
			throw new NotImplementedException("The analysis extent comes with the report calculators.");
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
			throw new NotSupportedException("The host application's extensions are not available here.");
		}

		public static bool IsFeatureClassBDS(IFeatureClass featureClass)
		{
			throw new NotImplementedException("BDS data comes with the report calculators.");
		}

		public static bool FeatureClassIsStandardBDS(this IFeatureClass featureClass)
		{
			throw new NotImplementedException("BDS data comes with the report calculators.");
		}

		public static IBDSReader GetBDSReader(this IFeatureClass featureClass)
		{
			throw new NotImplementedException("BDS data comes with the report calculators.");
		}

		public static string GetBDSPath(IFeatureClass featureClass)
		{
			throw new NotImplementedException("BDS data comes with the report calculators.");
		}

		public static IBDSHierarchy GetBDSHierarchy(string bdsPath)
		{
			throw new NotImplementedException("BDS data comes with the report calculators.");
		}

		public static IFeatureClass GetFirstLayerInHierarchy(IFeatureClass featureClass)
		{
			throw new NotImplementedException("BDS data comes with the report calculators.");
		}

		public static IFeatureClass GetStandardBdsOrCompatible(IDataQuery dataQuery, string layerID, string datasetID, System.Collections.Generic.IEnumerable<string> fields)
		{
			throw new NotImplementedException("Standard geographies come with the report calculators.");
		}

		public static MetadataValues.StdGeoLevelsMd GetStdGeoMetadata(IFeatureClass featureClass)
		{
			throw new NotImplementedException("Standard geographies come with the report calculators.");
		}

		public static void InitNetwork(LocatorAnalysisClass function)
		{
			throw new NotImplementedException("Road networks come with the report calculators.");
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
