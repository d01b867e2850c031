
using System;
using BDSLib;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
	/// <summary>
	/// The settings that the demographic calculation methods are chosen by.
	/// </summary>
	public class DemoCalcSettings
	{
		/// <summary>
		/// The settings for the geography levels of a BDS: GeographyLevels, the files of its levels
		/// from the finest (none for a BDS without levels), and Method, the method that the global
		/// property DemoCalcMethod names (WeightedCentroids unless set).
		/// </summary>
		public IPropertySet GetPropertySet(IBDSHierarchy hierarchy)
		{
			var levels = new string[hierarchy == null ? 0 : hierarchy.GeographyLevelCount];
			for (int i = 0; i < levels.Length; i++)
			{
				levels[i] = hierarchy.get_GeographyLevel(i).FileName;
			}
			IPropertySet settings = new PropertySetClass();
			settings.SetProperty("GeographyLevels", levels);
			settings.SetProperty("Method", GlobalProperties.Get("DemoCalcMethod", "WeightedCentroids"));
			return settings;
		}
	}
}
