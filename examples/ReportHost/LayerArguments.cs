// Host helpers shared by the report builder commands: templates and layers from files, and the
// filling of report tables that the hosting application does between CreateReportFolder and
// BuildReport.
using System;
using System.IO;
using BAInterfaces;
using dalraRa.BACommon;
using dalraRa.Common;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ReportHost
{
	internal static class LayerArguments
	{
		/// <summary>The feature class of a shapefile (the path with or without .shp).</summary>
		public static IFeatureClass OpenFeatureClass(string path)
		{
			string full = Path.GetFullPath(path);
			var workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(Path.GetDirectoryName(full), 0);
			return workspace.OpenFeatureClass(Path.GetFileNameWithoutExtension(full));
		}

		/// <summary>
		/// Init of the builder on the template folder; a folder that holds no readable template
		/// stops the command before anything is written.
		/// </summary>
		public static void Init(IReportBuilder builder, string templateFolder)
		{
			builder.Init(Path.GetFullPath(templateFolder));
			if (builder.ReportTemplateMetadata == null)
			{
				throw new InvalidDataException(templateFolder + ": " + new BAGPException(esriBACommonExceptions.IDS_EXCEPTION_INCORRECT_TEMPLATE_STRUCTURE).Message);
			}
		}

		/// <summary>A layer over the shapefile, named after it.</summary>
		public static IFeatureLayer OpenLayer(string path)
		{
			return new FeatureLayerClass { FeatureClass = OpenFeatureClass(path) };
		}

		/// <summary>The formats given, as the builders take them.</summary>
		public static IStringArray Formats(string[] formats)
		{
			IStringArray result = new StrArrayClass();
			foreach (string format in formats)
			{
				result.Add(format);
			}
			return result;
		}

		/// <summary>
		/// Fills every data table of the builder's report with one row per feature of the layer:
		/// each field takes the value of the layer's field that it maps to.
		/// </summary>
		public static void FillReportTables(IReportBuilder builder, IFeatureClass layer)
		{
			IReportTableInfos tables = builder.ReportTemplateMetadata.DataTableInfos;
			for (int i = 0; i < tables.Count; i++)
			{
				IReportTableInfo info = tables[i];
				ITable table = builder.GetDataTable(info.Name);
				ICursor insert = table.Insert(true);
				IRowBuffer buffer = table.CreateRowBuffer();
				IFeatureCursor features = layer.Search(null, false);
				for (IFeature feature = features.NextFeature(); feature != null; feature = features.NextFeature())
				{
					foreach (IReportFieldInfo field in info.Fields)
					{
						int source = layer.FindField(field.MapTo ?? field.Name);
						buffer.set_Value(field.FieldIndex, source < 0 ? null : feature.get_Value(source));
					}
					insert.InsertRow(buffer);
				}
				insert.Flush();
			}
		}
	}
}
