using System;
using System.Globalization;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// A rendered field value that is a number. It keeps the value and its format string apart,
    /// so that spreadsheet writers can store the number and text writers format it
    /// (DynamicContentResolver.FormatNumber).
    /// </summary>
    class NumericRun : TextInline
    {
        public static readonly ReportProperty FormatProperty;
        public static readonly ReportProperty ValueProperty;

        static NumericRun()
        {
            Type type = typeof(NumericRun);
            FormatProperty = ReportProperty.Register("Format", typeof(string), type, null);
            ValueProperty = ReportProperty.Register("Value", typeof(object), type, null);
        }

        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// The culture of the report the number was rendered for; its plain text is formatted in it.
        /// </summary>
        public CultureInfo Culture { get; set; }

        public override string GetPlainText()
        {
            return DynamicContentResolver.FormatNumber(this, Culture);
        }
    }
}
