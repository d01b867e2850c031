/*
 * An index calculation over one or two fields with a base value. Setting Field1 or Field2 also
 * rewrites the stored comma-joined usedFields property from UsedFields, so that string follows the
 * current pair. Renaming a referenced field goes through the same setters. ToSummarization copies
 * the fields, the base value and the joined list onto a summarization variable marked INDEX.
 */
using dalraRa.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace dalraRa.ReportTemplates
{
    [XmlElement("IndexCalc")]
    public class IndexCalcField : CalculatedField, IDependentMetaElement
    {
        public static readonly MetaProperty Field1Property;
        public static readonly MetaProperty Field2Property;
        public static readonly MetaProperty BaseValueProperty;
        public static readonly MetaProperty UsedFieldsStringProperty;

        static IndexCalcField()
        {
            var type = typeof(IndexCalcField);
            Field1Property = MetaProperty.Register("Field1", type, typeof(string), new MetaProperty.Metadata(null, MetaPropertyOptions.MergeSignificant));
            Field2Property = MetaProperty.Register("Field2", type, typeof(string), new MetaProperty.Metadata(null, MetaPropertyOptions.MergeSignificant));
            // BaseValue defaults to 0.0, so the double cast in its getter always succeeds.
            BaseValueProperty = MetaProperty.Register("BaseValue", type, typeof(double), new MetaProperty.Metadata(0.0, MetaPropertyOptions.MergeSignificant));
            UsedFieldsStringProperty = MetaProperty.Register("usedFields", type, typeof(string), new MetaProperty.Metadata(null, MetaPropertyOptions.MergeSignificant));
        }

        public double BaseValue
        {
            get { return (double)GetValue(BaseValueProperty); }
            set { SetValue(BaseValueProperty, value); }
        }

        public bool IsCustomBaseValue
        {
            get;
            set;
        }

        public override CalcTypeEnum CalcType
        {
            get { return CalcTypeEnum.Index; }
        }

        public string Field1
        {
            get { return (string)GetValue(Field1Property); }
            set 
            { 
                SetValue(Field1Property, value);
                // This is computed after the new value is stored, so the joined string already
                // includes it.
                SetValue(UsedFieldsStringProperty, string.Join(",", UsedFields));
            }
        }

        public string Field2
        {
            get { return (string)GetValue(Field2Property); }
            set 
            { 
                SetValue(Field2Property, value);
                SetValue(UsedFieldsStringProperty, string.Join(",", UsedFields));
            }
        }

        public override string[] UsedFields
        {
            get
            {
                // Field1 is always added, even when null or empty, while Field2 is added only when
                // non-empty: Field1 "A" with Field2 null gives ["A"], and with Field2 "B" gives
                // ["A", "B"].
                var result = new List<string>();

                string field1 = Field1;
                result.Add(field1);

                string field2 = Field2;
                if (!string.IsNullOrEmpty(field2))
                    result.Add(field2);

                return result.ToArray();
            }
        }

        public string UsedFieldsString
        {
            get { return (string)GetValue(UsedFieldsStringProperty); }
            set { SetValue(UsedFieldsStringProperty, value); }
        }

        public override void ToSummarization(IBDSVariable summ)
        {
            summ.Alias = Alias;
            summ.Name = Name;
            summ.SummaryType = "INDEX";
            summ.FieldName = Field1;
            var percField = Field2;
            // When Field2 is empty, PercentageField is not assigned, so any value already on summ
            // stays.
            if (!string.IsNullOrEmpty(percField))
                summ.PercentageField = percField;
            summ.IndexBaseValue = BaseValue;
            summ.UsedFields = string.Join(",", UsedFields);
            summ.CalcType = "Index";
            summ.SummarizationScript = string.Empty;
        }

        string[] IDependentMetaElement.References
        {
            get { return UsedFields; }
        }

        /// <summary>
        /// Both fields are checked, so a name used as both Field1 and Field2 is renamed in both;
        /// each setter refreshes the usedFields string.
        /// </summary>
        void IDependentMetaElement.UpdateReference(string oldName, string newName)
        {
            if (Field1 == oldName)
                Field1 = newName;
            if (Field2 == oldName)
                Field2 = newName;
        }
    }
}
