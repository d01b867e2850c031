/*
 * Registers two properties that are stored on fields and reached through static get and set
 * helpers. One is a field length that defaults to FieldChecker.MaxLength (255). The other is a
 * validation error text that defaults to null and uses custom, attached serialization.
 */
namespace dalraRa.ReportTemplates
{
    public static class FieldEx
    {
        public static readonly MetaProperty FieldLengthProperty;
        public static readonly MetaProperty ValidationErrorProperty;

        static FieldEx()
        {
            var type = typeof (FieldEx);
            FieldLengthProperty = MetaProperty.Register ("FieldLength", type, typeof (int),
                new MetaProperty.Metadata (FieldChecker.MaxLength));
            ValidationErrorProperty = MetaProperty.Register ("ValidationError", type, typeof (string),
                new MetaProperty.Metadata (null, MetaPropertyOptions.CustomSerialization | MetaPropertyOptions.Attached));
        }

        public static int GetFieldLength (FieldMeta field)
        {
            // The unboxing cast relies on the registered int default of 255 when no length has
            // been set.
            return (int)field.GetValue (FieldLengthProperty);
        }

        public static void SetFieldLength (FieldMeta field, int length)
        {
            field.SetValue (FieldLengthProperty, length);
        }

        public static string GetValidationError (FieldMeta field)
        {
            return (string)field.GetValue (ValidationErrorProperty);
        }

        public static void SetValidationError (FieldMeta field, string error)
        {
            field.SetValue (ValidationErrorProperty, error);
        }
    }
}
