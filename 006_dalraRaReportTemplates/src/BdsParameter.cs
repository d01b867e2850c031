/*
 * Defines the Bds parameter, whose value is an IBdsReference. Its static constructor marks the
 * inherited Value property MergeSignificant for this type only.
 */
using System.Xml.Serialization;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    [XmlElement("Bds")]
    public class BdsParameter : Parameter<IBdsReference>
    {
        static BdsParameter()
        {
            var type = typeof(BdsParameter);
            ValueProperty.OverrideMetadata(
                type,
                new MetaProperty.Metadata() {Options = MetaPropertyOptions.MergeSignificant });
        }
    }
}
