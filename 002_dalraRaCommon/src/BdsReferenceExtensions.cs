
using System;
using BDSLib;
using dalraRa.Shared;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// The BDS data that a reference names, as the desktop reads it.
	/// </summary>
	public static class BdsReferenceExtensions
	{
		/// <summary>The reference as a desktop reference (the same object when it is one).</summary>
		public static DesktopBdsReference GetDesktopReference(this IBdsReference reference)
		{
			return reference as DesktopBdsReference
				?? new DesktopBdsReference { Text = reference.Text, BdsFile = reference.BdsFile, ScriptLanguage = reference.ScriptLanguage };
		}

		/// <summary>The variables of the referenced BDS file.</summary>
		public static BDSSummarizationCollection GetSummarizations(this IBdsReference reference)
		{
			return reference.GetDesktopReference().Summarizations;
		}

		/// <summary>The small areas of the referenced BDS, as a feature class.</summary>
		public static IFeatureClass GetFeatureClass(this IBdsReference reference)
		{
			return reference.GetDesktopReference().FeatureClass;
		}
	}
}
