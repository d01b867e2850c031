/*
 * A ratio of two fields, Numerator over Denominator, optionally rounded and multiplied by 100,
 * emitted as a VB or Python script. The script is generated lazily for the chosen ScriptLanguage
 * and cached in a field. The cache is dropped when the language changes or when any of the five
 * ratio properties changes through OnPropertyChanged. ToSummarization and WriteXmlContent both go
 * through GetScript, so a language must be set first. ReadXml puts the element's text straight
 * into the cache.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using dalraRa.ReportingCoreBase;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    [XmlElement("PercentCalc")]
    public class PercentCalcField : CalculatedField, IDependentMetaElement
    {
        private static readonly MetaProperty DenominatorProperty;
        private static readonly MetaProperty DenominatorDecimalsProperty;
        private static readonly MetaProperty MultiplyBy100Property;
        private static readonly MetaProperty NumeratorProperty;
        private static readonly MetaProperty NumeratorDecimalsProperty;
        private static HashSet<MetaProperty> scriptProperties;
        string script;

        static PercentCalcField()
        {
            var type = typeof(PercentCalcField);
            DenominatorProperty = MetaProperty.Register("Denominator", type, typeof(string), new MetaProperty.Metadata
            {
                Options = MetaPropertyOptions.MergeSignificant
            });
            DenominatorDecimalsProperty = MetaProperty.Register("DenominatorDecimals", type, typeof(int?), new MetaProperty.Metadata
            {
                DefaultValue = null
            });
            // MultiplyBy100 defaults to true, which makes CalcType Percentage; false turns it into
            // Average and drops the "* 100" from the script.
            MultiplyBy100Property = MetaProperty.Register("MultiplyBy100", type, typeof(bool), new MetaProperty.Metadata
            {
                DefaultValue = Boxes.True,
                Options = MetaPropertyOptions.MergeSignificant
            });
            NumeratorProperty = MetaProperty.Register("Numerator", type, typeof(string), new MetaProperty.Metadata
            {
                Options = MetaPropertyOptions.MergeSignificant
            });
            NumeratorDecimalsProperty = MetaProperty.Register("NumeratorDecimals", type, typeof(int?), new MetaProperty.Metadata
            {
                DefaultValue = null,
            });
            // For this type, the Units property defaults to "PCT" rather than null.
            ValueTypeProperty.OverrideMetadata(type, new MetaProperty.Metadata
            {
                DefaultValue = "PCT"
            });
        }

        public string Denominator
        {
            get { return (string)GetValue(DenominatorProperty); }
            set { SetValue(DenominatorProperty, value); }
        }

        public int? DenominatorDecimals
        {
            get { return (int?)GetValue(DenominatorDecimalsProperty); }
            set { SetValue(DenominatorDecimalsProperty, value); }
        }

        public bool MultiplyBy100
        {
            get { return (bool)GetValue(MultiplyBy100Property); }
            set { SetValue(MultiplyBy100Property, Boxes.Box(value)); }
        }

        public string Numerator
        {
            get { return (string)GetValue(NumeratorProperty); }
            set { SetValue(NumeratorProperty, value); }
        }

        public int? NumeratorDecimals
        {
            get { return (int?)GetValue(NumeratorDecimalsProperty); }
            set { SetValue(NumeratorDecimalsProperty, value); }
        }

        public override CalcTypeEnum CalcType
        {
            get { return MultiplyBy100 ? CalcTypeEnum.Percentage : CalcTypeEnum.Average; }
        }

        public override string[] UsedFields
        {
            get { return new[] {Numerator, Denominator}; }
        }

        public override void ToSummarization(IBDSVariable summ)
        {
            summ.Alias = Alias;
            summ.Name = Name;
            summ.ScriptLanguage = ScriptLanguage;
            summ.SummarizationScript = Utils.EncodeScript(GetScript());
            if (MultiplyBy100)
                summ.CalcType = "Percentage," + NumeratorDecimals + "," + DenominatorDecimals;
            else
                summ.CalcType = "Average," + NumeratorDecimals + "," + DenominatorDecimals;
            summ.SummaryType = "CALC";
            summ.UsedFields = Numerator + "," + Denominator;
        }

        /// <summary>
        /// Built on first use and shared by all instances, it lists the properties the generated
        /// script text depends on.
        /// </summary>
        private static HashSet<MetaProperty> ScriptProperties
        {
            get
            {
                if (scriptProperties == null)
                {
                    scriptProperties = new HashSet<MetaProperty>();
                    scriptProperties.Add(DenominatorProperty);
                    scriptProperties.Add(DenominatorDecimalsProperty);
                    scriptProperties.Add(MultiplyBy100Property);
                    scriptProperties.Add(NumeratorProperty);
                    scriptProperties.Add(NumeratorDecimalsProperty);
                }
                return scriptProperties;
            }
        }

        public ScriptLanguage ScriptLanguage
        {
            get
            {
                return _sl;
            }
            set
            {
                // Assigning the same language keeps the cached script; a different one discards
                // it, including text loaded by ReadXml.
                if (_sl != value)
                {
                    _sl = value;
                    script = null;
                }
            }
        }

        private string GetScript()
        {
            if (script != null)
                return script;
            // The backing field starts as Undefined, so this throws ArgumentException until
            // ScriptLanguage is set to VB or Python.
            switch (ScriptLanguage)
            {
                case ScriptLanguage.VB:
                    script = GetVBScript();
                    break;
                case ScriptLanguage.Python:
                    script = GetPythonScript();
                    break;
                default:
                    throw new ArgumentException("Unknown script language", "language");
            }

            return script;
        }

        private string GetVBScript()
        {
            string numerator;
            // Example: Numerator A with 2 decimals, Denominator B with none and MultiplyBy100 true
            // give "base = [B]" followed by "If base = 0 Then ReturnValue(0) Else
            // ReturnValue(Round([A], 2) / base * 100)", so a zero denominator yields 0.
            if (NumeratorDecimals.HasValue)
                numerator = string.Format("Round([{0}], {1})", Numerator, NumeratorDecimals);
            else
                numerator = string.Format("[{0}]", Numerator);
            string denominator;
            if (DenominatorDecimals.HasValue)
                denominator = string.Format("Round([{0}], {1})", Denominator, DenominatorDecimals);
            else
                denominator = string.Format("[{0}]", Denominator);
            if (MultiplyBy100)
                return string.Format("base = {1}\r\nIf base = 0 Then ReturnValue(0) Else ReturnValue({0} / base * 100)",
                    numerator, denominator);
            return string.Format("base = {1}\r\nIf base = 0 Then ReturnValue(0) Else ReturnValue({0} / base)", numerator,
                denominator);
        }

        private string GetPythonScript()
        {
            // The logic matches the VB form, but lines are joined with Environment.NewLine, fields
            // are written as !name! and rounding uses round(); {0} is the numerator and {1} the
            // denominator.
            return string.Format(string.Join(Environment.NewLine,
                "base = {1}",
                "if base == 0:",
                "%tb%returnValue(0)",
                "else:",
                "%tb%returnValue({0} / base" + (MultiplyBy100 ? " * 100" : "") + ")"),
                NumeratorDecimals.HasValue ? string.Format("round(!{0}!, {1})", Numerator, NumeratorDecimals.Value) : string.Format("!{0}!", Numerator),
                DenominatorDecimals.HasValue ? string.Format("round(!{0}!, {1})", Denominator, DenominatorDecimals.Value) : string.Format("!{0}!", Denominator));
        }

        protected override void OnPropertyChanged(MetaProperty property)
        {
            base.OnPropertyChanged(property);

            // Base handling runs first; only the listed script properties clear the cache, so
            // changing Alias or Name leaves it intact.
            if (script != null && ScriptProperties.Contains(property))
                script = null;
        }

        protected internal override void ReadXml(XmlElement xml, IDictionary<string, Parameter> parameters)
        {
            base.ReadXml(xml, parameters);
            // This is assigned after base.ReadXml, so any property changes the base read triggers
            // clear the cache before this text is stored; line feeds are widened to CR LF.
            script = xml.InnerText.Replace("\n", "\r\n");
        }

        protected override void WriteXmlContent(XmlWriter writer)
        {
            // The encoded script is written as element text ahead of the base content.
            writer.WriteString(Utils.EncodeScript(GetScript()));
            base.WriteXmlContent(writer);
        }

        string[] IDependentMetaElement.References
        {
            get { return UsedFields; }
        }

        void IDependentMetaElement.UpdateReference(string oldName, string newName)
        {
            // Numerator and Denominator are checked separately, so a name used as both is renamed
            // in both; each change clears the cached script.
            if (Numerator == oldName)
                Numerator = newName;
            if (Denominator == oldName)
                Denominator = newName;
        }

        /// <summary>
        /// This backing field for ScriptLanguage is not a meta property, so OnPropertyChanged never
        /// sees it and the setter clears the cache itself.
        /// </summary>
        ScriptLanguage _sl = ScriptLanguage.Undefined;
    }
}
