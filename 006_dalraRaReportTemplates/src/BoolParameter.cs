/*
 * Defines a parameter holding a bool. For this type the inherited IsOptional property defaults to
 * true instead of false.
 */
using System.Xml.Serialization;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
    [XmlElement("Bool")]
    public class BoolParameter : Parameter<bool>
    {
        static BoolParameter()
        {
            var type = typeof(BoolParameter);

            IsOptionalProperty.OverrideMetadata(
                    type,
                    new MetaProperty.Metadata(Boxes.True));
        }
    }
}
