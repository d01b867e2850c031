/*
 * Fills the special trade-area fields table with one numeric column per template field and one row
 * per boundary. Execute first decides which attribute of the boundaries feature class feeds each
 * output field, collecting those pairs in mappedFields. It tries the declared MapTo, then the
 * field's own name, then fixed fallbacks, and also derives a site name from the layer. When the
 * boundaries are standard geography, STORE_ADDR and AREA_DESC2 are built by SetGeoHeaders from
 * standard geography features instead of being copied. SetWholeLayerValues overrides site name and
 * area description for the whole-layer row.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using BAInterfaces;
using dalraRa.Common;
using Shared = dalraRa.Shared;
using Reporting = dalraRa.ReportingCoreBase;
using ReportTemplates = dalraRa.ReportTemplates;
using Common = dalraRa.Common;
using MetadataValues = dalraRa.Common.MetadataValues;

namespace dalraRa.ReportingRuntime
{
    class SpecialTradeAreaFieldsCalculator : TradeAreaReportCalculator
    {
        private ReportTemplates.SpecialTradeAreaFieldsMeta specialFields;
        private ReportTemplates.MetaCollection<ReportTemplates.FieldMeta> mappedFields;
        private string siteName;

        public override void Execute(Reporting.ReportDataSource reportDataSource)
        {
            base.Execute(reportDataSource);
            // Meta must be a SpecialTradeAreaFieldsMeta, or this cast throws.
            specialFields = (ReportTemplates.SpecialTradeAreaFieldsMeta)this.Meta;

            var outputTable = CreateOutputTable(reportDataSource);

            foreach (ReportTemplates.FieldMeta f in specialFields.Fields)
            {
                outputTable.Columns.AddNew(f.Name, Reporting.DataType.Numeric);
            }

            IFeatureClass boundaries = specialFields.Boundaries.GetFeatureClass();
            mappedFields = new ReportTemplates.MetaCollection<ReportTemplates.FieldMeta>();

            // Raw fields are kept only if their MapTo column exists in the boundaries. A null
            // MapTo is looked up as an empty name instead of passing null.
            foreach (ReportTemplates.FieldMeta f in specialFields.RawFields)
            {
                if (boundaries.FindField(f.MapTo ?? "") >= 0)
                {
                    mappedFields.Add(f);
                }
            }

            bool multiRing = specialFields.MultiRing;

            foreach (ReportTemplates.FieldMeta fieldMeta in specialFields.Fields)
            {
                string fname = fieldMeta.Name;
                // Mapping order is the declared MapTo first, then the field's own name, then the
                // fallbacks in the switch below.
                if (TryMapTo(fname, fieldMeta.MapTo, boundaries))
                    continue;

                // For multi-ring areas, AREA_DESC2 tries AREA_DESC3 and skips the own-name
                // attempt. If AREA_DESC3 is absent, it falls through to the AREA_DESC fallback in
                // the switch.
                if (multiRing && fname == "AREA_DESC2")
                {
                    if (TryMapTo(fname, "AREA_DESC3", boundaries))
                        continue;
                }
                else if(TryMapTo(fname, fname, boundaries))
                {
                    continue;
                }

                // Reached only when no direct mapping matched. Fields not listed here simply stay
                // unmapped.
                switch (fname)
                {
                    case "STORE_ADDR":
                        MapStoreAddr(boundaries);
                        continue;

                    case "AREA_DESC2":
                        TryMapTo(fname, "AREA_DESC", boundaries);
                        continue;

                    case "STORE_LAT":
                        if (TryMapTo(fname, "Y", boundaries))
                            continue;
                        TryMapTo(fname, "LATITUDE", boundaries);
                        continue;

                    case "STORE_LONG":
                        if (TryMapTo(fname, "X", boundaries))
                            continue;
                        TryMapTo(fname, "LONGITUDE", boundaries);
                        continue;

                    // The site name comes from the layer name, or from the feature class alias
                    // when there is no layer or its name is empty.
                    case "SITE_NAME":

                        var layerRef = specialFields.Boundaries;
                        ILayer lay = layerRef.GetFeatureLayer();
                        if (lay != null)
                        {
                            this.siteName = lay.Name;
                        }
                        if (string.IsNullOrEmpty(this.siteName))
                        {
                            IFeatureClass fc = layerRef.GetFeatureClass();
                            if (fc != null)
                            {
                                this.siteName = fc.AliasName;
                            }
                        }
                        continue;
                }
            }

            IFeatureClass stdGeoFC = null;
            MetadataValues.StdGeoLevelsMd stdGeoMd = ReportFrameworkUtilities.GetStdGeoMetadata(boundaries);
            Func<IBoundary, IEnumerable<int>> getOids = null;
            // OIDs of standard geography features come from one of two sources. With local
            // metadata they come from a separate dataset feature class. When the boundaries class
            // is itself standard, they come from each boundary feature. With neither, getOids
            // stays null and no geo headers are built.
            if (stdGeoMd != null && stdGeoMd.IsLocal)
            {
                IFeatureClass localBoundaries = Common.DatasetUtilities.GetBADataQuery().get_FeatureClass(stdGeoMd.DSLayerID, Common.DatasetUtilities.CurrentDatasetID);
                if (localBoundaries != null)
                {
                    stdGeoFC = localBoundaries;
                    getOids = (IBoundary boundary) => GetOIDsFromMetadata(boundaries, stdGeoFC, boundary);
                }
            }
            else if (ReportFrameworkUtilities.FeatureClassIsStandardBDS(boundaries))
            {
                stdGeoFC = boundaries;
                getOids = GetOIDsFromFeature;
            }

            ReportFrameworkUtilities.StdGeoLevelHeaderOptions stdGeoHeaderOptions = null;
            if (getOids != null)
            {
                stdGeoHeaderOptions = ReportFrameworkUtilities.GetStdGeoLevelHeaders(stdGeoFC);
            }
            // The query is lazy and reads mappedFields when enumerated, after all mappings above
            // have been added.
            var outputFieldNames = from f in this.mappedFields select f.MapTo;

            foreach (IBoundary boundary in this.EnumerateBoundaries2(false, outputFieldNames))
            {
                // Advances the progressor and checks for cancellation once per boundary.
                Common.ProgressorUtilities.DoStepWithCheckCancel(TrackCancel);

                var outputRow = outputTable.NewRow();
                SetRawValues(outputRow, boundary);

                bool setGeoHeader = false;
                foreach (ReportTemplates.FieldMeta f in this.specialFields.Fields)
                {
                    switch (f.Name)
                    {
                        case "STORE_ADDR":
                        case "AREA_DESC2":
                            // With standard geography available, these two fields skip the
                            // attribute copy and are filled by SetGeoHeaders after the loop.
                            // Otherwise the break falls through to the plain copy below.
                            if (getOids != null)
                            {
                                setGeoHeader = true;
                                continue;
                            }
                            break;

                        case "STORE_LAT":
                        case "STORE_LONG":
                            SetOutputValue(boundary, f.Name, dalraRa.ReportingRuntime.res.localization.IDS_LAT_LONG_FORMAT, outputRow);
                            continue;

                        case "SITE_NAME":
                            // Prefers a mapped SITE_NAME attribute. It falls back to the
                            // layer-derived name when the field is unmapped or the boundary lacks
                            // the attribute.
                            if (!SetOutputValue(boundary, f.Name, null, outputRow))
                                outputRow.SetValue("SITE_NAME", this.siteName);
                            continue;

                        // Any other special field gets no value in this loop.
                        default:
                            continue;
                    }

                    SetOutputValue(boundary, f.Name, null, outputRow);
                }

                if (setGeoHeader)
                    this.SetGeoHeaders(outputRow, getOids(boundary), stdGeoHeaderOptions);

                outputRow.Store();
            }
        }

        /// <summary>
        /// Tries Match_addr first, then reuses the column already mapped for STORE_NAME or, failing
        /// that, STORE_ID. Those mappings exist only if they were added before STORE_ADDR was
        /// processed.
        /// </summary>
        void MapStoreAddr(IFeatureClass boundaries)
        {
            if (!this.TryMapTo("STORE_ADDR", "Match_addr", boundaries))
            {
                ReportTemplates.FieldMeta match;
                if ((this.mappedFields.TryGetValue("STORE_NAME", out match)) || (this.mappedFields.TryGetValue("STORE_ID", out match)))
                {
                    this.TryMapTo("STORE_ADDR", match.MapTo, boundaries);
                }
            }
        }

        /// <summary>
        /// Adds a mapping only when the target column exists, so false means nothing was recorded.
        /// </summary>
        bool TryMapTo(string fieldName, string mapTo, IFeatureClass boundaries)
        {
            if (boundaries.FindField(mapTo ?? "") < 0)
                return false;

            this.mappedFields.Add(new ReportTemplates.FieldMeta() { Name = fieldName, MapTo = mapTo });
            return true;
        }

        /// <summary>
        /// Returns true only when the field is mapped and this boundary carries the mapped
        /// attribute. The optional format string is then applied to the value before it is stored.
        /// </summary>
        bool SetOutputValue(IBoundary boundary, string name, string format, Reporting.ReportDataRow outputRow)
        {
            ReportTemplates.FieldMeta f;
            object v;

            if (this.mappedFields.TryGetValue(name, out f))
            {
                if (boundary.Attributes.TryGetValue(f.MapTo, out v))
                {
                    if (format != null)
                        v = string.Format(format, v);
                    outputRow.SetValue(name, v);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For the whole-layer row, the base values are overwritten under the mapped attribute
        /// names with the site name and the localized whole-layer description.
        /// </summary>
        protected override void SetWholeLayerValues(IDictionary<string, object> attributes)
        {
            base.SetWholeLayerValues(attributes);

            foreach (ReportTemplates.FieldMeta f in this.specialFields.Fields)
            {
                string name = f.Name;
                ReportTemplates.FieldMeta mf;

                if (this.mappedFields.TryGetValue(name, out mf))
                {
                    string mapTo = mf.MapTo;
                    if (!string.IsNullOrEmpty(mapTo))
                    {
                        switch (name)
                        {
                            case "SITE_NAME":
                                attributes[mapTo] = this.siteName;
                                continue;

                            case "AREA_DESC2":
                                attributes[mapTo] = dalraRa.ReportingRuntime.res.localization.IDS_WHOLE_LAYER;
                                continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads at most the first three features but counts every OID. It joins their formatted
        /// headers with ", " under a 60-character budget and writes the result to STORE_ADDR.
        /// AREA_DESC2 is set from the total count.
        /// </summary>
        void SetGeoHeaders(Reporting.ReportDataRow outputRow, IEnumerable<int> oids, ReportFrameworkUtilities.StdGeoLevelHeaderOptions headerOptions)
        {
            var stdGeoHeaderBuilder = new StringBuilder();
            List<IFeature> copy = new List<IFeature>();
            int totalCount = 0;

            foreach (int oid in oids)
            {
                if (copy.Count < 3)
                    copy.Add(headerOptions.DataFeatureClass.GetFeature(oid));

                totalCount++;
            }

            bool tooLong = false;
            for (int i = 0; i < copy.Count; i++)
            {
                IFeature feature = copy[i];
                string id = null, name = null, state = null;

                if (headerOptions.IdFieldIndex >= 0)
                {
                    id = (string) feature.get_Value(headerOptions.IdFieldIndex);
                }

                if (headerOptions.NameFieldIndex >= 0)
                {
                    name = (string) feature.get_Value(headerOptions.NameFieldIndex);
                }

                if (headerOptions.StateIsRequired)
                {
                    // When a state is required, GetRegionIDStdGeo receives the full OID sequence
                    // again, once for each loaded feature.
                    state = ReportFrameworkUtilities.GetRegion(GetRegionIDStdGeo(headerOptions.DataFeatureClass, oids));
                }

                string formattedHeader = string.Format(headerOptions.HeaderFormat, id, name, state);
                // The first header is always kept, even if it exceeds 60. With 25-character
                // headers, the buffer reaches 27 and then 54, and the third would give 79, so it
                // is dropped.
                if (i > 0 && stdGeoHeaderBuilder.Length + formattedHeader.Length > 60)
                {
                    tooLong = true;
                    break;
                }
                else
                {
                    stdGeoHeaderBuilder.Append(formattedHeader + ", ");
                }
            }

            // A length over 1 means at least one header plus ", " was appended, so the trailing
            // separator can be cut.
            if (stdGeoHeaderBuilder.Length > 1)
                // remove trailing ", "
                stdGeoHeaderBuilder.Length = stdGeoHeaderBuilder.Length - 2;

            // Adds an ellipsis when headers were cut for length or when more than three OIDs
            // existed.
            if (tooLong || copy.Count < totalCount)
                stdGeoHeaderBuilder.Append("...");

            string storeAddr = stdGeoHeaderBuilder.ToString();
            outputRow.SetValue("STORE_ADDR", storeAddr);

            if (outputRow.Table.Columns.Contains("AREA_DESC2"))
            {
                // With zero OIDs AREA_DESC2 is left unset. With five, MultipleDescription is
                // formatted with 5.
                if (totalCount == 1)
                {
                    outputRow.SetValue("AREA_DESC2", headerOptions.SingleDescription);
                }
                else if (totalCount > 1)
                {
                    outputRow.SetValue("AREA_DESC2", string.Format(headerOptions.MultipleDescription, totalCount));
                }
            }
        }
    }
}
