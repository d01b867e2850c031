using System;
using System.Xml;

namespace HTMLext.Converters.XParser
{
    /// <summary>
    /// XML name checks used when report values become attribute names.
    /// </summary>
    public static class UtilitiesX
    {
        /// <summary>
        /// True when the text cannot be written as an XML attribute name (empty, or not an NCName).
        /// </summary>
        public static bool InvalidAttName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return true;
            try
            {
                XmlConvert.VerifyNCName(name);
                return false;
            }
            catch (XmlException)
            {
                return true;
            }
        }
    }
}
