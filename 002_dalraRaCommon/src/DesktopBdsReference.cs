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

		private string m_bdsFile;

		/// <summary>The BDS file; unless set, the one beside the feature class (a reference made from a data layer).</summary>
		public string BdsFile
		{
			get { return m_bdsFile ?? (m_featureClass == null ? null : Utilities.GetBDSPath(m_featureClass)); }
			set { m_bdsFile = value; }
		}

		public IBdsHierarchyReference Hierarchy { get; set; }

		public ScriptLanguage ScriptLanguage { get; set; }

		private ESRI.ArcGIS.Geodatabase.IFeatureClass m_featureClass;

		/// <summary>The small areas of the BDS, as a feature class: the shapefile of the BDS file's name beside it, unless set.</summary>
		public ESRI.ArcGIS.Geodatabase.IFeatureClass FeatureClass
		{
			get
			{
				if (m_featureClass == null)
				{
					var workspace = (ESRI.ArcGIS.Geodatabase.IFeatureWorkspace)new ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass()
						.OpenFromFile(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(BdsFile)), 0);
					m_featureClass = workspace.OpenFeatureClass(System.IO.Path.GetFileNameWithoutExtension(BdsFile));
				}
				return m_featureClass;
			}
			set { m_featureClass = value; }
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

		/// <summary>
		/// The dataset and layer IDs of a reference text "datasetID.layerID"; a text without a dot is
		/// a layer of the current dataset.
		/// </summary>
		public static void GetDatasetIdAndLayerID(string text, out string datasetID, out string layerID)
		{
			int dot = (text ?? "").IndexOf('.');
			datasetID = dot < 0 ? DatasetUtilities.CurrentDatasetID : text.Substring(0, dot);
			layerID = dot < 0 ? text : text.Substring(dot + 1);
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
