/*
 * Normalizes field names: it upper-cases them, caps their length at 255 and replaces disallowed
 * characters with an underscore. The first character is checked against a stricter set that also
 * bars digits and the underscore. The predicate overload then tries numeric suffixes until the
 * caller accepts a name. ValidateFieldNames uses that overload with the set of names it has
 * already produced, so a batch comes out unique.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dalraRa.ReportTemplates
{
    public class FieldChecker
    {
        public const char InvalidCharReplacement = '_';

        public const int MaxLength = 255;

        public const string InvalidChars = "`~@#$%^&*()-+=|\\,<>?/{}.!'[]:; \n\r";

        public const string InvalidStartingChars = "`~@#$%^&*()-+=|\\,<>?/{}.!'[]:; \n\r_0123456789";

        public static string ValidateFieldName (string name)
        {
            // A null or empty name becomes a single underscore, so name[0] below always exists; an
            // underscore is itself barred as a first character and simply stays as the
            // replacement.
            if (string.IsNullOrEmpty (name))
                name = new String (InvalidCharReplacement, 1);

            name = name.ToUpperInvariant ();

            if (name.Length > MaxLength)
                name = name.Substring (0, MaxLength);

            var chars = new char[name.Length];
            // Example: "1st field" becomes "1ST FIELD" and then "_ST_FIELD", because the leading
            // digit and the space are both replaced.
            chars[0] = IsValidFirstChar (name[0]) ? name[0] : InvalidCharReplacement;
            for (int i = 1; i < name.Length; i++)
                chars[i] = IsValidChar (name[i]) ? name[i] : InvalidCharReplacement;

            return new string (chars);
        }

        public static string ValidateFieldName (string name, Func<string, bool> acceptNamePredicate)
        {
            name = ValidateFieldName (name);
            string baseName = name;

            if (acceptNamePredicate == null)
                return name;

            // We don't expect to have more than a few hundreds of fields at max, int.MaxValue is definetely suffisient for our needs
            for (int i = 0; i < int.MaxValue; i++)
            {
                // The unsuffixed name is tried first, then BASE0, BASE1 and so on. If a suffix
                // would push the name past 255 characters, the base itself is cut and stays cut;
                // for example, a 255-character base becomes 254 characters plus "0".
                if (acceptNamePredicate (name))
                    return name;
                string suffix = i.ToString();

                if (baseName.Length + suffix.Length > MaxLength)
                    baseName = baseName.Substring (0, MaxLength - suffix.Length);
                name = baseName + suffix;
            }

            throw new ArgumentException ("Failed to generate valid name for \"" + name +
                                         "\". None of the names were accepted by acceptNamePredicate callback");
        }

        public static string[] ValidateFieldNames (IEnumerable<string> names)
        {
            var result = new List<string>();
            var validatedNames = new HashSet<string> (StringComparer.Ordinal);

            foreach (string name in names)
            {
                // Names are upper-cased first, so "abc" and "ABC" both validate to "ABC" and the
                // second becomes "ABC0"; an ordinal set is enough because case is already folded.
                string validatedName = ValidateFieldName (name, s => !validatedNames.Contains (s));
                validatedNames.Add (validatedName);
                result.Add (validatedName);
            }

            return result.ToArray();
        }

        public static bool IsValidChar (char c)
        {
            if (InvalidChars.Contains (c))
                return false;
            return true;
        }

        public static bool IsValidFirstChar (char c)
        {
            if (InvalidStartingChars.Contains (c))
                return false;
            return true;
        }
    }
}
