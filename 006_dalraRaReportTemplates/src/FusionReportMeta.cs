/*
 * Holds a report template's metadata, meaning its calculators, parameters, static images,
 * variables and queries plus a descriptive DCMetadata block, and converts it to and from XML in a
 * file container. Deserialize opens the file and checks the first element's name. A DataCollection
 * or FusionReportTemplate root is loaded into an XmlDocument and read by ReadXml. Any other root
 * goes to MetadataReader. Both paths then fill in missing script languages. Serialize goes through
 * WriteXmlContent, which writes a References list of calculator GUIDs and a Metadata element
 * before handing off to the base class. Purge and MergeWith prune parameters by computing which
 * names are reachable from the rest of the tree, and Clone rebuilds the element against a fresh
 * parameter collection.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Xml;
using System.Linq;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using dalraRa.Shared;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
    /// Used for both the Fusion v5 metadata.xml DataCollection structure and the legacy (pre-v5) FusionReportTemplate.
    /// When changing this element, the code for the legacy format and for the new one should be left as compatible as possible.
    /// 
    [XmlElement(XmlElement)]
    public class FusionReportMeta : MetaElement, ICloneable
    {
        /// <summary>
        /// Descriptive metadata block. Its public fields carry XmlTagName attributes whose names
        /// are matched against XML element names. Scalar fields become leaf elements. List fields
        /// become compound elements handled by the outer class. Leaf elements with no matching
        /// field are kept as name/value pairs and written back unchanged.
        /// </summary>
        public class DCMetadata
        {
            #region Implementation

            /// <summary>
            /// Leaf elements whose names match no tagged field. ReadSimpleElements fills this and
            /// SimpleItems replays it, so unrecognised items survive a read/write round trip. Being
            /// private, it is not returned by GetFields and therefore never treated as a tagged
            /// field.
            /// </summary>
            Collection<KeyValuePair<string, string>> OtherSimpleItems = new Collection<KeyValuePair<string, string>>();

            /// <summary>
            /// Reflection cache shared by all instances, filled on first access from
            /// typeof(DCMetadata).GetFields(), which returns only public fields.
            /// </summary>
            static System.Reflection.FieldInfo[] _fieldInfos;
            static System.Reflection.FieldInfo[] FieldInfos
            {
                get
                {
                    return _fieldInfos ?? (_fieldInfos = typeof(DCMetadata).GetFields());
                }
            }

            /// <summary>
            /// Returns the first public field whose XmlTagName equals the given name by exact,
            /// case-sensitive string comparison, or null when none matches. For example,
            /// "shortDescription" finds ShortDescription, but "ShortDescription" finds nothing and
            /// the item lands in OtherSimpleItems.
            /// </summary>
            internal System.Reflection.FieldInfo FindObjFieldOfMetadataItem(string anItemName)
            {
                return FieldInfos.FirstOrDefault(fi => fi.GetCustomAttributes(false).FirstOrDefault(att =>
                    {
                        XmlTagNameAttribute xmlTagAtt = att as XmlTagNameAttribute;
                        return (xmlTagAtt != null && xmlTagAtt.Name == anItemName);
                    }) != null);
            }
            #endregion

            // The items tagged XmlTagNameAttribute are defined by the 'ba_metadata.csv' file and contain the 'ba_metadata' table names.

            // Normal 'ba_metadata' items:

            [XmlTagName("name")]
            public string Name;

            [XmlTagName("shortDescription")]
            public string ShortDescription;

            [XmlTagName("longDescription")]
            public string LongDescription;

            [XmlTagName("url")]
            public string Url;

            [XmlTagName("keywords")]
            public string Keywords;

            /// <summary>
            /// Type list of strings, each a 2-char country code.
            /// </summary>
            [XmlTagName("countries")]
            public List<string> Countries = new List<string>();

            [XmlTagName("creationDate")]
            public string CreationDate;

            [XmlTagName("lastRevisionDate")]
            public string LastRevisionDate;

            [XmlTagName("webmap")]
            public string WebMap;

            [XmlTagName("coverage")]
            public string Coverage;

            [XmlTagName("author")]
            public string Author;

            [XmlTagName("type")]
            public string Type;

            [XmlTagName("reportType")]
            public string ReportType; // Keep distinct from Report Template meta Type in case that's in use parallel to v5 documentType.

            [XmlTagName("hierarchy")]
            public string Hierarchy;

            // Special or out-of-order 'ba_metadata' items:

            [XmlTagName("royalties")]
            public List<DCRoyalty> Royalties = new List<DCRoyalty>();

            [XmlTagName("categories")]
            public List<DCCategory> Categories = new List<DCCategory>();

            [XmlTagName("filters")]
            public List<DCFilter> Filters = new List<DCFilter>();

            [XmlTagName("datasets")]
            public string Datasets; // Keep separate from 'Keywords' (to avoid user data loss) by giving this a separate xml tag.


            /// <summary>
            /// Puts the XML data in attributes back into an XML element.
            /// </summary>
            /// <param name="elMetadata"></param>
            /// <param name="subElemToName"></param>
            /// <param name="subElemToValue"></param>
            /// <param name="subElementsFilter">Valid elements in Xml (those with no children)
            /// that are not filtered out by this predicate are processed.
            /// Elements filtered out will be ignored.</param>
            public void ReadSimpleElements(XmlElement elMetadata, Func<XmlElement, string> subElemToName, Func<XmlElement, string> subElemToValue, Func<XmlElement, bool> subElementsFilter = null)
            {
                // A null element is rejected before any state changes, so OtherSimpleItems is left
                // as it was.
                if (elMetadata == null)
                    throw new ArgumentException("elMetadata");

                // Clearing first makes each read replace the unmatched items instead of adding to
                // those from an earlier read. Tagged fields are not reset, so a field missing from
                // the XML keeps its current value.
                OtherSimpleItems.Clear();

                // Only leaf elements are processed here. Elements with child elements, such as a
                // royalties list, are left for the compound pass in ReadXml.
                foreach (XmlElement elSimpleData in elMetadata.ChildNodes.OfType<XmlElement>()
                    .Where(e => !e.ChildNodes.OfType<XmlElement>().Any()) // Only elements without child elements
                    )
                {
                    // The filter is optional. With no filter, every leaf element is processed.
                    if (subElementsFilter != null && subElementsFilter(elSimpleData) == false)
                        continue; // Ignore filtered elem

                    string name = subElemToName(elSimpleData);
                    string value = subElemToValue(elSimpleData);

                    // The two delegates decide how name and value are taken from an element, for
                    // example the element name and its InnerText as ReadXml passes them. Matching
                    // then happens against the XmlTagName names.
                    var obj = FindObjFieldOfMetadataItem(name);
                    if (obj == null)
                    {
                        // Unmatched names are stored in document order. If a name appears twice,
                        // both pairs are kept and both are written back.
                        OtherSimpleItems.Add(new KeyValuePair<string, string>(name, value));
                        continue;
                    }

                    // Do reflection stuff so that the unread metadata items still get serialized
                    // even if it's not a plain value type. We may process these further if we need to.

                    if (obj.FieldType == typeof(string))
                        obj.SetValue(this, value);
                    else if (obj.FieldType == typeof(int))
                    {
                        int intValue;
                        // A value that is not an integer leaves the field untouched instead of
                        // throwing. The List<string> branch below splits on commas and semicolons
                        // and trims each piece, so "a, b;c" becomes ["a","b","c"], and an empty
                        // value becomes a list holding one empty string.
                        if (int.TryParse(value, out intValue))
                            obj.SetValue(this, intValue);
                        // else ignore
                    }
                    // Fuse/DC v5 seems to use comma separated values, though ESRI Dev help doesn't say anything about it.
                    else if (obj.FieldType == typeof(List<string>))
                        obj.SetValue(this, value.Split(',', ';').Select(v => v.Trim()).ToList());
                    else
                        continue; // Other types: just ignore
                }
            }

            /// <summary>
            /// Copies every field named below into this instance. The list fields and
            /// OtherSimpleItems are rebuilt as new collections holding new item objects, so editing
            /// the copy's royalties, categories, filters or countries does not touch the source.
            /// </summary>
            public void CopyFrom(DCMetadata other)
            {
                if (other == null)
                    throw new ArgumentException("other");

                Name = other.Name;
                ShortDescription = other.ShortDescription;
                LongDescription = other.LongDescription;
                Url = other.Url;
                Keywords = other.Keywords;

                CreationDate = other.CreationDate;
                LastRevisionDate = other.LastRevisionDate;

                WebMap = other.WebMap;
                Coverage = other.Coverage;
                Author = other.Author;

                Hierarchy = other.Hierarchy;

                // Some reference types need copying over so that it's not a shared instance
                // between those two, which would cause unexpected behavior.

                Countries = new List<string>(other.Countries);

                Royalties = new List<DCRoyalty>();
                foreach (var sRoyalty in other.Royalties)
                    Royalties.Add(new DCRoyalty(sRoyalty));

                Categories = new List<DCCategory>();
                foreach (var sCat in other.Categories)
                    Categories.Add(new DCCategory(sCat));

                Filters = new List<DCFilter>();
                foreach (var sFilter in other.Filters)
                    Filters.Add(new DCFilter(sFilter));

                Datasets = other.Datasets;

                // ToList takes a snapshot first, so the new Collection does not wrap the source's
                // storage.
                OtherSimpleItems = new Collection<KeyValuePair<string, string>>(other.OtherSimpleItems.ToList());

            }

            /// <summary>
            /// Yields the leaf elements to write, as tag name/value pairs. Because this is an
            /// iterator, the body runs only when enumerated. Each enumeration fills CreationDate if
            /// it is blank and always overwrites LastRevisionDate with the current millisecond
            /// timestamp, so serializing changes both fields on the object itself.
            /// </summary>
            public IEnumerable<KeyValuePair<string, string>> SimpleItems
            {
                get
                {
                    // Unset unix creation dates (happens for new report templates). Set those to creation date now.
                    if (string.IsNullOrWhiteSpace(CreationDate)) CreationDate = GetUnixTimeStamp().ToString();

                    // Since we mostly provide a new 'last revision date' for report templates all the time,
                    // we don't need to do the check anymore.
                    LastRevisionDate = GetUnixTimeStamp().ToString();

                    // Expose the specific metadata fields:

                    foreach (var sxFieldInfo in typeof(DCMetadata).GetFields())
                    {
                        // Fields are walked through GetFields on every enumeration rather than
                        // through the FieldInfos cache, and fields without an XmlTagName are
                        // skipped.
                        var xmlTagAtt = (XmlTagNameAttribute)sxFieldInfo.GetCustomAttributes(false).FirstOrDefault(a => a is XmlTagNameAttribute);
                        if (xmlTagAtt == null) continue;

                        var name = xmlTagAtt.Name;
                        var value = sxFieldInfo.GetValue(this);

                        // Collections are skipped because WriteXmlContent writes them separately
                        // as compound elements with one child per item.
                        if (value is System.Collections.ICollection) continue;

                        string valueOut;
                        if (value is string)
                            valueOut = (string)value;
                        else if (value is int)
                            valueOut = ((int)value).ToString(CultureInfo.InvariantCulture);
                        else if (value != null)
                            valueOut = value.ToString();
                        else
                            valueOut = "";

                        // An empty value produces no element, so on the next read that field keeps
                        // whatever value it had before the read.
                        if (!string.IsNullOrEmpty(valueOut)) // No point in writing an empty xml element.
                            yield return new KeyValuePair<string, string>(name, valueOut);

                    } // -- foreach field

                    // Just callthru for the old "OtherSimpleItems" stuff
                    foreach (var sPair in OtherSimpleItems)
                        yield return sPair;
                }
            }

            /// <summary>
            /// Milliseconds since 1970-01-01, measured from UTC now. One second past that instant
            /// gives 1000. The cast drops any fractional milliseconds.
            /// </summary>
            static long GetUnixTimeStamp()
            {
                return (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalMilliseconds;
            }
        }

        #region DCRoyalty

        /// <summary>
        /// One royalty entry, stored as provider and costUnits attributes on a royalty element.
        /// </summary>
        public class DCRoyalty
        {
            /// <summary>
            /// New entries start with a localized provider text and 100 cost units. The XML and
            /// copy constructors run this first, so these act as fallbacks.
            /// </summary>
            public DCRoyalty()
            {
                Provider = dalraRa.ReportTemplates.res.localization.IDS_DC_NEW_ROYALTY_PROVIDER;
                CostUnits = 100;
            }

            /// <summary>
            /// Reads from an element after the defaults are set. A missing or unparsable costUnits
            /// therefore leaves 100.
            /// </summary>
            public DCRoyalty(XmlElement element) : this()
            {
                ReadXml(element);
            }

            /// <summary>
            /// Copy constructor used by DCMetadata.CopyFrom to give each copy its own instance.
            /// </summary>
            public DCRoyalty(DCRoyalty other) : this()
            {
                CopyFrom(other);
            }

            public string Provider { get; set; }
            public int CostUnits { get; set; }

            public void CopyFrom(DCRoyalty r)
            {
                Provider = r.Provider;
                CostUnits = r.CostUnits;
            }

            /// <summary>
            /// Writes attributes only. The caller has already opened the royalty element and closes
            /// it afterwards.
            /// </summary>
            public void WriteXmlContent(XmlWriter writer)
            {
                writer.WriteAttributeString("provider", Provider);
                writer.WriteAttributeString("costUnits", CostUnits.ToString(CultureInfo.InvariantCulture));
            }

            /// <summary>
            /// GetAttribute returns an empty string for a missing attribute, so Provider becomes
            /// empty instead of keeping its localized default.
            /// </summary>
            public void ReadXml(XmlElement element)
            {
                Provider = element.GetAttribute("provider");
                Int32 costUnits;
                if (Int32.TryParse(element.GetAttribute("costUnits"), out costUnits))
                    CostUnits = costUnits;
            }
        }
        #endregion
        #region DCCategory
        /// <summary>
        /// One category entry. Its five properties map one-to-one onto attributes of a category
        /// element with the same names.
        /// </summary>
        public class DCCategory
        {
            public string ID { get; set; }
            public string Name { get; set; }
            public string Alias { get; set; }
            public string Description { get; set; }
            public Int32 DisplayOrder { get; set; }

            /// <summary>
            /// Text properties start from localized defaults. DisplayOrder keeps the int default of
            /// 0 unless it is read or copied.
            /// </summary>
            public DCCategory()
            {
                ID = dalraRa.ReportTemplates.res.localization.IDS_DC_NEW_CATEGORY_ID;
                Name = dalraRa.ReportTemplates.res.localization.IDS_DC_NEW_CATEGORY_NAME;
                Alias = res.localization.IDS_DC_NEW_CATEGORY_ALIAS;
                Description = res.localization.IDS_DC_NEW_CATEGORY_DESC;
            }

            public DCCategory(XmlElement e)
                : this()
            {
                ReadXml(e);
            }

            public DCCategory(DCCategory other)
                : this()
            {
                CopyFrom(other);
            }


            public void CopyFrom(DCCategory c)
            {
                ID = c.ID;
                Name = c.Name;
                Alias = c.Alias;
                Description = c.Description;
                DisplayOrder = c.DisplayOrder;
            }

            public void WriteXmlContent(XmlWriter writer)
            {
                writer.WriteAttributeString("ID", ID);
                writer.WriteAttributeString("Name", Name);
                writer.WriteAttributeString("Alias", Alias);
                writer.WriteAttributeString("Description", Description);
                writer.WriteAttributeString("DisplayOrder", DisplayOrder.ToString(CultureInfo.InvariantCulture));
            }

            /// <summary>
            /// Attribute names are matched case-sensitively, so "id" does not fill ID. DisplayOrder
            /// changes only when the attribute parses as an integer.
            /// </summary>
            public void ReadXml(XmlElement element)
            {
                ID = element.GetAttribute("ID");
                Name = element.GetAttribute("Name");
                Alias = element.GetAttribute("Alias");
                Description = element.GetAttribute("Description");
                Int32 displayOrder;
                if (Int32.TryParse(element.GetAttribute("DisplayOrder"), out displayOrder))
                    DisplayOrder = displayOrder;
            }
        }
        #endregion
        #region DCFilter
        /// <summary>
        /// One filter entry. It is either an enumeration with a comma-separated value list or a
        /// numeric range. Changes to Type, RangeMin, RangeMax and EnumValues raise PropertyChanged;
        /// ID, Name and Alias do not.
        /// </summary>
        public class DCFilter : System.ComponentModel.INotifyPropertyChanged
        {
            private DCFilterType _type;

            const string c_filterTypeEnum = "Enumeration";
            const string c_filterTypeRange = "Range";

            public string ID { get; set; }
            public string Name { get; set; }
            public string Alias { get; set; }
            /// <summary>
            /// Maps the enum to and from the XML text. Only the exact string "Enumeration" selects
            /// the enumeration kind. Any other value, including an empty or missing attribute,
            /// selects Range.
            /// </summary>
            public string TypeAsString
            {
                get { return Type == DCFilterType.dcFilterEnum ? c_filterTypeEnum : c_filterTypeRange; }
                set { Type = value == c_filterTypeEnum ? DCFilterType.dcFilterEnum : DCFilterType.dcFilterRange; }
            }

            /// <summary>
            /// Setting this always raises PropertyChanged, even when the value is unchanged. The
            /// same holds for the other backed properties below.
            /// </summary>
            public DCFilterType Type
            {
                get { return _type; }
                set { _type = value; FirePropertyChanged("Type"); }
            }
            double _rangeMin;
            public double RangeMin
            {
                get { return _rangeMin; }
                set { _rangeMin = value; FirePropertyChanged("RangeMin"); }
            }
            double _rangeMax;
            public double RangeMax
            {
                get { return _rangeMax; }
                set { _rangeMax = value; FirePropertyChanged("RangeMax"); }
            }
            /// <summary>
            /// Stored as one comma-separated string and passed through unparsed on read and write.
            /// </summary>
            string _enumValues;//CSV
            public string EnumValues
            {
                get { return _enumValues; }
                set { _enumValues = value; FirePropertyChanged("EnumValues"); }
            }

            public enum DCFilterType { dcFilterEnum, dcFilterRange }

            /// <summary>
            /// New filters default to the enumeration kind with localized texts. The range bounds
            /// stay 0 until set.
            /// </summary>
            public DCFilter()
            {
                ID = res.localization.IDS_DC_NEW_FILTER_ID;
                Name = res.localization.IDS_DC_NEW_FILTER_NAME;
                Alias = res.localization.IDS_DC_NEW_FILTER_ALIAS;
                Type = DCFilterType.dcFilterEnum;
                EnumValues = res.localization.IDS_DC_NEW_FILTER_ENUMVALUES;
            }

            public DCFilter(XmlElement el) : this() { ReadXml(el); }

            public DCFilter(DCFilter other) : this() { CopyFrom(other); }

            /// <summary>
            /// Built lazily on first access and shared by all filters. It maps each of the two type
            /// strings to itself, matching the values TypeAsString accepts and returns.
            /// </summary>
            static Dictionary<object, string> _filterTypeDomain = null;
            public static Dictionary<object, string> FilterTypeDomain
            {
                get
                {
                    if (_filterTypeDomain == null)
                    {
                        _filterTypeDomain = new Dictionary<object, string>();
                        _filterTypeDomain.Add(c_filterTypeEnum, c_filterTypeEnum);
                        _filterTypeDomain.Add(c_filterTypeRange, c_filterTypeRange);
                    }
                    return _filterTypeDomain;
                }
            }

            public void CopyFrom(DCFilter f)
            {
                ID = f.ID;
                Alias = f.Alias;
                Name = f.Name;
                Type = f.Type;
                RangeMax = f.RangeMax;
                RangeMin = f.RangeMin;
                EnumValues = f.EnumValues;
            }

            /// <summary>
            /// Writes only the attributes of the active kind: enumValues for an enumeration,
            /// rangeMin and rangeMax for a range. Values of the inactive kind are not saved.
            /// </summary>
            public void WriteXmlContent(XmlWriter writer)
            {
                writer.WriteAttributeString("ID", ID);
                writer.WriteAttributeString("Name", Name);
                writer.WriteAttributeString("aliasname", Alias);
                writer.WriteAttributeString("Type", TypeAsString);
                if (Type == DCFilterType.dcFilterEnum)
                {
                    writer.WriteAttributeString("enumValues", EnumValues);
                }
                else
                {
                    writer.WriteAttributeString("rangeMin", RangeMin.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("rangeMax", RangeMax.ToString(CultureInfo.InvariantCulture));
                }
            }

            /// <summary>
            /// Type is read before the other values because it decides which attributes are
            /// consulted.
            /// </summary>
            public void ReadXml(XmlElement element)
            {
                ID = element.GetAttribute("ID");
                Name = element.GetAttribute("Name");
                Alias = element.GetAttribute("aliasname");
                TypeAsString = element.GetAttribute("Type");
                if (Type == DCFilterType.dcFilterEnum)
                {
                    EnumValues = element.GetAttribute("enumValues");
                }
                else
                {
                    // With Float and AllowThousands in the invariant culture, "1,000.5" parses as
                    // 1000.5, and "1e3" parses as 1000.
                    string rangeMin = element.GetAttribute("rangeMin");
                    double doubleRangeMin = 0.0;
                    // The range values are parsed and written with the invariant culture; on
                    // failure the old value is kept.
                    if (double.TryParse(rangeMin, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out doubleRangeMin))
                    {
                        RangeMin = doubleRangeMin;
                    }
                    string rangeMax = element.GetAttribute("rangeMax");
                    double doubleRangeMax = 0.0;
                    if (double.TryParse(rangeMax, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out doubleRangeMax))
                    {
                        RangeMax = doubleRangeMax;
                    }
                }
            }

            /// <summary>
            /// Raised synchronously from the property setters. The helper below checks for
            /// subscribers so that setters called during construction do not fail when nobody is
            /// listening.
            /// </summary>
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            protected void FirePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Starts with an empty parameter collection. Clone passes its own collection through Init
        /// instead.
        /// </summary>
        public FusionReportMeta()
        {
            Init(CreateParameters());
        }

        /// <summary>
        /// Replaces every collection and the metadata block with new empty instances. Calling it on
        /// a clone detaches the clone from the source's collections before they are refilled.
        /// </summary>
        private void Init(MetaCollection<Parameter> parameters)
        {
            Calculators = new CalculatorCollection(this);
            Parameters = parameters;
            // Static image names are compared ignoring case, while the other collections use their
            // default comparer.
            StaticImages = new MetaCollection<StaticImageMeta>(StringComparer.OrdinalIgnoreCase);
            Variables = new MetaCollection<ReportVariableMeta>();
            Queries = new Collection<FusionQuery>();
            Metadata = new DCMetadata();
        }

        /// <summary>
        /// Single place where parameter collections are created, used by both the constructor and
        /// Clone.
        /// </summary>
        private MetaCollection<Parameter> CreateParameters()
        {
            return new MetaCollection<Parameter>();
        }

        /// <summary>
        /// The numeric third argument is, per the existing note, about placement in the XML.
        /// Parameters below are registered with -1 and calculators with 1.
        /// </summary>
        public static readonly MetaProperty CalculatorsProperty = MetaProperty.Register(
            "Calculators", typeof(FusionReportMeta), typeof(MetaCollection<CalculatorMeta>),
            new MetaProperty.Metadata(null, MetaPropertyOptions.None, 1d /*It doesn't really matter where the calcs are located in the XML */));

        /// <summary>
        /// Default "Custom" has the same text as the CustomCategory constant.
        /// </summary>
        public static readonly MetaProperty CategoryProperty = MetaProperty.Register(
            CategoryPropertyName, typeof(FusionReportMeta), typeof(string), new MetaProperty.Metadata("Custom" /*== ReportCategory.Custom*/));

        private static readonly MetaProperty ParametersProperty = MetaProperty.Register(
            "Parameters", typeof(FusionReportMeta), typeof(MetaCollection<Parameter>), new MetaProperty.Metadata(null, -1d));

        public static readonly MetaProperty StaticImagesProperty = MetaProperty.Register(
            "StaticImages", typeof(FusionReportMeta), typeof(MetaCollection<StaticImageMeta>));

        public static readonly MetaProperty SubtitleProperty = MetaProperty.Register(
            "Subtitle", typeof(FusionReportMeta), typeof(string));

        /// <summary>
        /// Defaults to "Fusion". CustomSerialization keeps it out of the base class's generic
        /// handling.
        /// </summary>
        public static readonly MetaProperty TemplateTypeProperty = MetaProperty.Register(
            "TemplateType", typeof(FusionReportMeta), typeof(string), new MetaProperty.Metadata("Fusion", MetaPropertyOptions.CustomSerialization));

        public static readonly MetaProperty TitleProperty = MetaProperty.Register(
            TitlePropertyName, typeof(FusionReportMeta), typeof(string));

        public static readonly MetaProperty VariablesProperty = MetaProperty.Register(
            "Variables", typeof(FusionReportMeta), typeof(MetaCollection<ReportVariableMeta>), new MetaProperty.Metadata(null, MetaPropertyOptions.None));

        public static readonly MetaProperty DesignOnlyProperty = MetaProperty.Register(
            "DesignOnly", typeof(FusionReportMeta), typeof(bool), new MetaProperty.Metadata() { DefaultValue = false });

        private static readonly MetaProperty QueriesProperty = MetaProperty.Register(
            "Queries", typeof(FusionReportMeta), typeof(Collection<FusionQuery>));

        public static readonly MetaProperty ReportIDProperty = MetaProperty.Register(
            "ReportID", typeof(FusionReportMeta), typeof(string));

        /// <summary>
        /// Marked for custom serialization because WriteXmlContent and ReadXml handle the Metadata
        /// element themselves.
        /// </summary>
        public static readonly MetaProperty MetadataProperty = MetaProperty.Register(
            "Metadata", typeof(FusionReportMeta), typeof(DCMetadata),
            new MetaProperty.Metadata() { Options = MetaPropertyOptions.CustomSerialization });

        public static readonly MetaProperty ScriptLanguageProperty = MetaProperty.Register(
            ScriptLanguagePropertyName, typeof(FusionReportMeta), typeof(string));

        // ReSharper disable InconsistentNaming

        public const string FileName = "metadata.xml";
        /// <summary>
        /// Root element name, also passed to the class's XmlElement attribute. A reader root with
        /// this name, or with XmlElementOld, takes the XmlDocument path in Deserialize.
        /// </summary>
        public const string XmlElement = "DataCollection";
        public const string XmlElementOld = "FusionReportTemplate";

        public const string TitlePropertyName = "Title";
        public const string CategoryPropertyName = "Category";
        public const string CustomCategory = "Custom";

        public const string ScriptLanguagePropertyName = "ScriptLanguage";

        /// <summary>
        /// UTF-8 without a byte order mark, so written files start directly with XML content.
        /// </summary>
        private static readonly Encoding encoding = new UTF8Encoding(false);

        // ReSharper restore InconsistentNaming

        private static IDictionary<Guid, Type> unregistered;

        /// <summary>
        /// Runs once, before the first use of the class. The registrations below are therefore in
        /// place before any Deserialize, Clone or ReadXml on this type.
        /// </summary>
        static FusionReportMeta()
        {
            Type typeOfThis = typeof(FusionReportMeta);
            // For this type only, Name is marked for custom serialization. Name is set from the
            // Directory setter rather than read from XML.
            MetaElement.NameProperty.OverrideMetadata(typeOfThis, new MetaProperty.Metadata() { Options = MetaPropertyOptions.CustomSerialization });
            MetaElement.RegisterType(typeOfThis);
            MetaElement.RegisterType(typeof(LayerParameter));
            MetaElement.RegisterType(typeof(BdsParameter));
            MetaElement.RegisterType(typeof(FieldsParameter));
            MetaElement.RegisterType(typeof(StringParameter));
            MetaElement.RegisterType(typeof(BoolParameter));
            MetaElement.RegisterType(typeof(UseSelectedParameter));
            MetaElement.RegisterType(typeof(SummarizationOptionsParameter));
            MetaElement.RegisterType(typeof(StringsParameter));
            MetaElement.RegisterType(typeof(ReportVariableMeta));
            MetaElement.RegisterType(typeof(StaticImageMeta));
            MetaElement.RegisterType(typeof(FieldMeta));
            MetaElement.RegisterType(typeof(PortalFieldMeta));
            MetaElement.RegisterType(typeof(FieldParameterValue));
            MetaElement.RegisterType(typeof(ScriptField));
            MetaElement.RegisterType(typeof(IndexCalcField));
            MetaElement.RegisterType(typeof(SpecialField));
            MetaElement.RegisterType(typeof(PercentCalcField));
            MetaElement.RegisterType(typeof(TradeAreaCalculatorMeta));
            MetaElement.RegisterType(typeof(SpecialTradeAreaFieldsMeta));
            MetaElement.RegisterType(typeof(DemographicMeta));
            MetaElement.RegisterType(typeof(DataCollectionsMeta));
            MetaElement.RegisterType(typeof(FeatureServiceMeta));
            MetaElement.RegisterType(typeof(ScriptsMeta));
            MetaElement.RegisterType(typeof(MapSeriesMeta));
            MetaElement.RegisterType(typeof(SpecialMeta));
            MetaElement.RegisterType(typeof(FusionQuery));
        }

        /// <summary>
        /// From a Fuse metadata.xml file.
        /// </summary>
        /// <param name="filePath">Path to the metadata.xml file</param>
        /// <param name="bdsService">The necessary bdsservice hook-up to fetch the necessary coded value names from the old BDS</param>
        /// <returns></returns>
        public static FusionReportMeta Deserialize(string filePath, IBdsService bdsService = null)
        {
            //  Special case: Used by Order Editor/DataCollectionEditor that specifies a path to an existing
            //  DC directory (containing 'metadata.xml') / DC_Old directory (containing 'FusionReportTemplate.rom').
            var directory = Path.GetDirectoryName(filePath);
            // The last path segment becomes the file name inside the container built from the
            // parent folder. "a/b/metadata.xml" gives container "a/b" and name "metadata.xml".
            var dcdir = Path.GetFileName(filePath);

            return Deserialize(new FileBasedFileContainer(directory), dcdir, bdsService);
        }

        /// <summary>
        /// From a Fuse metadata.xml file.
        /// </summary>
        public static FusionReportMeta Deserialize(FileContainer directory, IBdsService bdsService = null)
        {
            // Uses the default file name metadata.xml.
            return Deserialize(directory, FileName, bdsService);
        }

        /// <summary>
        /// Fuse v5 metadata.xml from the template directory.
        /// </summary>
        /// <param name="directory"></param>
        /// <param name="fileName">Get metadata file inside 'directory'</param>
        /// <returns></returns>
        public static FusionReportMeta Deserialize(FileContainer directory, string fileName, IBdsService bdsService = null)
        {
            // A missing file yields null rather than an exception, and callers must handle the
            // null.
            if (!directory.Contains(fileName))
                // Return null for a non-existing directory, both Order Editor and GP should handle the task of returning an empty state
                return null;

            // Declared outside the try so the finally block can close it. CloseInput makes closing
            // the reader also close the opened stream.
            XmlReader reader = null;
            try
            {
                // Add node types that aren't elements to the xml reading settings
                var settings = new XmlReaderSettings
                              {
                                  IgnoreComments = true,
                                  CloseInput = true,
                                  ConformanceLevel = ConformanceLevel.Fragment,
                                  IgnoreProcessingInstructions = true,
                                  IgnoreWhitespace = true
                              };

                // Fragment conformance lets the reader start on content without requiring a full
                // document prolog.
                reader = XmlReader.Create(directory.OpenRead(fileName), settings);
                // Skips leading non-element nodes. If the input ends before any element, null is
                // returned and the finally block still closes the reader.
                while (reader.NodeType != XmlNodeType.Element)
                {
                    if (!reader.Read())
                        return null;
                }

                FusionReportMeta meta;
                // The root name decides the parser. Both DataCollection and FusionReportTemplate
                // roots are loaded generically. Every other root goes to MetadataReader.
                if (reader.Name == XmlElement || reader.Name == XmlElementOld)
                {
                    // Legacy Fuse format

                    // 1) Fill out a generic xml doc

                    var doc = new XmlDocument();
                    // Loads from the reader's current element, so the document's root is the
                    // element just found.
                    doc.Load(reader);

                    // 2) Convert to specific structure - Does not provide XML backing fields from the passed-in xml doc.
                    meta = new FusionReportMeta();
                    // Directory is set before ReadXml, which also sets Name from the container's
                    // name.
                    meta.Directory = directory;
                    // Reads into the meta's own Parameters collection, so parameter references
                    // resolve against this instance.
                    meta.ReadXml(doc.DocumentElement, meta.Parameters);
                }
                else
                {
                    // v5 report templates format
                    using (var reader2 = new MetadataReader(directory, bdsService))
                    {
                        // The MetadataReader is disposed by the using block once ReadToEnd
                        // returns. Directory is assigned to the result afterwards.
                        meta = reader2.ReadToEnd();
                        meta.Directory = directory;
                    }
                }

                // Do this for both file format readers

                foreach (var dc in meta.Calculators.OfType<DemographicMeta>())
                {
                    // Script fields without a language inherit the template-level ScriptLanguage
                    // string. Percent fields still at Unknown get it converted to the enum.
                    FieldCollection cf = dc.CalculatedFields;
                    foreach (var sf in cf.OfType<ScriptField>())
                        if (string.IsNullOrEmpty(sf.ScriptLanguage))
                            sf.ScriptLanguage = meta.ScriptLanguage;

                    foreach (var pf in cf.OfType<PercentCalcField>())
                        if (pf.ScriptLanguage == dalraRa.Shared.ScriptLanguage.Unknown)
                            pf.ScriptLanguage = Utils.ScriptLanguageFromString(meta.ScriptLanguage);
                }

                // Same defaulting as above, applied to the Fields of scripts calculators.
                foreach (var sdc in meta.Calculators.OfType<ScriptsMeta>())
                {
                    FieldCollection cf = sdc.Fields;
                    foreach (var sf in cf.OfType<ScriptField>())
                        if (string.IsNullOrEmpty(sf.ScriptLanguage))
                            sf.ScriptLanguage = meta.ScriptLanguage;
                    foreach (var pf in cf.OfType<PercentCalcField>())
                        if (pf.ScriptLanguage == dalraRa.Shared.ScriptLanguage.Unknown)
                            pf.ScriptLanguage = Utils.ScriptLanguageFromString(meta.ScriptLanguage);
                }

                // Do it once after parsing all DCs (or maybe for all templates, far in the future).
                //  You can specify ARCADE while making JS DCs, and at some point that won't set
                //  to template level metadata.xml JS and be a headache for following templates.
                //  Seems overkill to loop thru and set per DC because this is where all DCs are meshed together.
                UpdateScriptLanguage(meta);

                return meta;
            }
            finally
            {
                // Runs on every exit, including the null returns and exceptions from parsing or
                // ReadXml.
                if (reader != null)
                    reader.Close();
            }
        }

        /// <summary>
        /// Sets the language of every percent field still Unknown across demographic, scripts and
        /// data-collection calculators. If any data-collection percent field exists, JavaScript is
        /// chosen for all of them. Otherwise the template's ScriptLanguage string is converted. One
        /// data-collection percent field makes an Unknown demographic percent field JavaScript even
        /// when the template says something else.
        /// </summary>
        public static void UpdateScriptLanguage(FusionReportMeta meta)
        {
            // These queries are lazy. They run when Any and the loop below enumerate them.
            var percentFields = meta.Calculators.OfType<DemographicMeta>().SelectMany((x) => x.CalculatedFields.OfType<PercentCalcField>());
            var scriptFields = meta.Calculators.OfType<ScriptsMeta>().SelectMany((x) => x.Fields.OfType<PercentCalcField>());
            var dataCollFields = meta.Calculators.OfType<DataCollectionsMeta>().SelectMany((x) => x.CalculatedFields.OfType<PercentCalcField>());

            dalraRa.Shared.ScriptLanguage newLanguage = (dataCollFields.Any() ? dalraRa.Shared.ScriptLanguage.JavaScript :
                Utils.ScriptLanguageFromString(meta.ScriptLanguage));
            // Fields that already have a language are left unchanged.
            foreach (var percentscript in percentFields.Concat(scriptFields).Concat(dataCollFields))
                if (percentscript.ScriptLanguage == dalraRa.Shared.ScriptLanguage.Unknown)
                    percentscript.ScriptLanguage = newLanguage;
        }

        /// <summary>
        /// Writes through the container's Create stream and closes the writer, and with CloseOutput
        /// the stream, even when writing fails.
        /// </summary>
        public void Serialize(FileContainer targetDirectory, string fileName = null)
        {
            // A null name falls back to metadata.xml. An explicit name is used as given.
            if (fileName == null) fileName = FileName;

            XmlWriter writer = null;
            try
            {
                // No XML declaration and indented output, using the BOM-less UTF-8 encoding shared
                // by the class.
                var settings = new XmlWriterSettings
                              {
                                  OmitXmlDeclaration = true,
                                  Indent = true,
                                  CloseOutput = true,
                                  Encoding = encoding
                              };

                writer = XmlWriter.Create(targetDirectory.Create(fileName), settings);
                // The base WriteXml writes the element. WriteXmlContent, overridden below, adds
                // References and Metadata to it.
                WriteXml(writer);
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }

        /// <summary>
        /// Backed by a CalculatorCollection, so every calculator inserted through it gets its Meta
        /// pointed at this instance.
        /// </summary>
        public MetaCollection<CalculatorMeta> Calculators
        {
            get
            {
                return (MetaCollection<CalculatorMeta>)GetValue(CalculatorsProperty);
            }
            private set
            {
                SetValue(CalculatorsProperty, value);
            }
        }

        public string Category
        {
            get
            {
                return (string)GetValue(CategoryProperty);
            }
            set
            {
                SetValue(CategoryProperty, value);
            }
        }

        /// <summary>
        /// Setting the container also sets Name to the container's name, or to null when cleared.
        /// Title reads it as a fallback.
        /// </summary>
        public FileContainer Directory
        {
            get
            {
                return _directory;
            }
            internal set
            {
                _directory = value;
                if (_directory != null)
                    Name = _directory.Name;
                else
                    Name = null;
            }
        }
        private FileContainer _directory;

        /// <summary>
        /// Collection that records its owner on each inserted calculator. InsertItem is the hook,
        /// so any insertion that goes through it sets the back reference.
        /// </summary>
        private class CalculatorCollection : MetaCollection<CalculatorMeta>
        {
            FusionReportMeta meta;

            public CalculatorCollection(FusionReportMeta meta)
            {
                this.meta = meta;
            }

            protected override void InsertItem(int index, CalculatorMeta item)
            {
                base.InsertItem(index, item);
                // Assigned after the base insert, so the item is already in the list when Meta is
                // set.
                item.Meta = meta;
            }
        }

        /// <summary>
        /// Private setter: only Init replaces the collection. Clone and MergeWith rely on this
        /// instance being the one shared with the parameter lookups.
        /// </summary>
        public MetaCollection<Parameter> Parameters
        {
            get
            {
                return (MetaCollection<Parameter>)GetValue(ParametersProperty);
            }
            private set
            {
                SetValue(ParametersProperty, value);
            }
        }

        public MetaCollection<StaticImageMeta> StaticImages
        {
            get
            {
                return (MetaCollection<StaticImageMeta>)GetValue(StaticImagesProperty);
            }
            private set
            {
                SetValue(StaticImagesProperty, value);
            }
        }

        public string Subtitle
        {
            get
            {
                return (string)GetValue(SubtitleProperty);
            }
            set
            {
                SetValue(SubtitleProperty, value);
            }
        }

        public string TemplateType
        {
            get
            {
                return (string)GetValue(TemplateTypeProperty);
            }
            set
            {
                SetValue(TemplateTypeProperty, value);
            }
        }

        public string Title
        {
            get
            {
                string title = (string)GetValue(TitleProperty);
                // A null title falls back to the directory name. An empty string is returned as
                // is.
                if (title == null && Directory != null)
                    title = Directory.Name;
                return title;
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public MetaCollection<ReportVariableMeta> Variables
        {
            get
            {
                return (MetaCollection<ReportVariableMeta>)GetValue(VariablesProperty);
            }
            private set
            {
                SetValue(VariablesProperty, value);
            }
        }

        public bool DesignOnly
        {
            get { return (bool)GetValue(DesignOnlyProperty); }
            set { SetValue(DesignOnlyProperty, value); }
        }

        /// <summary>
        /// DC dir name in case it's not guid based dirname (where the guid might sometimes be trimmed by 0's).
        /// </summary>
        public string ReportID
        {
            get { return (string)GetValue(ReportIDProperty); }
            set { SetValue(ReportIDProperty, value); }
        }

        /// <summary>
        /// For specifying how to run Script/PercentScript calculators
        /// </summary>
        public string ScriptLanguage
        {
            get { return (string)GetValue(ScriptLanguageProperty); }
            set { SetValue(ScriptLanguageProperty, value); }
        }

        /// <summary>
        /// Queries uses a plain Collection, not a MetaCollection, and is only replaced through
        /// Init.
        /// </summary>
        public Collection<FusionQuery> Queries
        {
            get
            {
                return (Collection<FusionQuery>)GetValue(QueriesProperty);
            }
            private set
            {
                SetValue(QueriesProperty, value);
            }
        }

        /// <summary>
        /// The metadata.xml's 'Metadata' element, a new element introduced to support
        /// providing the standard Esri dc metadata used by the DC editor/order processor.
        /// </summary>
        public DCMetadata Metadata
        {
            // Replaced only through Init. Clone fills the new instance with CopyFrom instead of
            // sharing it.
            get { return (DCMetadata)GetValue(MetadataProperty); }
            private set { SetValue(MetadataProperty, value); }
        }



        /// <summary>
        /// Pruning runs in a fixed order: variables first, then calculators, then parameters.
        /// Parameters go last so that those referenced only by removed calculators are also dropped
        /// when references are collected from the remaining tree.
        /// </summary>
        public void Purge(IEnumerable<FieldReference> usedFields, IEnumerable<string> usedReportVariables)
        {
            // Remove unused report variables

            var usedReportVariableSet = new HashSet<string>(usedReportVariables, StringComparer.Ordinal);
            // Variable names are compared ordinally and case-sensitively against the used set.
            var variables = Variables;
            // Backward loops let RemoveAt run without shifting items not yet visited. The same
            // pattern is used for calculators and parameters below.
            for (int i = variables.Count - 1; i >= 0; i--)
                if (!usedReportVariableSet.Contains(variables[i].Name))
                    variables.RemoveAt(i);

            // Mark referenced fields, then remove unreferenced fields.

            var calculators = Calculators;
            // Marking must finish before the loop, because GetIsReferenced reads the flags it
            // sets.
            MarkReferencedFields(usedFields, calculators);

            for (int i = calculators.Count - 1; i >= 0; i--)
            {
                if (CalculatorMeta.GetIsReferenced(calculators[i]))
                {
                    // Kept calculators are trimmed to their referenced fields instead of being
                    // removed.
                    calculators[i].RemoveUnreferencedFields();
                    continue;
                }

                calculators.RemoveAt(i);
            }

            // Remove user parameters that are no longer needed

            var parameters = Parameters;

            var referencedParameters = GetReferencedParameters();
            for (int i = parameters.Count - 1; i >= 0; i--)
                if (!referencedParameters.Contains(parameters[i].Name))
                    parameters.RemoveAt(i);
        }

        /// <summary>
        /// Mark referenced fields for the underlying algorithms to know about so they are not
        /// removed later on if a field is redundant.
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="calculators"></param>
        private static void MarkReferencedFields(IEnumerable<FieldReference> fields, IDictionary<string, CalculatorMeta> calculators)
        {
            // With no calculators there is nothing to mark, and the field list is not enumerated.
            if (!calculators.Any())
                return;

            // The set skips duplicate references, so each distinct field is looked up once.
            var fr = new HashSet<FieldReference>();
            foreach (FieldReference field in fields)
            {
                if (fr.Add(field))
                {
                    // A reference with a table name goes straight to the calculator with that key.
                    // Without a table name, calculators are searched in dictionary order until the
                    // first one reports a match.
                    if (!string.IsNullOrEmpty(field.Table))
                    {
                        calculators[field.Table].FindReferencedFields(field.Name, true);
                    }
                    else
                    {
                        foreach (CalculatorMeta meta in calculators.Values)
                        {
                            // The search stops at the first calculator that reports the field, so
                            // a same-named field in a later calculator is not marked by an
                            // unqualified reference.
                            if (meta.FindReferencedFields(field.Name, true))
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Identifies all parameters that are actually referenced from calculators /
        /// other parameters.
        /// </summary>
        private HashSet<string> GetReferencedParameters()
        {
            // Roots are parameter references found anywhere in the tree except inside Parameter
            // elements, so parameters that only reference each other do not keep each other alive.
            var references = new HashSet<string>();

            foreach (var reference in MetaTreeHelper.GetParameterReferences(this, e => !(e is Parameter)))
                references.Add(reference.Parameter.Name);

            // If there are any other referenced parameters, those hosting parameters
            // are referenced too, so add those as well.

            var copy = new string[references.Count];
            // The roots are copied to an array because the loop adds to the set, and changing a
            // HashSet while enumerating it throws.
            references.CopyTo(copy);
            // Each root is expanded transitively. If a calculator uses A, A references B and B
            // references C, the result is {A, B, C}.
            foreach (var name in copy)
                GetDependentParameters(name, references);

            return references;
        }

        /// <summary>
        /// Adds every parameter reachable from the named one, both through declared dependencies
        /// and through parsed expressions. The name is looked up in Parameters, so it must exist
        /// there.
        /// </summary>
        private void GetDependentParameters(string parameterName, HashSet<string> result)
        {
            var parameter = Parameters[parameterName];

            // Check Sub Params
            var referencedNames = new HashSet<string>();
            // Only parameters implementing IDependentMetaElement declare reference names. Others
            // contribute only through their expressions.
            if (parameter is IDependentMetaElement)
            {
                foreach (var name in ((IDependentMetaElement)parameter).References)
                    referencedNames.Add(name);
            }

            // Check Parsed Exprs
            foreach (var reference in MetaTreeHelper.GetParameterReferences(parameter, null))
                referencedNames.Add(reference.Parameter.Name);

            foreach (string name in referencedNames)
            {
                // Recursion happens only when Add reports a new name, so cycles such as A to B to
                // A stop instead of looping.
                if (result.Add(name))
                    GetDependentParameters(name, result);
            }
        }

        /// <summary>
        /// Copies the parameters into a fresh collection first, then clones the rest against that
        /// collection. References in the cloned calculators and variables then point to the copied
        /// parameters, not the source's.
        /// </summary>
        public new FusionReportMeta Clone()
        {
            var parameters = CreateParameters();
            CloneHelper.CopyFrom(parameters, Parameters, null, parameters);
            return (FusionReportMeta)Clone(parameters);
        }

        /// <summary>
        /// The base clone is reset by Init with the supplied parameters, then each collection and
        /// the metadata block are copied from this instance. The cast requires the supplied
        /// dictionary to be a MetaCollection&lt;Parameter&gt;.
        /// </summary>
        public override object Clone(IDictionary<string, Parameter> parameters)
        {
            var meta = (FusionReportMeta)base.Clone(parameters);
            meta.Init((MetaCollection<Parameter>)parameters);

            // The parameter dictionary is passed on so copied items can resolve parameter
            // references against it.
            CloneHelper.CopyFrom(meta.Calculators, Calculators, parameters);
            CloneHelper.CopyFrom(meta.StaticImages, StaticImages, parameters);
            CloneHelper.CopyFrom(meta.Variables, Variables, parameters);
            CloneHelper.CopyFrom(meta.Queries, Queries, parameters);
            // Deep copies the metadata lists, so the clone does not share them with the source.
            meta.Metadata.CopyFrom(Metadata);

            return meta;
        }

        /// <summary>
        /// The explicit ICloneable implementation returns the same deep clone as the public Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Maps known GUIDs to types, kept in one static dictionary built on first call. A GUID
        /// read from the References element causes its type to be constructed once and then removed
        /// from the map, so later reads of the same GUID do nothing. Unknown GUIDs are ignored.
        /// </summary>
        private static void EnsureRegistered(Guid guid)
        {
            if (unregistered == null)
            {
                unregistered = new SortedList<Guid, Type>(3);
                unregistered.Add(new Guid(0x0681F73DU, 0x3C8B, 0x45E0, 0xAD, 0xB2, 0x60, 0x21, 0x43, 0x54, 0xED, 0x9E), typeof(StdGeoValuesMeta));
                unregistered.Add(new Guid(0xCD1C03F6, 0xD337, 0x4dde, 0xB9, 0xE6, 0x74, 0x89, 0x0C, 0x90, 0x0A, 0xE5), typeof(LocatorMeta));
                unregistered.Add(new Guid(0xEBB42EBA, 0x7829, 0x4422, 0xA1, 0xB9, 0x1D, 0xB7, 0xF5, 0x93, 0x9F, 0x40), typeof(SummarizePointsMeta));
            }

            Type type;
            if (unregistered.TryGetValue(guid, out type))
            {
                // Creating an instance runs the type's static constructor, if it has one and it
                // has not run yet. The instance itself is discarded.
                Activator.CreateInstance(type);
                unregistered.Remove(guid);
            }
        }

        /// <summary>
        /// Handles Metadata and References here and then lets the base read the rest. Because these
        /// run first, types named in References are constructed before the base reads the
        /// calculators.
        /// </summary>
        protected internal override void ReadXml(XmlElement xml, IDictionary<string, Parameter> parameters)
        {
            foreach (XmlElement childElement in xml.ChildNodes.OfType<XmlElement>())
            {
                switch (childElement.Name)
                {
                    case "Metadata":
                        // First pass: leaf children fill tagged fields by element name and inner
                        // text, with no filter.
                        Metadata.ReadSimpleElements(childElement, (subElem) => subElem.Name, (subElem) => subElem.InnerText);
                        // Second pass: children that have child elements are matched by name to a
                        // list field. ReadCompoundElement appends to that list rather than
                        // replacing its contents, and unknown compound names are skipped.
                        foreach (XmlElement compoundElement in childElement.ChildNodes.OfType<XmlElement>().Where(se => se.ChildNodes.OfType<XmlElement>().Any()))
                        {
                            if (compoundElement.Name == "countries")
                                ReadCompoundElement(compoundElement, "country", ref Metadata.Countries, subEl => subEl.InnerText);
                            else if (compoundElement.Name == "royalties")
                                ReadCompoundElement(compoundElement, "royalty", ref Metadata.Royalties, subEl => new DCRoyalty(subEl));
                            else if (compoundElement.Name == "categories")
                                ReadCompoundElement(compoundElement, "category", ref Metadata.Categories, subEl => new DCCategory(subEl));
                            else if (compoundElement.Name == "filters")
                                ReadCompoundElement(compoundElement, "filter", ref Metadata.Filters, subEl => new DCFilter(subEl));
                        }
                        break;
                    case "References":
                        // Each child's inner text must be a valid GUID string. new Guid throws a
                        // FormatException otherwise, which stops the read.
                        foreach (XmlElement guidElement in childElement.ChildNodes.OfType<XmlElement>())
                            EnsureRegistered(new Guid(guidElement.InnerText));
                        break;
                }
            }

            base.ReadXml(xml, parameters);
        }

        /// <summary>
        /// Writes References, then Metadata, then the base content, in that order. ReadXml handles
        /// References and Metadata in any order, but both before the base read.
        /// </summary>
        protected override void WriteXmlContent(XmlWriter writer)
        {
            // A set, so several calculators of the same type contribute their GUID once.
            var ids = new HashSet<Guid>();
            foreach (CalculatorMeta meta in Calculators)
            {
                // Only calculator types with a GuidAttribute contribute. A type without one adds
                // nothing.
                var attributes = meta.GetType().GetCustomAttributes(typeof(GuidAttribute), false);
                foreach (GuidAttribute attribute in attributes)
                    ids.Add(new Guid(attribute.Value));
            }
            // With no GUIDs, no References element is written at all.
            if (ids.Count > 0)
            {
                writer.WriteStartElement("References");
                foreach (var id in ids)
                    writer.WriteElementString("Guid", id.ToString("D"));
                writer.WriteEndElement();
            }

            // Write the metadata element containing the simple and compound metadata items.
            writer.WriteStartElement("Metadata");

            // Enumerating SimpleItems also refreshes the revision date and may set the creation
            // date on Metadata, so every save changes those values.
            foreach (var text in Metadata.SimpleItems)
            {
                writer.WriteElementString(text.Key, text.Value);
            }

            // Countries are written as text children named country. Empty lists produce no
            // element, as WriteCompoundElement skips them.
            WriteCompoundElement(writer, "countries", Metadata.Countries, "country", country =>
                {
                    writer.WriteString(country);
                });

            WriteCompoundElement(writer, "royalties", Metadata.Royalties, "royalty", royalty =>
                {
                    royalty.WriteXmlContent(writer);
                });
            WriteCompoundElement(writer, "categories", Metadata.Categories, "category", category =>
                {
                    category.WriteXmlContent(writer);
                });
            WriteCompoundElement(writer, "filters", Metadata.Filters, "filter", filter =>
                {
                    filter.WriteXmlContent(writer);
                });
            // Closes the Metadata element after all simple and compound items are written.
            writer.WriteEndElement();

            base.WriteXmlContent(writer);
        }

        /// <summary>
        /// Iterates through & writes each sub-item into an element of the specified Xml element.
        /// </summary>
        /// <typeparam name="TItemObj"></typeparam>
        /// <param name="writer"></param>
        /// <param name="compoundElementName"></param>
        /// <param name="itemObjs"></param>
        /// <param name="subElementName"></param>
        /// <param name="subItemWriter"></param>
        static void WriteCompoundElement<TItemObj>(XmlWriter writer, string compoundElementName, ICollection<TItemObj> itemObjs
            , string subElementName, Action<TItemObj> subItemWriter)
        {
            // Write if not null or empty
            if (itemObjs == null || itemObjs.Count == 0)
                return;

            // The delegate writes inside an open child element, so it may write attributes or text
            // but must not close that element itself.
            writer.WriteStartElement(compoundElementName);
            foreach (var c in itemObjs)
            {
                writer.WriteStartElement(subElementName);
                subItemWriter(c);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Converts compound xml elements to class objects, and then assigns them
        /// to the specified list. If the list is null, it will be created first.
        /// </summary>
        /// <typeparam name="TItemObj">A class that aligns with an XmlElement.</typeparam>
        /// <param name="compoundItemXml">xml section to parse</param>
        /// <param name="subItemName">names of the expected child elements</param>
        /// <param name="itemObjs">list of objects; when null, will be created</param>
        /// <param name="subElementToObj">provides instantiating the child elements as objects</param>
        static void ReadCompoundElement<TItemObj>(XmlElement compoundItemXml, string subItemName, ref List<TItemObj> itemObjs, Func<XmlElement, TItemObj> subElementToObj)
        {
            // Through ref, a null list is replaced by a new one that the caller's field then
            // holds.
            if (itemObjs == null)
                itemObjs = new List<TItemObj>();

            // Only direct children with exactly the expected name are converted, each appended in
            // document order.
            foreach (var subEl in compoundItemXml.ChildNodes.OfType<XmlElement>().Where(childEl => childEl.Name == subItemName))
                itemObjs.Add(subElementToObj(subEl));
        }

        /// <summary>
        /// Parameters are merged first. The other collections are merged after, because when
        /// parameters were merged the incoming meta is re-cloned against this instance's parameters
        /// so its references point at the merged collection. Parameters added by the merge but not
        /// referenced afterwards are removed again.
        /// </summary>
        public override MergeResult MergeWith(MetaElement other)
        {
            var result = new MergeResult();

            // The cast assumes the other element is a FusionReportMeta and throws
            // InvalidCastException otherwise.
            var otherMeta = (FusionReportMeta)other;

            var targetParameters = Parameters;
            // Existing parameters are detected with the target collection's Contains.
            var scope = new ListMergeScope(ParametersProperty, otherMeta.Parameters, targetParameters, targetParameters.Contains);
            var parametersResult = MergeLists(scope);
            if (parametersResult.MergedItems.Count > 0)
                otherMeta = (FusionReportMeta)otherMeta.Clone(targetParameters);
            result.Children[scope.Property] = parametersResult;

            // The base merge is given the possibly re-cloned meta, and its per-property results
            // are copied into this result.
            var others = base.MergeWith(otherMeta).Children;
            foreach (var p in others)
                result.Children[p.Key] = p.Value;

            // Don't add parameters that aren't referenced by the rest of the report anymore:
            var referencedParameters = GetReferencedParameters();
            // Referenced parameters are computed after the base merge, so references from merged
            // calculators and variables count.
            foreach (var parameter in parametersResult.AddedItems)
            {
                var name = ((Parameter)parameter).Name;
                if (!referencedParameters.Contains(name))
                    targetParameters.Remove(name);
            }

            return result;
        }

        /// <summary>
        /// The base merge uses these scopes for variables and calculators. Parameters are not
        /// listed because MergeWith merges them first.
        /// </summary>
        protected override IEnumerable<IMergeScope> GetMergeScopes(MetaElement other)
        {
            var otherMeta = (FusionReportMeta)other;
            return new IMergeScope[] { 
                new ListMergeScope(VariablesProperty, otherMeta.Variables, Variables, Variables.Contains), 
                new ListMergeScope(CalculatorsProperty, otherMeta.Calculators, Calculators, Calculators.Contains)
            };
        }
    }
}
