using System;
using System.IO;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.Tests.Reporting;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	/// <summary>
	/// A temporary folder for one test class whose settings file (DALRARA_SETTINGS) is made the
	/// product's; the start's sample templates and layers.
	/// </summary>
	public sealed class RuntimeFolder : IDisposable
	{
		/// <summary>
		/// Tests that change the product's settings or the dataset catalogue run alone, after the
		/// tests that run in parallel.
		/// </summary>
		public const string Collection = "Product settings";

		public readonly string Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "runtime-" + Guid.NewGuid().ToString("N"));
		private readonly string m_settings = Environment.GetEnvironmentVariable(GlobalProperties.SettingsVariable);

		public RuntimeFolder()
		{
			Directory.CreateDirectory(Root);
			Environment.SetEnvironmentVariable(GlobalProperties.SettingsVariable, System.IO.Path.Combine(Root, "settings.xml"));
		}

		public static string Template(string name)
		{
			return System.IO.Path.Combine(ReportFiles.Samples, "templates", name);
		}

		public static string Sample(string file)
		{
			return System.IO.Path.Combine(ReportFiles.Samples, "data", file);
		}

		/// <summary>A layer of the samples' data folder.</summary>
		public static IFeatureClass OpenSample(string name)
		{
			var workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(Sample(""), 0);
			return workspace.OpenFeatureClass(name);
		}

		public string Path(string name)
		{
			return System.IO.Path.Combine(Root, name);
		}

		public static IStringArray Strings(params string[] values)
		{
			IStringArray result = new StrArrayClass();
			foreach (string value in values)
				result.Add(value);
			return result;
		}

		/// <summary>Rows of (name, population) into the table of the sample template "Population Summary".</summary>
		public static void AddAreas(IReportBuilder builder, params object[] namesAndPopulations)
		{
			IReportTableInfo info = builder.ReportTemplateMetadata.GetDataTableByProgName("data");
			ITable table = builder.GetDataTable("data");
			ICursor cursor = table.Insert(true);
			for (int i = 0; i < namesAndPopulations.Length; i += 2)
			{
				IRowBuffer row = table.CreateRowBuffer();
				row.set_Value(info.GetFieldByProgName("NAME").FieldIndex, namesAndPopulations[i]);
				row.set_Value(info.GetFieldByProgName("POP").FieldIndex, namesAndPopulations[i + 1]);
				cursor.InsertRow(row);
			}
			cursor.Flush();
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable(GlobalProperties.SettingsVariable, m_settings);
			if (Directory.Exists(Root))
				Directory.Delete(Root, true);
		}
	}

	[CollectionDefinition(RuntimeFolder.Collection, DisableParallelization = true)]
	public class ProductSettingsCollection
	{
	}
}
