// query <datasets.xml> <datasetID> <layerID> [featureclass|table|path]
// The host's part for DataQuery: the dataset manager reads the catalogue that the settings file
// holds, the application works with the dataset given, and a DataQuery created as the product's
// code creates it opens the layer; the command prints the name, field names and row count of what
// it opened (or the layer's full path).
using System;
using System.IO;
using BADatasetsManagerLib;
using dalraRa.Common;
using ESRI.ArcGIS.Geodatabase;

namespace ReportHost
{
	internal static class QueryCommand
	{
		public static int Run(string[] args)
		{
			if (args.Length < 3 || args.Length > 4)
			{
				Console.Error.WriteLine("usage: ReportHost query <datasets.xml> <datasetID> <layerID> [featureclass|table|path]");
				return 2;
			}
			string datasetID = args[1], layerID = args[2];
			Environment.SetEnvironmentVariable(DSManagerClass.SettingsVariable, Path.GetFullPath(args[0]));
			BAPropertiesUtilities.SetCurrDatasetID(datasetID);
			IDataQuery query = DatasetUtilities.GetBADataQuery();
			try
			{
				switch (args.Length > 3 ? args[3] : "featureclass")
				{
					case "path":
						string path = query.get_FullPath(layerID, datasetID);
						Console.WriteLine(string.IsNullOrEmpty(path) ? "no file for layer " + layerID : path);
						return string.IsNullOrEmpty(path) ? 1 : 0;
					case "table":
						ITable table = query.get_Table(layerID, datasetID);
						if (table == null)
							break;
						ICursor rows = table.Search(null, false);
						return Print((IDataset)table, table.Fields, () => rows.NextRow());
					case "featureclass":
						IFeatureClass featureClass = query.get_FeatureClass(layerID, datasetID);
						if (featureClass == null)
							break;
						IFeatureCursor features = featureClass.Search(null, false);
						return Print((IDataset)featureClass, featureClass.Fields, () => features.NextFeature());
					default:
						Console.Error.WriteLine("unknown kind " + args[3] + ": featureclass, table or path");
						return 2;
				}
				Console.WriteLine("layer " + layerID + " of dataset " + datasetID + ": nothing opened");
				return 1;
			}
			catch (Exception ex)
			{
				for (Exception e = ex; e != null; e = e.InnerException)
					Console.Error.WriteLine(e.GetType().Name + ": " + e.Message);
				return 1;
			}
		}

		private static int Print(IDataset dataset, IFields fields, Func<object> next)
		{
			var names = new string[fields.FieldCount];
			for (int i = 0; i < names.Length; i++)
				names[i] = fields.get_Field(i).Name;
			int count = 0;
			while (next() != null)
				count++;
			Console.WriteLine("name:   " + dataset.Name);
			Console.WriteLine("fields: " + string.Join(", ", names));
			Console.WriteLine("rows:   " + count);
			return 0;
		}
	}
}
