using System;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// A field of the summarize-points calculator: the sum of a point field (SumType Sum), or the
    /// count of points (Count), in each boundary.
    /// </summary>
    [XmlElement("Sum")]
    public class Sum : FieldMeta
    {
        public static readonly MetaProperty SumTypeProperty;

        static Sum()
        {
            Type owner = typeof(Sum);
            SumTypeProperty = MetaProperty.Register("SumType", owner, typeof(SumType), new MetaProperty.Metadata(SumType.Sum, MetaPropertyOptions.MergeSignificant));
        }

        public SumType SumType
        {
            get { return (SumType)GetValue(SumTypeProperty); }
            set { SetValue(SumTypeProperty, value); }
        }
    }
}
