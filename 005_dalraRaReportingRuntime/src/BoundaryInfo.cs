/*
 * Holds the settings that describe one boundary layer for a report, and derives from them the
 * column positions that report code reads. BoundaryInfo is a plain property bag. Its constructor
 * fills in fixed default column names for the address, the extra descriptions and the store
 * coordinates, and its Layer setter also picks up the layer's feature class.
 * BoundaryInfoExtensions then reads any such object: it gives a display name from the layer or the
 * feature class, and it resolves each configured field name to a column index through FindField on
 * the feature class.
 */
using System;

using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using BAInterfaces;
using BACommonInterfacesLib;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// COM-visible with no generated class interface, so COM clients reach this class only through
    /// the interfaces it implements.
    /// </summary>
    [ComVisible(true)]
	[Guid("2A52DEEF-B069-4110-8eba-d769007b8043")]
	[ClassInterface(ClassInterfaceType.None)]
	public class BoundaryInfo: IBoundaryInfo3
    {
        /// <summary>
        /// The feature class that GetFieldIndexes searches. It is either set directly or taken from
        /// a feature layer assigned to Layer.
        /// </summary>
        IFeatureClass		m_FC;
		ILayer				m_layer;
		bool				m_useSelectedFeatures;
		string				m_areaIDField;
		string				m_storeIDField;
		string				m_storeNameField;
		string				m_ringIDField;
		string				m_areaDescField;
        string              m_weightField;
		int					m_numOfRecords;
        esriBAReportSummarizationOptions m_summarizationOptions;
        /// <summary>
        /// The constructor does not set this field, so it starts as false.
        /// </summary>
        bool m_noBoundary;

        public BoundaryInfo()
        {
			m_FC = null;
			m_layer = null;
			m_useSelectedFeatures = false;
			m_areaIDField = "";
			m_storeIDField = "";
			m_storeNameField = "";
			m_ringIDField = "";
			m_areaDescField = "";
			m_numOfRecords = 0;
            m_weightField = "";
            // The default is to summarize by spatial join.
            m_summarizationOptions = esriBAReportSummarizationOptions.esriBABySpatialJoin;
            // These default column names are used by GetFieldIndexes for store boundaries.
            // Header1Field and Header2Field get no default and stay null, so GetFieldIndexes skips
            // them until they are set.
            this.AddressField = "Match_addr";
            this.AreaDesc2Field = "AREA_DESC2";
            this.AreaDesc3Field = "AREA_DESC3";
            this.LatitudeField = "STORE_LAT";
            this.LongitudeField = "STORE_LONG";
        }

		#region IBoundaryInfo Members

		public ESRI.ArcGIS.Geodatabase.IFeatureClass FeatureClass
		{
            get { return m_FC; }
			set { m_FC = value; }
		}

		public ESRI.ArcGIS.Carto.ILayer Layer
		{
			get { return m_layer; }
			// Setting the layer replaces the feature class only when the layer is a feature layer;
			// for any other layer, or for null, the previous FeatureClass stays. A later
			// FeatureClass assignment overrides the one taken here.
			set {
				m_layer = value;
				IFeatureLayer fl;

				fl = m_layer as IFeatureLayer;
				if (fl != null)
					m_FC = fl.FeatureClass;
			}
		}

		public bool UseSelectedFeatures
		{
			get { return m_useSelectedFeatures; }
			set { m_useSelectedFeatures = value; }
		}

		public string AreaIDField
		{
			get{ return m_areaIDField; }
			set{ m_areaIDField = value; }
		}

		public string StoreIDField
		{
			get{ return m_storeIDField; }
			set{ m_storeIDField = value; }
		}

		public string StoreNameField
		{
			get{ return m_storeNameField; }
			set{ m_storeNameField = value; }
		}

		public string RingIDField
		{
			get{ return m_ringIDField; }
			set{ m_ringIDField = value; }
		}

		public string AreaDescField
		{
			get{ return m_areaDescField; }
			set{ m_areaDescField = value; }
		}

        public string WeightField
        {
            get { return m_weightField; }
            set { m_weightField = value; }
        }

		public int NumOfRecords
		{
			get{ return m_numOfRecords; }
			set{ m_numOfRecords = value; }
		}

        public BAInterfaces.esriBAReportSummarizationOptions SummarizationOptions
        {
            get { return m_summarizationOptions; }
            set { m_summarizationOptions = value; }
        }

        public bool NoBoundary
        {
            get { return m_noBoundary; }
            set { m_noBoundary = value; }
        }

        public string AddressField { get; set; }

        public string AreaDesc2Field { get; set; }

        public string AreaDesc3Field { get; set; }

        public string LatitudeField { get; set; }

        public string LongitudeField { get; set; }

        public string Header1Field { get; set; }

        public string Header2Field { get; set; }
    
        #endregion
    }

    /// <summary>
    /// These helpers read any IBoundaryInfo or IBoundaryInfo3 implementation, not only
    /// BoundaryInfo.
    /// </summary>
    public static class BoundaryInfoExtensions
    {
        /// <summary>
        /// Get boundary name that provided in an <see cref="IBoundaryInfo"/>.
        /// </summary>
        /// <param name="boundary">
        /// An <see cref="IBoundaryInfo"/> object.
        /// </param>
        /// <returns>
        /// A layer name through <see cref="BoundaryInfo.Layer"/> property or 
        /// a feature class name through <see cref="IBoundaryInfo"/>.
        /// </returns>
        public static string GetName(this IBoundaryInfo boundary)
        {
            // The layer name wins when it is non-empty. Otherwise the feature class alias is used,
            // and when neither exists the result is an empty string rather than null.
            string name = null;
            var layer = boundary.Layer;
            if (layer != null) name = layer.Name;
            if (!string.IsNullOrEmpty(name)) return name;
            var fc = boundary.FeatureClass;
            if (fc != null) name = fc.AliasName;
            return name ?? "";
        }

        /// <summary>
        /// Constructs new <see cref="BoundaryInfoIndexes"/> fields indexes object
        /// corresponding to fields in <see cref="IBoundaryInfo3"/> object.
        /// </summary>
        /// <param name="boundary">
        /// An <see cref="IBoundaryInfo3"/> object.
        /// </param>
        /// <param name="stdGeoLevelArea">
        /// A flag to set additional indexes for store boundaries.
        /// </param>
        /// <returns>
        /// Resulting <see cref="BoundaryInfoIndexes"/> object.
        /// </returns>
        public static BoundaryInfoIndexes GetFieldIndexes
            (this IBoundaryInfo3 boundary, bool stdGeoLevelArea)
        {
            var fc = boundary.FeatureClass;
            var indexes = new BoundaryInfoIndexes();
            // Each core field is looked up only when its name is set; an unset name leaves that
            // index as BoundaryInfoIndexes initializes it. FindField returns -1 for a name the
            // class lacks, so a misspelt name yields -1, not an exception.
            if (!string.IsNullOrEmpty(boundary.AreaIDField))
            {
                indexes.AreaId = fc.FindField(boundary.AreaIDField);
            }
            if (!string.IsNullOrEmpty(boundary.StoreIDField))
            {
                indexes.StoreId = fc.FindField(boundary.StoreIDField);
            }
            if (!string.IsNullOrEmpty(boundary.Header1Field))
            {
                indexes.Header1 = fc.FindField(boundary.Header1Field);
            }
            if (!string.IsNullOrEmpty(boundary.Header2Field))
            {
                indexes.Header2 = fc.FindField(boundary.Header2Field);
            }
            if (!string.IsNullOrEmpty(boundary.StoreNameField))
            {
                indexes.StoreName = fc.FindField(boundary.StoreNameField);
            }
            if (!string.IsNullOrEmpty(boundary.RingIDField))
            {
                indexes.RingId = fc.FindField(boundary.RingIDField);
            }
            if (!string.IsNullOrEmpty(boundary.AreaDescField))
            {
                indexes.AreaDescription = fc.FindField(boundary.AreaDescField);
            }
            // Store columns are resolved only for store boundaries (stdGeoLevelArea false) that
            // have a feature class. Missing columns fall back: AREA_DESC2 to the AreaDescription
            // index, latitude to a column named Y, and longitude to X. For example, a class with X
            // and Y but no STORE_LAT or STORE_LONG gets the indexes of Y and X.
            if (!stdGeoLevelArea && fc != null)
            {
                indexes.StoreAddress = fc.FindField(boundary.AddressField);
                var i = fc.FindField(boundary.AreaDesc2Field);
                if (i < 0) i = indexes.AreaDescription;
                indexes.AreaDescription2 = i;
                i = fc.FindField(boundary.AreaDesc3Field);
                // AreaDescription3 has no fallback and stays -1 when the column is absent.
                indexes.AreaDescription3 = i;
                i = fc.FindField(boundary.LatitudeField);
                if (i < 0) i = fc.FindField("Y");
                indexes.StoreLatitude = i;
                i = fc.FindField(boundary.LongitudeField);
                if (i < 0) i = fc.FindField("X");
                indexes.StoreLongitude = i;
            }
            return indexes;
        }
    }
}
