using System;
using System.Drawing;

namespace dalraRa.Shared
{
    /// <summary>
    /// Access DPI of the current system
    /// </summary>
    public static class Dpi
    {
        /// <summary>
        /// -1 means "not read yet". Each axis is read from the screen once and then cached for the
        /// process.
        /// </summary>
        static int x = -1;
        static int y = -1;

        public static int X
        {
            get
            {
                if (x == -1)
                    x = (int)Graphics.FromHwnd(IntPtr.Zero).DpiX;

                return x;
            }
        }

        public static int Y
        {
            get
            {
                if (y == -1)
                    y = (int)Graphics.FromHwnd(IntPtr.Zero).DpiY;

                return y;
            }
        }
    }

    /// <summary>
    /// Extension methods for some performance- or memory-critical functionality. 
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// In a BDSSummarizationInfo object, UsedFields is built as a comma-separated
        /// list of the fields that are used in the summarization. This method
        /// provides a splitter.
        /// </summary>
        /// <param name="summ"></param>
        /// <returns></returns>
        public static string[] SplitUsedFields(this IBDSVariable summ)
        {
            // Splits on commas only: spaces around names are kept, and ",," yields an empty entry.
            // Null or empty gives an empty array.
            if (!string.IsNullOrEmpty(summ.UsedFields))
                return summ.UsedFields.Split(",".ToCharArray());
            else
                return new string[0];
        }
    }    
}
