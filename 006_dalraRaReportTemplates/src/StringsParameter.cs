/*
 * Defines a parameter holding a string array, plus a Count setting that defaults to 1.
 */
using System.Xml.Serialization;

namespace dalraRa.ReportTemplates
{
    [XmlElement("Strings")]
    public class StringsParameter : Parameter<string[]>
    {
        #region MetaProperties
        private static readonly MetaProperty CountProperty;
        #endregion

        #region Static constructor
        static StringsParameter()
        {
            var type = typeof(StringsParameter);
            // Count is MergeSignificant with CanReferenceParameter off. It is distinct from
            // FieldsParameter's Count because each is registered on its own owner type.
            CountProperty =
                MetaProperty.Register(
                    "Count",
                    type, typeof(int),
                    new MetaProperty.Metadata(1, MetaPropertyOptions.MergeSignificant) { CanReferenceParameter = false }); 
        }
        #endregion

        public int Count
        {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }
    }
}
