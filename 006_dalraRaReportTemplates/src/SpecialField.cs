/*
 * A field type whose MapTo property drops the merge-significant option it has on FieldMeta,
 * through a metadata override.
 */
using System;
using System.Xml;

namespace dalraRa.ReportTemplates
{
    [XmlElement("SpecialField")]
    public sealed class SpecialField : FieldMeta
    {
        static SpecialField()
        {
            Type type = typeof (SpecialField);
            MapToProperty.OverrideMetadata(type, new MetaProperty.Metadata {Options = MetaPropertyOptions.None});
        }
    }
}
