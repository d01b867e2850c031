using System;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// Script text helpers. Scripts are stored with each tab written as the %tb% token (the form
    /// the generated percent scripts use); encoding text that holds no tab leaves it unchanged.
    /// </summary>
    public static class Utils
    {
        private const string TabToken = "%tb%";

        public static string EncodeScript(string script)
        {
            return script == null ? null : script.Replace("\t", TabToken);
        }

        public static string DecodeScript(string script)
        {
            return script == null ? null : script.Replace(TabToken, "\t");
        }

        /// <summary>
        /// Ignores case ("vb", "Python", "javascript"). Empty or unknown text gives Unknown.
        /// </summary>
        public static ScriptLanguage ScriptLanguageFromString(string language)
        {
            ScriptLanguage result;
            if (string.IsNullOrEmpty(language) || !Enum.TryParse(language.Trim(), true, out result)
                || !Enum.IsDefined(typeof(ScriptLanguage), result))
                return ScriptLanguage.Unknown;
            return result;
        }
    }
}
