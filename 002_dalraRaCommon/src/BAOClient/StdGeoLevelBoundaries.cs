
using System;
using System.Collections.Generic;
using System.Globalization;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.Common.GEClient;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAOClient
{
	/// <summary>
	/// Boundaries that are standard-geography areas, named by their IDs; as JSON
	/// [{"sourceCountry":...,"layer":...,"ids":[...]}].
	/// </summary>
	public class StdGeoLevelBoundaries : Boundaries
	{
		public string DatasetID { get; set; }
		public string LayerID { get; set; }
		public string[] GeographyIDs { get; set; }

		/// <summary>
		/// The standard-geography areas of the boundaries (the area IDs of their features, of the
		/// selected ones when so set); null when they are no standard geography or there are none.
		/// Areas of the local dataset are of its ID, others of the default online country.
		/// </summary>
		public static StdGeoLevelBoundaries Create(IBoundaryInfo boundaryInfo)
		{
			if (boundaryInfo == null || boundaryInfo.FeatureClass == null)
				return null;
			MetadataValues.StdGeoLevelsMd levels = Utilities.GetStdGeoMetadata(boundaryInfo.FeatureClass);
			if (levels == null)
				return null;
			var ids = new List<string>();
			int idField = boundaryInfo.FeatureClass.FindField(boundaryInfo.AreaIDField);
			IFeatureCursor cursor = Utilities.GetFeatureCursor(boundaryInfo.Layer as IDataset ?? (IDataset)boundaryInfo.FeatureClass, boundaryInfo.UseSelectedFeatures, null);
			for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
				ids.Add(Convert.ToString(feature.get_Value(idField), CultureInfo.InvariantCulture));
			var boundaries = new StdGeoLevelBoundaries
			{
				DatasetID = levels.IsLocal ? DatasetUtilities.CurrentDatasetID : Geoenrichment.DefaultCountryInfo.id,
				LayerID = levels.DSLayerID,
				GeographyIDs = ids.ToArray(),
				LayerName = boundaryInfo.Layer != null ? boundaryInfo.Layer.Name : boundaryInfo.FeatureClass.AliasName,
			};
			boundaries.Json = dalraRa.BAOClient.Json.Serialize(new[] { new Dictionary<string, object>
				{ { "sourceCountry", boundaries.DatasetID }, { "layer", boundaries.LayerID }, { "ids", boundaries.GeographyIDs } } });
			return boundaries;
		}
	}
}
