using System;
using dalraRa.Shared;

namespace dalraRa.Common
{
	/// <summary>
	/// A BDS on this computer: its file and its name. Two references to the same file are equal.
	/// </summary>
	public class DesktopBdsReference : IBdsReference
	{
		public string Text { get; set; }

		public string BdsFile { get; set; }

		public IBdsHierarchyReference Hierarchy { get; set; }

		public ScriptLanguage ScriptLanguage { get; set; }

		/// <summary>The small areas of the BDS, as a feature class.</summary>
		public ESRI.ArcGIS.Geodatabase.IFeatureClass FeatureClass
		{
			get { throw new NotImplementedException("BDS small areas come with the report calculators."); }
			set { throw new NotImplementedException("BDS small areas come with the report calculators."); }
		}

		/// <summary>The variables of the BDS file.</summary>
		public BDSSummarizationCollection Summarizations
		{
			get
			{
				var reader = (BDSLib.IBDSReader)((BDSLib.IBDSReaderProvider2)new BDSLib.BDSReaderProviderClass()).GetBDSReader2(BdsFile, true);
				return new BDSSummarizationCollection(reader.Summarizations);
			}
		}

		/// <summary>The dataset and layer IDs of a reference text "datasetID.layerID".</summary>
		public static void GetDatasetIdAndLayerID(string text, out string datasetID, out string layerID)
		{
			throw new NotImplementedException("BDS small areas come with the report calculators.");
		}

		public override bool Equals(object obj)
		{
			var other = obj as DesktopBdsReference;
			return other != null && string.Equals(other.BdsFile, BdsFile, StringComparison.OrdinalIgnoreCase)
				&& other.Text == Text;
		}

		public override int GetHashCode()
		{
			return (BdsFile ?? "").ToLowerInvariant().GetHashCode();
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
