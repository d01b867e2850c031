/*
 * A plain tag record; FieldMeta keys tags by ID and writes each one as a Tag element.
 */
using System.Xml.Serialization;

namespace dalraRa.ReportTemplates
{
    [XmlElement("Tag")]
    public class TagMeta
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
