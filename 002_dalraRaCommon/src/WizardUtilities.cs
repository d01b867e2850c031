
using System;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
	/// <summary>
	/// Shared values of the product's wizards.
	/// </summary>
	public static class WizardUtilities
	{
		/// <summary>The text that a wizard shows for "no field".</summary>
		public const string NoneStringLowercased = "<none>";

		/// <summary>The distance units of the product: the global property DefaultUnits, miles when it is not set.</summary>
		public static esriUnits GetDefaultUnits()
		{
			return (esriUnits)Enum.Parse(typeof(esriUnits), GlobalProperties.Get("DefaultUnits", esriUnits.esriMiles.ToString()));
		}
	}
}
