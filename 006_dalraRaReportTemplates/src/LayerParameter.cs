/*
 * Defines a parameter whose value is an ILayerReference, narrowed by the layer type and shape type
 * it accepts. Both settings are MergeSignificant meta properties with CanReferenceParameter off,
 * defaulting to LayerType.None and ShapeType.Any.
 */
using System.Xml.Serialization;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    [XmlElement("Layer")]
    public class LayerParameter : Parameter<ILayerReference>
    {
        #region MetaProperties
        private static readonly MetaProperty LayerTypeProperty;
        public static readonly MetaProperty ShapeTypeProperty;
        #endregion

        #region Static Constructor
        static LayerParameter()
        {
            var type = typeof(LayerParameter);
            // The owner is LayerParameter, so FromName and GetProperties find these settings from
            // this type and its subclasses, not from other parameters.
            LayerTypeProperty =
                MetaProperty.Register("LayerType", type, typeof(LayerType),
                    new MetaProperty.Metadata(LayerType.None,
                        MetaPropertyOptions.MergeSignificant) { CanReferenceParameter = false });
            ShapeTypeProperty =
                MetaProperty.Register("ShapeType", type, typeof(ShapeType),
                    new MetaProperty.Metadata(ShapeType.Any,
                        MetaPropertyOptions.MergeSignificant) { CanReferenceParameter = false });
        }
        #endregion

        public LayerType LayerType
        {
            get { return (LayerType)GetValue(LayerTypeProperty); }
            set { SetValue(LayerTypeProperty, value); }
        }

        public ShapeType ShapeType
        {
            get { return (ShapeType)GetValue(ShapeTypeProperty); }
            set { SetValue(ShapeTypeProperty, value); }
        }
    }
}
