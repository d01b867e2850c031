/*
 * Defines a layer-dependent bool parameter. For this type IsOptional defaults to true, overriding
 * the false registered on Parameter.
 */
using System.Xml.Serialization;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
    [XmlElement("UseSelected")]
    public class UseSelectedParameter : LayerSubParameter<bool>
    {
        static UseSelectedParameter()
        {
            var type = typeof(UseSelectedParameter);

            IsOptionalProperty.OverrideMetadata(
                    type,
                    new MetaProperty.Metadata(Boxes.True));
        }
    }
}
