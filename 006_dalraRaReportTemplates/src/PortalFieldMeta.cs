/*
 * A field that also carries a data collection variable, which XmlIgnore keeps out of XML
 * serialization.
 */
using System.Xml;
using System.Xml.Serialization;
using dalraRa.ReportingCoreBase;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    [XmlElement ("PortalField")]
    public class PortalFieldMeta : FieldMeta
    {
        [XmlIgnore]
        public IDataCollectionVariable DCVariable { get; set; }
    }
}
