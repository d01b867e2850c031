
using System;
using System.Linq;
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
		/// <summary>
		/// The reference as a desktop reference: the same object when it is one; for a reference
		/// that names no file, the standard BDS of the current dataset whose name (or file name) is its text.
		/// </summary>
		public static DesktopBdsReference GetDesktopReference(this IBdsReference reference)
		{
			var desktop = reference as DesktopBdsReference;
			if (desktop != null)
			{
				return desktop;
			}
			if (!string.IsNullOrEmpty(reference.BdsFile))
			{
				return new DesktopBdsReference { Text = reference.Text, BdsFile = reference.BdsFile, ScriptLanguage = reference.ScriptLanguage };
			}
			desktop = new DesktopBdsService().GetAllStdBds().Result.Cast<DesktopBdsReference>()
				.FirstOrDefault(b => string.Equals(b.Text, reference.Text, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(System.IO.Path.GetFileNameWithoutExtension(b.BdsFile), reference.Text, StringComparison.OrdinalIgnoreCase));
			if (desktop == null)
			{
				throw new BAUserInfoException("The current dataset has no BDS named " + reference.Text + ".");
			}
			return desktop;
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
