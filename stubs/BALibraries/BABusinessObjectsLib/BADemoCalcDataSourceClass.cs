// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README): the
// small areas that values are computed from (a feature class of the dataset) and the variables
// asked for. A variable is the BDS summarization of its name (the .bds beside the small areas'
// shapefile), whose FieldName, SummaryType and WeightField say how to read it; a name that the
// BDS lacks but the feature class has as a field is summed; other names are left out.
using System;
using System.Collections.Generic;
using System.IO;
using BDSLib;
using ESRI.ArcGIS.Geodatabase;

namespace BABusinessObjectsLib
{
	public class BADemoCalcDataSourceClass : BADemoCalcDataSource
	{
		/// <summary>The small areas.</summary>
		internal IFeatureClass FeatureClass { get; private set; }

		/// <summary>The variables: their summarizations, whose FieldName is the field of the small areas.</summary>
		internal List<BDSSummarization> Variables { get; private set; }

		public void Init(object dataset, object dataQuery, IFields fields, IFeatureClass featureClass)
		{
			FeatureClass = featureClass;
			Variables = new List<BDSSummarization>();
			IBDSSummarizations bds = ReadBds(featureClass);
			for (int i = 0; i < fields.FieldCount; i++)
			{
				string name = fields.get_Field(i).Name;
				var summarization = bds == null ? null : bds.GetSum(name) as BDSSummarization;
				if (summarization == null && featureClass.FindField(name) >= 0)
					summarization = new BDSSummarizationClass { Name = name, Alias = name, FieldName = name };
				if (summarization != null && string.IsNullOrEmpty(summarization.SummarizationScript))
					Variables.Add(summarization);
			}
		}

		/// <summary>The variables of the .bds file beside the feature class's shapefile; null without one.</summary>
		private static IBDSSummarizations ReadBds(IFeatureClass featureClass)
		{
			var dataset = featureClass as IDataset;
			string path = dataset == null ? null : Path.Combine(dataset.Workspace.PathName, dataset.Name + ".bds");
			if (path == null || !File.Exists(path))
				return null;
			return ((IBDSReader)new BDSReaderProviderClass().GetBDSReader2(path, true)).Summarizations;
		}
	}
}
