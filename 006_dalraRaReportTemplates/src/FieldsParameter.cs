/*
 * Defines a layer-dependent parameter whose value is an array of FieldParameterValue entries, with
 * extra settings for alias use, count, field role and accepted field types. Each setting is its
 * own meta property with CanReferenceParameter turned off, and Count, FieldRole and Types are
 * MergeSignificant. The inherited Value property is hidden from the editor for this type.
 */
using System.Xml.Serialization;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
    [XmlElement("Fields")]
    public class FieldsParameter : LayerSubParameter<FieldParameterValue[]>
    {
        #region MetaProperties
        /// <summary>
        /// These are private, so outside code reaches them only through the wrappers below or
        /// through MetaProperty lookups such as GetProperties and FromName.
        /// </summary>
        private static readonly MetaProperty UseAliasProperty;
        private static readonly MetaProperty CountProperty;
        private static readonly MetaProperty FieldRoleProperty;
        private static readonly MetaProperty TypesProperty;
        #endregion

        #region Static Constructor
        static FieldsParameter()
        {
            var type = typeof(FieldsParameter);

            UseAliasProperty =
                MetaProperty.Register(
                    "UseAlias", type, typeof(bool),
                    new MetaProperty.Metadata(Boxes.False)
                    { CanReferenceParameter = false });

            // Count starts at 1.
            CountProperty =
                MetaProperty.Register(
                    "Count", type, typeof(int),
                    new MetaProperty.Metadata(1, MetaPropertyOptions.MergeSignificant)
                    { CanReferenceParameter = false }); 
            FieldRoleProperty =
                MetaProperty.Register(
                    "FieldRole", type, typeof(FieldRole),
                    new MetaProperty.Metadata(FieldRole.None, MetaPropertyOptions.MergeSignificant)
                    { CanReferenceParameter = false });
            TypesProperty =
                MetaProperty.Register(
                    "Types", type, typeof(FieldTypes),
                    new MetaProperty.Metadata(FieldTypes.All, MetaPropertyOptions.MergeSignificant)
                    { CanReferenceParameter = false });

            // This sets only DefaultValue and Options. Merge fills Alias, Order and
            // CanReferenceParameter from the Parameter<FieldParameterValue[]> metadata. Setting
            // Options replaces the inherited option bits rather than adding to them.
            ValueProperty.OverrideMetadata(type,
                new MetaProperty.Metadata(null, MetaPropertyOptions.EditorInvisible));

            // Creating an instance forces FieldParameterValue's static constructor to run. Its
            // Alias and FallbackNames properties are then registered before anything looks them up
            // by name, as ParameterReference.Parse does for a path such as {Fields[0].Alias}.
            var forceTypeInit = new FieldParameterValue();
        }

        #endregion

        public bool UseAlias
        {
            get { return (bool)GetValue(UseAliasProperty); }
            set { SetValue(UseAliasProperty, Boxes.Box(value)); }
        }


        public int Count
        {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }


        public FieldRole FieldRole
        {
            get { return (FieldRole)GetValue(FieldRoleProperty); }
            set { SetValue(FieldRoleProperty, value); }
        }


        public FieldTypes Types
        {
            get { return (FieldTypes)GetValue(TypesProperty); }
            set { SetValue(TypesProperty, value); }
        }

    }
}
