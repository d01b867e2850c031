/*
 * Describes one entry of a Fields parameter's value: a display alias and fallback names. Both are
 * registered meta properties, so they are read and written through GetValue and SetValue like any
 * other meta data.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace dalraRa.ReportTemplates
{
    [DebuggerDisplay(@"\{Name={Name}, Alias={Alias}\}")]
    [XmlElement("FieldParamValue")]
    public class FieldParameterValue : MetaElement
    {
        #region MetaProperties
        public static readonly MetaProperty AliasProperty;
        public static readonly MetaProperty FallbackNamesProperty;
        #endregion

        #region Static Constructor
        static FieldParameterValue()
        {
            var type = typeof(FieldParameterValue);
            // CanReferenceParameter is left at its default of true here, unlike the settings
            // registered on Parameter.
            AliasProperty =
                MetaProperty.Register(
                    "Alias", type,
                    typeof(string),
                    new MetaProperty.Metadata(null));
            // Metadata() leaves DefaultValue null, which CheckValue accepts because string[] is a
            // reference type.
            FallbackNamesProperty =
                MetaProperty.Register(
                    "FallbackNames", type,
                    typeof(string[]),
                    new MetaProperty.Metadata());
        }
        #endregion

        public string Alias
        {
            get { return (string)GetValue(AliasProperty); }
            set { SetValue(AliasProperty, value); }
        }

        public string[] FallbackNames
        {
            get { return (string[])GetValue(FallbackNamesProperty); }
            set { SetValue(FallbackNamesProperty, value); }
        }
    }
}
