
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
		/// <summary>The settings for the geography levels of a BDS.</summary>
		public IPropertySet GetPropertySet(IBDSHierarchy hierarchy)
		{
			throw new NotImplementedException("Demographic calculation comes with the report calculators.");
		}
	}
}
