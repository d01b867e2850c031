/*
 * Holds boundary data for a report: a list of layer records, a list of BoundaryInfoData entries,
 * and two DataTables of store and report totals. BoundaryInfoData keeps every attribute as a
 * string in one ordinal-sorted map keyed by field name. Its named properties read and write fixed
 * keys in that map, so the indexer and the properties always see the same values.
 * BoundaryInfoIndexes holds one integer per such attribute, and each starts at -1.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;

namespace dalraRa.ReportingRuntime
{
	
	public class BoundaryData
	{
		public ArrayList layerData;
		
		/// <summary>
		/// Empties layerData and then sets it to null, so a caller must create a new list before
		/// adding to it. It removes the rows of both totals tables but keeps their columns, and it
		/// leaves LayerInfo as is.
		/// </summary>
		public void Clear()
		{
			if (layerData != null)
			{
				layerData.Clear();
				layerData = null;
			}
			if (StoreTotals != null)
			{
				StoreTotals.Clear();
			}
			if (ReportTotals != null)
			{
				ReportTotals.Clear();
			}
		}
		
		public List<BoundaryInfoData> LayerInfo;
      /// <summary>
      /// Both totals tables are created when the object is built, so Clear finds them non-null
      /// unless a caller has assigned null.
      /// </summary>
      public DataTable StoreTotals = new DataTable();
      public DataTable ReportTotals = new DataTable();
   }
   public class BoundaryInfoData
   {
      public bool IsStdGeoLevel;

      /// <summary>
      /// The ordinal comparer matches keys case-sensitively by character code, so "area_id" and
      /// "AREA_ID" are separate entries.
      /// </summary>
      private SortedList<string, string> values =
         new SortedList<string, string>(System.StringComparer.Ordinal);

      /// <summary>
      /// The getter uses TryGetValue, so an unknown field name returns null instead of throwing.
      /// The setter adds a new entry or overwrites an existing one. A null key throws in both
      /// directions.
      /// </summary>
      public string this[string fieldName] {
         get { 
            string value;
            values.TryGetValue(fieldName, out value);  
            return value;
         }
         set { values[fieldName] = value; }
      }

      /// <summary>
      /// Each property is shorthand for the indexer with a fixed key. For example, setting AreaId =
      /// "12" makes this["AREA_ID"] return "12".
      /// </summary>
      public string AreaId {
         get { return this["AREA_ID"]; }
         set { this["AREA_ID"] = value; }
      }

      public string AreaDescription {
         get { return this["AREA_DESC"]; }
         set { this["AREA_DESC"] = value; }
      }

      public string DemogId {
         get { return this["DEMOG_ID"]; }
         set { this["DEMOG_ID"] = value; }
      }

      public string StoreId {
         get { return this["STORE_ID"]; }
         set { this["STORE_ID"] = value; }
      }

      public string RingId {
         get { return this["RING"]; }
         set { this["RING"] = value; }
      }

      public string StoreName {
         get { return this["STORE_NAME"]; }
         set { this["STORE_NAME"] = value; }
      }

      public string StoreAddress {
         get { return this["STORE_ADDR"]; }
         set { this["STORE_ADDR"] = value; }
      }

      public string AreaDescription2 {
         get { return this["AREA_DESC2"]; }
         set { this["AREA_DESC2"] = value; }
      }

      public string AreaDescription3 {
         get { return this["AREA_DESC3"]; }
         set { this["AREA_DESC3"] = value; }
      }

      public string StoreLatitude {
         get { return this["STORE_LAT"]; }
         set { this["STORE_LAT"] = value; }
      }

      public string StoreLongitude {
         get { return this["STORE_LONG"]; }
         set { this["STORE_LONG"] = value; }
      }

      public string SiteName {
         get { return this["SITE_NAME"]; }
         set { this["SITE_NAME"] = value; }
      }

      public string RegionId {
         get { return this["REGION_ID"]; }
         set { this["REGION_ID"] = value; }
      }

      public string Header1 {
         get { return this["HEADER1"]; }
         set { this["HEADER1"] = value; }
      }

      public string Header2 {
         get { return this["HEADER2"]; }
         set { this["HEADER2"] = value; }
      }
   }
   /// <summary>
   /// Every field starts at -1, which no zero-based position can be, so a field still at -1 has not
   /// been assigned.
   /// </summary>
   public class BoundaryInfoIndexes
   {
      public int AreaId = -1;
      public int AreaDescription = -1;
      public int DemogId = -1;
      public int StoreId = -1;
      public int RingId = -1;
      public int StoreName = -1;
      public int StoreAddress = -1;
      public int AreaDescription2 = -1;
      public int AreaDescription3 = -1;
      public int StoreLatitude = -1;
      public int StoreLongitude = -1;
      public int SiteName = -1;
      public int RegionId = -1;
      public int Header1 = -1;
      public int Header2 = -1;
   }
}
