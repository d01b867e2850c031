
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates;
using dalraRa.Shared;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// The data collections of the current dataset and their variables. A data collection is a
	/// template metadata folder DataCollections/&lt;name&gt;/metadata.xml in a data folder of the
	/// dataset; its variables are the fields and calculated fields of its demographic calculators,
	/// named "collection.field" (the other order, "field.collection", is found too).
	/// </summary>
	public static class DataCollectionHelper
	{
		/// <summary>A variable found in a data collection: its collection and the field of its calculator.</summary>
		public struct DCVariableInfo
		{
			public string DataCollectionName;
			public FieldMeta CalculatorField;
		}

		/// <summary>The data collections, by folder name, in the order of the data folders.</summary>
		public static IEnumerable<FusionReportMeta> DataCollections
		{
			get { return Folders().Select(f => Load(f)); }
		}

		/// <summary>The data collection of the name; null when the dataset has none of that name.</summary>
		public static FusionReportMeta GetDataCollection(string name, IBdsService bdsService)
		{
			string folder = Folders().FirstOrDefault(f => string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase));
			return folder == null ? null : Load(folder, bdsService);
		}

		/// <summary>The field part of a variable's name.</summary>
		public static string GetDataCollectionFieldName(string variableName)
		{
			DCVariableInfo? info = FindDataCollectionField(variableName);
			return info.HasValue ? info.Value.CalculatorField.Name : variableName.Substring(variableName.IndexOf('.') + 1);
		}

		/// <summary>The collection and calculator field of a variable "collection.field" or "field.collection"; null when none.</summary>
		public static DCVariableInfo? FindDataCollectionField(string variableName)
		{
			string[] parts = (variableName ?? "").Split(new[] { '.' }, 2);
			if (parts.Length < 2)
			{
				return null;
			}
			foreach (var order in new[] { parts, new[] { parts[1], parts[0] } })
			{
				FusionReportMeta collection = GetDataCollection(order[0], null);
				FieldMeta field = collection == null ? null : Fields(collection).FirstOrDefault(f => string.Equals(f.Name, order[1], StringComparison.OrdinalIgnoreCase));
				if (field != null)
				{
					return new DCVariableInfo { DataCollectionName = Path.GetFileName(Folders().First(f => string.Equals(Path.GetFileName(f), order[0], StringComparison.OrdinalIgnoreCase))), CalculatorField = field };
				}
			}
			return null;
		}

		/// <summary>The variables of all data collections.</summary>
		public static IEnumerable<Variable> GetVariables()
		{
			foreach (string folder in Folders())
			{
				string name = Path.GetFileName(folder);
				foreach (FieldMeta field in Fields(Load(folder)))
				{
					yield return new Variable
					{
						Name = name + "." + field.Name,
						DataCollection = name,
						Alias = field.Alias,
						FieldType = field.Type.HasValue ? ToEsriType(field.Type.Value) : (esriFieldType?)null
					};
				}
			}
		}

		/// <summary>The variables by their names.</summary>
		public static IEnumerable<KeyValuePair<string, Variable>> GetVariablesDict()
		{
			return GetVariables().Select(v => new KeyValuePair<string, Variable>(v.Name, v));
		}

		private static IEnumerable<string> Folders()
		{
			return DatasetUtilities.DemographyDataDirs.Select(d => Path.Combine(d, "DataCollections")).Where(Directory.Exists)
				.SelectMany(d => Directory.GetDirectories(d).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
				.Where(f => File.Exists(Path.Combine(f, "metadata.xml")));
		}

		private static FusionReportMeta Load(string folder, IBdsService bdsService = null)
		{
			return FusionReportMeta.Deserialize(new FileBasedFileContainer(folder), bdsService ?? new DesktopBdsService());
		}

		private static IEnumerable<FieldMeta> Fields(FusionReportMeta collection)
		{
			return collection.Calculators.OfType<DemographicMeta>().SelectMany(d => d.Fields.Concat(d.CalculatedFields));
		}

		private static esriFieldType ToEsriType(DataType type)
		{
			switch (type)
			{
				case DataType.String:
					return esriFieldType.esriFieldTypeString;
				case DataType.Int32:
					return esriFieldType.esriFieldTypeInteger;
				default:
					return esriFieldType.esriFieldTypeDouble;
			}
		}
	}
}
