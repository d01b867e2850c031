using System;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// Sums and counts of the points of a point layer inside each boundary, optionally grouped by
    /// a point field. Registers its XML element when first used.
    /// </summary>
    [System.Runtime.InteropServices.Guid(Guid)]
    [XmlElement("SummarizePoints")]
    public sealed class SummarizePointsMeta : TradeAreaCalculatorMeta
    {
        public const string Guid = "EBB42EBA-7829-4422-A1B9-1DB7F5939F40";

        public static readonly MetaProperty PointsProperty;
        public static readonly MetaProperty UseSelectedPointsProperty;
        public static readonly MetaProperty PointsWhereClauseProperty;
        public static readonly MetaProperty GroupByProperty;

        static SummarizePointsMeta()
        {
            Type owner = typeof(SummarizePointsMeta);
            PointsProperty = MetaProperty.Register("Points", owner, typeof(ILayerReference), new MetaProperty.Metadata(null, MetaPropertyOptions.MergeSignificant));
            UseSelectedPointsProperty = MetaProperty.Register("UseSelectedPoints", owner, typeof(bool), new MetaProperty.Metadata(false));
            PointsWhereClauseProperty = MetaProperty.Register("PointsWhereClause", owner, typeof(string), new MetaProperty.Metadata(null, MetaPropertyOptions.MergeSignificant));
            GroupByProperty = MetaProperty.Register("GroupBy", owner, typeof(FieldMeta), new MetaProperty.Metadata(null, MetaPropertyOptions.MergeSignificant));
            FieldsProperty.OverrideMetadata(owner, new MetaProperty.Metadata { Alias = "Point Sums" });
            RegisterType(owner);
            RegisterType(typeof(Sum));
        }

        public ILayerReference Points
        {
            get { return (ILayerReference)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        public bool UseSelectedPoints
        {
            get { return (bool)GetValue(UseSelectedPointsProperty); }
            set { SetValue(UseSelectedPointsProperty, value); }
        }

        /// <summary>
        /// Limits the points that are summed; empty sums all points.
        /// </summary>
        public string PointsWhereClause
        {
            get { return (string)GetValue(PointsWhereClauseProperty); }
            set { SetValue(PointsWhereClauseProperty, value); }
        }

        /// <summary>
        /// The point field that splits each boundary's sums into groups; null for no groups.
        /// </summary>
        public FieldMeta GroupBy
        {
            get { return (FieldMeta)GetValue(GroupByProperty); }
            set { SetValue(GroupByProperty, value); }
        }


        public override string TypeDisplayName
        {
            get { return "Summarize Points"; }
        }
    }
}
