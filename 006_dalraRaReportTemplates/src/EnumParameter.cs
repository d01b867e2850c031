/*
 * Provides a base for parameters whose value is an enum, turning values into display aliases
 * through EnumString, and defines the SummarizationOptions parameter built on it.
 */
using System.Xml.Serialization;
using dalraRa.ReportingCoreBase;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    public abstract class EnumParameter<T> : Parameter<T>, IEnumParameter
    {
        public string GetValueAlias(object value)
        {
            return EnumString.GetString(value);
        }
    }

    [XmlElement("SummarizationOptions")]
    public class SummarizationOptionsParameter : EnumParameter<SummarizationOptions>
    {
    }
}
