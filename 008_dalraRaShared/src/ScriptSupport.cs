using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace dalraRa.Shared
{
    public enum ScriptLanguage
    {
        VB = 0,
        Python = 1,
        Undefined = 2,
        /// <summary>
        /// Unknown and NotSpecified alias Undefined (2), and Javascript aliases JavaScript (3), so
        /// a check against either name also matches its alias.
        /// </summary>
        Unknown = Undefined,
        JavaScript = 3,
        Javascript = JavaScript,
        NotSpecified = Undefined
    }

    public interface IScriptError
    {
        string Message { get; }
        int Line { get; }
    }

    public struct ScriptError : IScriptError
    {
        public string Message { get; set; }
        public int Line { get; set; }
    }

    public interface IScriptService
    {
        ScriptLanguage ScriptLanguage { get; }
        string GetValuePrefix { get; }
        string GetValueSuffix { get; }
        Task<IScriptError[]> ValidateScript(string code, HashSet<string> knownFields = null, CancellationToken? cancellationToken = null);
    }

    public static class ScriptHelper
    {
        /// <summary>
        /// Matches [Field] or GetValue("Field"), ignoring case. The lazy name stops at the first
        /// closing ] or "), and since . does not cross a newline, a name cannot span lines.
        /// </summary>
        private const string usedFieldsPatternVB = @"(\[|GetValue\(\"")(?<name>.+?)(\""\)|\])";
        /// <summary>
        /// The Python form is !Field! or getValue("Field").
        /// </summary>
        private const string usedFieldsPatternPython = @"(!|getValue\(\"")(?<name>.+?)(\""\)|!)";

        /// <summary>
        /// Regex to extract the used field in a summarization script intended to be
        /// run by VBScript.
        /// </summary>
        public static readonly Regex UsedFieldsRegexVB = new Regex(usedFieldsPatternVB, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        /// <summary>
        /// Regex to extract the used field in a summarization script intended to be
        /// run by Python.
        /// </summary>
        public static readonly Regex UsedFieldsRegexPython = new Regex(usedFieldsPatternPython, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        /// <summary>
        /// Analyze the script code for the names of required fields. Returns an empty array if 'script'
        /// is null or empty.
        /// </summary>
        /// <param name="script"></param>
        /// <param name="scriptLanguage">Python uses the Python regex; any other value uses the VB regex</param>
        /// <returns></returns>
        public static string[] GetUsedFields(string script, ScriptLanguage scriptLanguage)
        {
            if (string.IsNullOrEmpty(script))
                return new string[0];

            // The ordinal set drops exact duplicates only. Names that differ only in case are both
            // kept, even though matching ignores case.
            var usedFields = new HashSet<string>(StringComparer.Ordinal);
            // Every language except Python, including JavaScript and Undefined, uses the VB
            // pattern.
            var regex = scriptLanguage == ScriptLanguage.Python ? UsedFieldsRegexPython : UsedFieldsRegexVB;

            foreach (Match match in regex.Matches(script))
            {
                var usedField = match.Groups["name"].Value;
                usedFields.Add(usedField);
            }
            return usedFields.ToArray();
        }

        public static string GetUsedFieldsAsString(string script, ScriptLanguage scriptLanguage)
        {
            // Returns an empty string for a null or empty script. For VB, "[A]+[B]+[A]" lists A
            // and B once each, joined by commas.
            return string.Join(",", ScriptHelper.GetUsedFields(script, scriptLanguage));
        }
    }
}
