using System;
using System.Drawing;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// A map image per boundary, or per value of the FrameBy field, of the boundary layer.
    /// </summary>
    [XmlElement("MapSeries")]
    public sealed class MapSeriesMeta : TradeAreaCalculatorMeta
    {
        public static readonly MetaProperty SizeProperty;
        public static readonly MetaProperty FrameModeProperty;
        public static readonly MetaProperty FrameByProperty;

        static MapSeriesMeta()
        {
            Type owner = typeof(MapSeriesMeta);
            SizeProperty = MetaProperty.Register("Size", owner, typeof(Size), new MetaProperty.Metadata(Size.Empty) { CanReferenceParameter = false });
            FrameModeProperty = MetaProperty.Register("FrameMode", owner, typeof(FrameMode), new MetaProperty.Metadata(FrameMode.IndividualFeatures) { CanReferenceParameter = false });
            // FrameBy may be bound to the name of a field chosen through a fields parameter.
            FrameByProperty = MetaProperty.Register("FrameBy", owner, typeof(string), new MetaProperty.Metadata(null));
            FieldsProperty.OverrideMetadata(owner, new MetaProperty.Metadata { Alias = "Map Images" });
        }

        /// <summary>
        /// The size of each map image.
        /// </summary>
        public Size Size
        {
            get { return (Size)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        public FrameMode FrameMode
        {
            get { return (FrameMode)GetValue(FrameModeProperty); }
            set { SetValue(FrameModeProperty, value); }
        }

        /// <summary>
        /// The field whose values group boundaries into one frame when FrameMode is Grouped.
        /// </summary>
        public string FrameBy
        {
            get { return (string)GetValue(FrameByProperty); }
            set { SetValue(FrameByProperty, value); }
        }

        public override string TypeDisplayName
        {
            get { return "Map Series"; }
        }
    }
}
