/*
 * Describes one field of a report template as a bag of registered meta properties, each exposed as
 * a typed property that reads and writes through GetValue and SetValue. The static constructor
 * registers those properties, sometimes under a serialized name that differs from the property
 * name, and makes Name merge-significant for fields. A field finds its table through the
 * FieldCollection that holds it, which maintains the Collection back-reference. Tags are kept in a
 * sorted list keyed by tag ID and are read from and written to Tag child elements by hand. Cloning
 * copies the tags into a fresh list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
    [DebuggerDisplay ("\\{Name={Name}, MapTo={MapTo}\\}")]
    [XmlElement ("Field")]
    public class FieldMeta : ValueElement
    {
        public static readonly MetaProperty AliasProperty;
        public static readonly MetaProperty DecimalsProperty;
        public static readonly MetaProperty CategoryProperty;
        public static readonly MetaProperty MapToProperty;
        public static readonly MetaProperty PercentBaseProperty;
        public static readonly MetaProperty PercentBaseAliasProperty;
        public static readonly MetaProperty TagsProperty;
        public static readonly MetaProperty TypeProperty;
        public static readonly MetaProperty ValueTypeProperty;
        public static readonly MetaProperty VintageProperty;
        public static readonly MetaProperty HideInDataBrowserProperty;
        public static readonly MetaProperty PopularityProperty;
        public static readonly MetaProperty AverageBaseProperty;
        public static readonly MetaProperty AverageBaseAliasProperty;
        public static readonly MetaProperty IndexBaseValueProperty;
        public static readonly MetaProperty BaseTypeProperty;
        public static readonly MetaProperty SummaryTypeProperty;
        public static readonly MetaProperty WeightFieldProperty;

        /// <summary>
        /// Registration runs once for the type; the MetaProperty objects are the keys every
        /// accessor below passes to GetValue and SetValue, and their options travel with them.
        /// </summary>
        static FieldMeta ()
        {
            var type = typeof (FieldMeta);
            AliasProperty = MetaProperty.Register ("Alias", type, typeof (string), new MetaProperty.Metadata
            {
                Options = MetaPropertyOptions.EditorInvisible
            });
            // Decimals defaults to 3 when never set, so the int cast in the getter always has a
            // value.
            DecimalsProperty = MetaProperty.Register ("Decimals", type, typeof (int), new MetaProperty.Metadata (3)
            {
                Options = MetaPropertyOptions.EditorInvisible
            });
            // Registered as "FieldCategory", although the property is named Category.
            CategoryProperty = MetaProperty.Register ("FieldCategory", type, typeof (string), new MetaProperty.Metadata (null,
                MetaPropertyOptions.EditorInvisible));
            MapToProperty = MetaProperty.Register ("MapTo", type, typeof (string), new MetaProperty.Metadata
            {
                Options = MetaPropertyOptions.MergeSignificant
            });
            PercentBaseProperty = MetaProperty.Register ("PercentBase", type, typeof (string), new MetaProperty.Metadata (null,
                MetaPropertyOptions.EditorInvisible));
            PercentBaseAliasProperty = MetaProperty.Register ("PercentBaseAlias", type, typeof (string), new MetaProperty.Metadata (
                null, MetaPropertyOptions.EditorInvisible));
            // Tags use custom serialization: WriteXmlContent and ReadXml below write and read them
            // as Tag elements.
            TagsProperty = MetaProperty.Register ("Tags", type, typeof (SortedList<string, TagMeta>), new MetaProperty.Metadata
            {
                Options = MetaPropertyOptions.CustomSerialization
            });
            // Type is nullable with a null default, and CanReferenceParameter is false for it.
            TypeProperty = MetaProperty.Register ("Type", type, typeof (DataType?), new MetaProperty.Metadata (null)
            {
                CanReferenceParameter = false
            });
            // The serialized name is "Units" while the property is ValueType; ReadXml also accepts
            // a "ValueType" attribute.
            ValueTypeProperty = MetaProperty.Register ("Units", type, typeof (string), new MetaProperty.Metadata
            {
                Options = MetaPropertyOptions.EditorInvisible
            });
            VintageProperty = MetaProperty.Register ("Vintage", type, typeof (string), new MetaProperty.Metadata (null,
                MetaPropertyOptions.EditorInvisible));
            HideInDataBrowserProperty = MetaProperty.Register ("HideInDataBrowser", type, typeof (string), new MetaProperty.Metadata (
                null, MetaPropertyOptions.EditorInvisible));
            PopularityProperty = MetaProperty.Register ("Popularity", type, typeof (string), new MetaProperty.Metadata (null,
                MetaPropertyOptions.EditorInvisible));
            AverageBaseProperty = MetaProperty.Register ("AverageBase", type, typeof (string), new MetaProperty.Metadata (null,
                MetaPropertyOptions.EditorInvisible));
            AverageBaseAliasProperty = MetaProperty.Register ("AverageBaseAlias", type, typeof (string),
                new MetaProperty.Metadata (null, MetaPropertyOptions.EditorInvisible));
            IndexBaseValueProperty = MetaProperty.Register ("IndexBaseValue", type, typeof (string), new MetaProperty.Metadata (null,
                MetaPropertyOptions.EditorInvisible));
            // Name's metadata is overridden for this type to make it merge-significant, as MapTo
            // is.
            NameProperty.OverrideMetadata (type,
                new MetaProperty.Metadata {Options = MetaPropertyOptions.MergeSignificant});
            // These three are registered under lower-case names: baseType, summaryType and
            // weightField.
            BaseTypeProperty = MetaProperty.Register ("baseType", type, typeof (string), new MetaProperty.Metadata (null,
                MetaPropertyOptions.EditorInvisible));
            SummaryTypeProperty = MetaProperty.Register ("summaryType", type, typeof (string), new MetaProperty.Metadata (null,
                MetaPropertyOptions.EditorInvisible));
            WeightFieldProperty = MetaProperty.Register ("weightField", type, typeof (string), new MetaProperty.Metadata (null,
                MetaPropertyOptions.EditorInvisible));
        }

        public FieldMeta ()
        {
            // Every instance starts with an empty tag list, so Tags is non-null for ReadXml,
            // WriteXmlContent and Clone.
            Tags = new SortedList<string, TagMeta>();
        }

        public string Alias
        {
            get { return (string)GetValue (AliasProperty); }
            set { SetValue (AliasProperty, value); }
        }

        public string Category
        {
            get { return (string)GetValue (CategoryProperty); }
            set { SetValue (CategoryProperty, value); }
        }

        /// <summary>
        /// Set by FieldCollection on insert or replace, and reset to null on removal, on clear and
        /// in Clone.
        /// </summary>
        public FieldCollection Collection { get; internal set; }

        public int Decimals
        {
            get { return (int)GetValue (DecimalsProperty); }
            set { SetValue (DecimalsProperty, value); }
        }

        public string MapTo
        {
            get { return (string)GetValue (MapToProperty); }
            set { SetValue (MapToProperty, value); }
        }

        public string PercentBase
        {
            get { return (string)GetValue (PercentBaseProperty); }
            set { SetValue (PercentBaseProperty, value); }
        }

        public string PercentBaseAlias
        {
            get { return (string)GetValue (PercentBaseAliasProperty); }
            set { SetValue (PercentBaseAliasProperty, value); }
        }

        /// <summary>
        /// Reads the owning calculator's Name through Collection, so the field must be in a
        /// FieldCollection when this is read.
        /// </summary>
        public string Table { get { return Collection.Owner.Name; } }

        /// <summary>
        /// A plain auto-property rather than a registered meta property; Clone copies it
        /// explicitly.
        /// </summary>
        public bool Derivative { get; set; }

        public SortedList<string, TagMeta> Tags
        {
            get { return (SortedList<string, TagMeta>)GetValue (TagsProperty); }
            // With a private setter, only the constructor and Clone replace the list; callers
            // change its contents in place.
            private set { SetValue (TagsProperty, value); }
        }

        public DataType? Type
        {
            get { return (DataType?)GetValue (TypeProperty); }
            set { SetValue (TypeProperty, value); }
        }

        public string ValueType
        {
            get { return (string)GetValue (ValueTypeProperty); }
            set { SetValue (ValueTypeProperty, value); }
        }

        public string Vintage
        {
            get { return (string)GetValue (VintageProperty); }
            set { SetValue (VintageProperty, value); }
        }

        public string HideInDataBrowser
        {
            get { return (string)GetValue (HideInDataBrowserProperty); }
            set { SetValue (HideInDataBrowserProperty, value); }
        }

        public string Popularity
        {
            get { return (string)GetValue (PopularityProperty); }
            set { SetValue (PopularityProperty, value); }
        }

        public string AverageBase
        {
            get { return (string)GetValue (AverageBaseProperty); }
            set { SetValue (AverageBaseProperty, value); }
        }

        public string AverageBaseAlias
        {
            get { return (string)GetValue (AverageBaseAliasProperty); }
            set { SetValue (AverageBaseAliasProperty, value); }
        }

        public string IndexBaseValue
        {
            get { return (string)GetValue (IndexBaseValueProperty); }
            set { SetValue (IndexBaseValueProperty, value); }
        }

        public string BaseType
        {
            get { return (string)GetValue (BaseTypeProperty); }
            set { SetValue (BaseTypeProperty, value); }
        }

        public string SummaryType
        {
            get { return (string)GetValue (SummaryTypeProperty); }
            set { SetValue (SummaryTypeProperty, value); }
        }

        public string WeightField
        {
            get { return (string)GetValue (WeightFieldProperty); }
            set { SetValue (WeightFieldProperty, value); }
        }

        /// <summary>
        /// Field names are validated with FieldChecker's upper-casing, character replacement and
        /// numeric suffixing.
        /// </summary>
        protected override string ValidateNameOverride (string baseName, Func<string, bool> acceptNamePredicate)
        {
            return FieldChecker.ValidateFieldName (baseName, acceptNamePredicate);
        }

        public override object Clone (IDictionary<string, Parameter> parameters)
        {
            // After the base copy, the clone is detached from any collection and given its own tag
            // list sized like this one's, which CloneHelper.CopyFrom fills using the same
            // parameters map.
            var clone = (FieldMeta)base.Clone (parameters);
            clone.Collection = null;
            clone.Tags = new SortedList<string, TagMeta> (Tags.Capacity);
            CloneHelper.CopyFrom (clone.Tags, Tags, null, parameters);
            clone.Derivative = Derivative;
            return clone;
        }

        protected internal override void ReadXml (XmlElement xml, IDictionary<string, Parameter> parameters)
        {
            base.ReadXml (xml, parameters);
            // This runs after base.ReadXml, so a ValueType attribute overrides whatever the base
            // read set for this property.
            if (xml.HasAttribute ("ValueType"))
                ValueType = xml.GetAttribute ("ValueType");
            // Tags are added to the existing list rather than replacing it; SortedList.Add throws
            // ArgumentException if two Tag elements share an ID or the ID is already present.
            SortedList<string, TagMeta> dic = Tags;
            // Only direct child elements named Tag are read here; other children are ignored.
            foreach (XmlElement tagElement in xml.ChildNodes.OfType<XmlElement>())
                if (tagElement.Name == "Tag")
                {
                    var tmeta = new TagMeta();
                    tmeta.ID = tagElement.GetAttribute ("ID");
                    tmeta.Name = tagElement.GetAttribute ("Name");
                    tmeta.Value = tagElement.GetAttribute ("Value");
                    dic.Add (tagElement.GetAttribute ("ID"), tmeta);
                }
        }

        protected override void WriteXmlContent (XmlWriter writer)
        {
            base.WriteXmlContent (writer);
            // Tag elements follow the base content and come out in the list's ID order, each with
            // ID, Name and Value attributes, the same shape ReadXml expects.
            foreach (KeyValuePair<string, TagMeta> tags in Tags)
            {
                writer.WriteStartElement ("Tag");
                writer.WriteAttributeString ("ID", tags.Value.ID);
                writer.WriteAttributeString ("Name", tags.Value.Name);
                writer.WriteAttributeString ("Value", tags.Value.Value);
                writer.WriteEndElement();
            }
        }
    }
}
