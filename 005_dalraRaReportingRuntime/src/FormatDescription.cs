/*
 * Describes the report output formats offered in the report wizard and lists them.
 * FormatDescription holds localized display text, an extension token and a stitching flag.
 * ReportFormatDescriptions builds a static Hashtable of seven such descriptions on first use,
 * keyed by the extension token. It then exposes them as a full sequence, a lookup by name and a
 * stitching-only subset. It also keeps the default format list in a global property as one
 * pipe-separated string.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using BACommonInterfacesLib;
using dalraRa.Common;

using BAInterfaces;

namespace dalraRa.ReportingRuntime {
   /// <summary>
   /// The IReportFormatDescription is used by the Report Wizard to get information about the supported report formats
   /// for generating reports.
   /// </summary>
   public class FormatDescription : IReportFormatDescription {
      private string m_description = null;
      private string m_displayName = null;
      private string m_htmlExtType = null;
      private bool   m_supportStitching = false;
      /// <summary>
      /// Each format in the table gets a different Index from 1 to 7. Hashtable enumeration does
      /// not follow these numbers.
      /// </summary>
      public int    Index;
      #region IReportFormatDescription Members

      public override string ToString() {
         return DisplayName;  // this will show in the wizard combo boxes
      }

      public string Description {
         get {
            return m_description;
         }
         set {
            m_description = value;
         }
      }

      public string DisplayName {
         get {
            return m_displayName;
         }
         set {
            m_displayName = value;
         }
      }

      /// <summary>
      /// Prefixes a dot to HtmlExtType: "pdf" gives ".pdf" and "s.xlsx" gives ".s.xlsx". A null
      /// HtmlExtType gives just ".".
      /// </summary>
      public string FileExtenstion {
         get {
            return "." + HtmlExtType;
         }
      }

      public string HtmlExtType {
         get {
            return m_htmlExtType;
         }
         set {
            m_htmlExtType = value;
         }
      }

      public bool SupportStitching {
         get {
            return m_supportStitching;
         }
         set {
            m_supportStitching = value;
         }
      }
      #endregion
   }

   /// <summary>
   /// List of report formts that is supported by BA
   /// </summary>
   public class ReportFormatDescriptions {
      /// <summary>
      /// A single cached table shared by every caller of the static members below.
      /// </summary>
      static System.Collections.Hashtable m_supportedFormats = null;
      static  Hashtable ReportFormatsHash {
         get {
            // The table is rebuilt only when it is null or empty; otherwise the same instance is
            // returned. Hashtable.Add throws on a duplicate key, so each HtmlExtType added below
            // must be unique.
            if (m_supportedFormats == null || m_supportedFormats.Count == 0) {
                m_supportedFormats = new Hashtable();

               // define the supported format here, add more format classes that supports the interface as 
               // needed.
               
               // pdf
               {
                  FormatDescription des = new FormatDescription();
                  des.Description = dalraRa.Common.RMW.GetStr("IDS_ADOBE_FORMAT", typeof(ReportFrameworkUtilities));
                  des.DisplayName = dalraRa.Common.RMW.GetStr("IDS_ADOBE_FORMAT_DISPLAYNAME", typeof(ReportFrameworkUtilities));
                  des.HtmlExtType = "pdf";
                  des.Index = 1;
                  des.SupportStitching = true;
                  // Keys are the lowercase HtmlExtType strings, and GetFormatByName depends on
                  // that because it lowercases the requested name before the lookup.
                  m_supportedFormats.Add(des.HtmlExtType, des);
               }

               // comma separated values
               {
                  FormatDescription des = new FormatDescription();
                  des.Description = dalraRa.Common.RMW.GetStr("IDS_SEPARATED_VALUES", typeof(ReportFrameworkUtilities));
                  des.DisplayName = dalraRa.Common.RMW.GetStr("IDS_SEPARATED_VALUES_DISPLAYNAME", typeof(ReportFrameworkUtilities));
                  des.HtmlExtType = "csv";
                  des.Index = 3;
                  des.SupportStitching = true;
                  m_supportedFormats.Add(des.HtmlExtType, des);
               }
             
               // html file
               {
                  FormatDescription des = new FormatDescription();
                  des.Description = dalraRa.Common.RMW.GetStr("IDS_HTML_FORMAT", typeof(ReportFrameworkUtilities));
                  des.DisplayName = dalraRa.Common.RMW.GetStr("IDS_HTML_FORMAT_DISPLAYNAME", typeof(ReportFrameworkUtilities));
                  des.HtmlExtType = "html";
                  des.Index = 7;
                  des.SupportStitching = true;
                  m_supportedFormats.Add(des.HtmlExtType, des);
               }

               // microsoft excel, xlsx
               {
                  FormatDescription des = new FormatDescription();
                  des.Description = dalraRa.Common.RMW.GetStr("IDS_XLSX_FORMAT", typeof(ReportFrameworkUtilities));
                  des.DisplayName =dalraRa.Common.RMW.GetStr("IDS_XLSX_FORMAT_DISPLAYNAME", typeof(ReportFrameworkUtilities));
                  des.HtmlExtType = "xlsx";
                  des.Index = 5;
                  des.SupportStitching = true;
                  m_supportedFormats.Add(des.HtmlExtType, des);
               }

               // microsoft excel, single xlsx
               {
                  FormatDescription des = new FormatDescription();
                  des.Description = dalraRa.Common.RMW.GetStr("IDS_SXLSX_FORMAT", typeof(ReportFrameworkUtilities));
                  des.DisplayName = dalraRa.Common.RMW.GetStr("IDS_SXLSX_FORMAT_DISPLAYNAME", typeof(ReportFrameworkUtilities));
                  // This format and the "s.xml" entry are the only two with SupportStitching
                  // false, so they are left out of SupportedFormatsForStitchReport.
                  des.HtmlExtType = "s.xlsx";
                  des.Index = 4;
                  des.SupportStitching = false;
                  m_supportedFormats.Add(des.HtmlExtType, des);
               }

               // zipped file
               {
                  FormatDescription des = new FormatDescription();
                  des.Description = dalraRa.Common.RMW.GetStr("IDS_ZIP_FORMAT", typeof(ReportFrameworkUtilities));
                  des.DisplayName = dalraRa.Common.RMW.GetStr("IDS_ZIP_FORMAT_DISPLAYNAME", typeof(ReportFrameworkUtilities));
                  des.HtmlExtType = "zip";
                  des.Index = 6;
                  des.SupportStitching = true;
                  m_supportedFormats.Add(des.HtmlExtType, des);
               }

               // single xml
               {
                  FormatDescription des = new FormatDescription();
                  des.Description = dalraRa.Common.RMW.GetStr("IDS_SXML_FORMAT", typeof(ReportFrameworkUtilities));
                  des.DisplayName = dalraRa.Common.RMW.GetStr("IDS_SXML_FORMAT_DISPLAYNAME", typeof(ReportFrameworkUtilities));
                  des.HtmlExtType = "s.xml";
                  des.Index = 2;
                  des.SupportStitching = false;
                  m_supportedFormats.Add(des.HtmlExtType, des);
               }
            }

            return m_supportedFormats;
         }
      }

      /// <summary>
      /// Yields the descriptions lazily in Hashtable order, not Index order. Each enumeration goes
      /// through ReportFormatsHash, which builds the table if needed.
      /// </summary>
      public static IEnumerable SupportedFormats {
         get {
            foreach (FormatDescription des in ReportFormatsHash.Values) {
                  yield return des;
               }
         }
      }

      /// <summary>
      /// Lowercases the name, so "PDF" finds the "pdf" entry. An unknown name yields null, because
      /// the Hashtable indexer returns null for a missing key. A null name makes ToLower throw, and
      /// the catch rethrows that as BAException.
      /// </summary>
      public static FormatDescription GetFormatByName(string name) {
         try {
            return (FormatDescription)ReportFormatsHash[name.ToLower()];
         } catch {
            throw new BAException(String.Format("Unknown report format: {0}", name));
         }
      }

      /// <summary>
      /// Keeps only the formats whose SupportStitching is true, which is five of the seven.
      /// </summary>
      public static IEnumerable SupportedFormatsForStitchReport {
         get {
            foreach (FormatDescription des in ReportFormatDescriptions.SupportedFormats) {
               if (des.SupportStitching) {
                  yield return des;
               }
            }
         }
      }

      const string REPORT_FORMAT_PROPERTY = "DefaultReportFormats";
      /// <summary>
      /// Reads the stored pipe-separated string and splits it: "pdf|csv" gives {"pdf", "csv"}. When
      /// the property is unset, the result is {"pdf"}. The cast to string throws if a non-string
      /// value is stored.
      /// </summary>
      public static string[] DefaultReportFormats {
         get {
            object properyValue = BARegistryUtilities.GetGlobalProperty(REPORT_FORMAT_PROPERTY);
            if (properyValue == null) {
               properyValue = "pdf";
            }
            return ((string)properyValue).Split('|');
         }
         // Joins the array with '|', so {"pdf", "html"} is stored as "pdf|html". A null or empty
         // array stores null.
         set {
            string formatStr = null;
            if (value != null && value.Length > 0) {
               formatStr = value[0];
               for (int i = 1; i < value.Length; i ++) {
                  formatStr += "|" + value[i];
               }
            }
            BARegistryUtilities.SetGlobalProperty(REPORT_FORMAT_PROPERTY, formatStr);
         }
      }
   }
}
