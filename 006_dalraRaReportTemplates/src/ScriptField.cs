/*
 * A field computed by a user-written VB or Python script. The script is stored encoded in its meta
 * property: the Script property decodes it on read and encodes it on write, and the element's text
 * holds the encoded form. UsedFields is not stored but is parsed from the decoded script on each
 * read through ScriptHelper. Renaming a referenced field rewrites the matching references inside
 * the script text.
 */
using dalraRa.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace dalraRa.ReportTemplates
{
    [XmlElement("Script")]
    public class ScriptField : CalculatedField, IDependentMetaElement
    {
        public static readonly MetaProperty ScriptProperty;
        public static readonly MetaProperty ScriptLanguageProperty;
        public static readonly MetaProperty ScriptUsedFieldsProperty;

        static ScriptField()
        {
            var type = typeof(ScriptField);
            ScriptProperty = MetaProperty.Register("Script", type, typeof(string), new MetaProperty.Metadata(null, MetaPropertyOptions.CustomSerialization | MetaPropertyOptions.MergeSignificant));
            ScriptLanguageProperty = MetaProperty.Register("scriptLanguage", type, typeof(string), new MetaProperty.Metadata(null, MetaPropertyOptions.MergeSignificant));
            // usedFields is exposed twice, as ScriptUsedFields and UsedFieldsString; both read and
            // write this same stored value.
            ScriptUsedFieldsProperty = MetaProperty.Register("usedFields", type, typeof(string), new MetaProperty.Metadata(null, MetaPropertyOptions.MergeSignificant));
        }

        public override CalcTypeEnum CalcType
        {
            get { return CalcTypeEnum.Script; }
        }

        public string ScriptUsedFields
        {
            get { return (string)GetValue(ScriptUsedFieldsProperty); }
            set { SetValue(ScriptUsedFieldsProperty, value); }
        }

        public string Script
        {
            get { return Utils.DecodeScript((string)GetValue(ScriptProperty)); }
            set { SetValue(ScriptProperty, Utils.EncodeScript(value)); }
        }

        public string ScriptLanguage
        {
            get { return (string)GetValue(ScriptLanguageProperty); }
            set { SetValue(ScriptLanguageProperty, value); }
        }

        public override string[] UsedFields
        {
            // This is parsed on every read, so the result follows the current script; the stored
            // language string is converted before parsing.
            get { return ScriptHelper.GetUsedFields(Script, Utils.ScriptLanguageFromString(ScriptLanguage)); }
        }

        public string UsedFieldsString
        {
            get { return (string)GetValue(ScriptUsedFieldsProperty); }
            set { SetValue(ScriptUsedFieldsProperty, value); }
        }

        public override void ToSummarization(IBDSVariable summ)
        {
            summ.Alias = Alias;
            summ.Name = Name;
            summ.SummarizationScript = Script;
            summ.ScriptLanguage = Utils.ScriptLanguageFromString(ScriptLanguage);
            summ.SummaryType = "CALC";
            // A null Type becomes default(DataType) before conversion.
            summ.Type = TypeConvert.GetBDSType(Type.GetValueOrDefault());
            summ.UsedFields = string.Join(",", UsedFields);
            summ.CalcType = "Script";
        }

        protected internal override void ReadXml(XmlElement xml, IDictionary<string, Parameter> parameters)
        {
            base.ReadXml(xml, parameters);
            // This goes through the Script setter, so the text is encoded before storage; line
            // feeds become CR LF first.
            Script = xml.InnerText.Replace("\n", "\r\n");
        }

        protected override void WriteXmlContent(XmlWriter writer)
        {
            // Writes the stored value, which is already encoded, so no EncodeScript call is needed
            // here.
            writer.WriteString((string)GetValue(ScriptProperty));

            base.WriteXmlContent(writer);
        }

        string[] IDependentMetaElement.References
        {
            get { return UsedFields; }
        }

        void IDependentMetaElement.UpdateReference(string oldName, string newName)
        {
            string script = Script;
            if (script == null)
                return;
            bool python = Utils.ScriptLanguageFromString(ScriptLanguage) == dalraRa.Shared.ScriptLanguage.Python;
            // Any language other than Python uses the VB regex. In the Python branch below, the
            // name group's offset within the match keeps the surrounding text: for a match at 10
            // whose name starts at 11 with length 3, one leading character is kept, plus
            // everything from offset 4 onward.
            Regex regex = python
                ? ScriptHelper.UsedFieldsRegexPython
                : ScriptHelper.UsedFieldsRegexVB;
            // Only references whose captured name equals oldName exactly are rewritten; Python
            // references keep their own syntax, others are rewritten in bracket form.
            Script = regex.Replace(script, m => m.Groups["name"].Value != oldName ? m.Value
                : python ? m.Value.Substring(0, m.Groups["name"].Index - m.Index) + newName + m.Value.Substring(m.Groups["name"].Index + m.Groups["name"].Length - m.Index)
                : "[" + newName + "]");
        }
    }
}
