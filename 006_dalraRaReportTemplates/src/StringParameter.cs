/*
 * Defines a parameter whose value is a string, with every setting inherited from
 * Parameter<string>.
 */
using System;
using System.Xml.Serialization;

namespace dalraRa.ReportTemplates
{
    [XmlElement("String")]
    public class StringParameter : Parameter<string>
    {
    }
}
