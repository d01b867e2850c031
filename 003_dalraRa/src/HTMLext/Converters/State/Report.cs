using System;
using System.Collections.Generic;

namespace HTMLext.Converters.State {
  /// <summary>
  /// Store info about report style
  /// </summary>
  public class ReportStyle {
    /// <summary>
    /// Style name to value; a repeated Name within one style keeps the last value.
    /// </summary>
    private readonly Dictionary<string, string> name2Value = new Dictionary<string, string>();
    public ReportStyle(Excel.ExcelNode child) {
      foreach (Excel.ExcelNode item in child) {
        string name = item["Name"];
        string value = item["Value"];
        name2Value[name] = value;
      }
    }
    /// <summary>
    /// Following styles are present: border, border-top, border-bottom,
    /// border-left, border-right
    /// Each border style should be in [witdth] [type] format (e.g. 1pt solid)
    /// </summary>
    public string GetStyleString(string name) {
      // A missing style yields an empty string, never null, so callers can test Length.
      if (!name2Value.ContainsKey(name)) {
        return "";
      }
      return name2Value[name]; 
    }
  }
  /// <summary>
  /// Provide access to a ReportStyle
  /// </summary>
  public static class ReportStyles {
    private static bool initialized = false;
    private static readonly Dictionary<string, ReportStyle> Styles = new Dictionary<string, ReportStyle>();
    public static ReportStyle GetStyle(string name) {
      // Loads on first use. The flag is set only after every style is read, so a load that throws
      // is retried on the next call.
      if (!initialized) {
        initialize();
      }
      if (Styles.ContainsKey(name)) {
        return Styles[name];
      }
      // Unknown names fall back to the Screen style; if the file defines no Screen style, the
      // indexer throws KeyNotFoundException.
      return Styles["Screen"];
    }
    /// <summary>
    /// Set path to Report style for Web service. Call BEFORE any another calls.
    /// </summary>
    /// <param name="path">Web service path to styles file</param>
    public static void Initialize(string path) {
      // Sets the path before loading so ReportStylesFile picks the web service folder instead of
      // the assembly folder.
      WebServiceWorks = true;
      WebServiceReportStyles = path;
      initialize();
    }

    private static void initialize() {
      // The lookup order is: the assembly folder, replaced by the web service folder when one is
      // set, then the registry.
      string styleFile = ReportStylesFile;
      if (!System.IO.File.Exists(styleFile)) {
        throw new System.IO.FileNotFoundException("Report styles file is not found: " + styleFile);
      }
      Excel.ExcelNode doc = new Excel.ExcelNode(System.Xml.XmlReader.Create(styleFile))[0];
      foreach(Excel.ExcelNode style in doc) {
        if (style.Name == "ReportStyle") {
          // Only ReportStyle elements are read, keyed by their Name attribute; a later duplicate
          // replaces the earlier one.
          Styles[style["Name"]] = new ReportStyle(style);        
        }
      }
      initialized = true;
    }
    internal static string ReportStylesFile {
      get {
        string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(
          System.Reflection.Assembly.GetExecutingAssembly().Location), "ReportStyles.xml");
        if (WebServiceReportStyles.Length > 0) {
          path = System.IO.Path.Combine(WebServiceReportStyles, "ReportStyles.xml");
        }
        if (!System.IO.File.Exists(path)) {
          // The registry is read only when the file chosen above does not exist; a missing key
          // makes OpenSubKey return null.
          using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\ESRI\BusinessAnalyst\GlobalProperties")) {
            string id = (string)key.GetValue("Default Dataset ID");
            using (Microsoft.Win32.RegistryKey datasets = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\ESRI\BusinessAnalyst\Datasets\" + id)) {
              path = datasets.GetValue("ReportStylesFile") as string;
            }
            // An empty registry value is an error, so the caller never gets an empty path.
            if (string.IsNullOrEmpty(path)) {
              throw new Exception(@"The registry value is not set: SOFTWARE\ESRI\BusinessAnalyst\Datasets\" + id + @"\ReportStylesFile"); 
            }
          }
        }
        return path;
      }
    }
    /// <summary>
    /// Set to true by Initialize when styles are supplied by a Web service
    /// </summary>
    public static bool WebServiceWorks = false;
    /// <summary>
    /// If WebServiceReportStyles is non-empty then this is path where Report Styles file located
    /// Set WebServiceReportStyles to some path in *.aspx to use this flag
    /// </summary>
    public static string WebServiceReportStyles = "";
  }
  /// <summary>
  /// Get border information from HTML style tag
  /// </summary>
  /// <example>
  /// Example of style for border: 0pt
  /// </example>
  internal class Border : ICloneable {
    internal float width;
    internal string style;
    internal string color;

    internal Border() { 
      // 1. Create the default border
      width = 0F;
      // A default border has zero width, solid style and black colour until SetStyle changes it.
      style = "solid";
      color = "black";
    }
    internal bool SetStyle(string style) {
      // 2. Parse style attribute
      string[] range = style.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      if (range.Length == 0) {
        return false;
      }
      bool parsed = false;
      foreach (string current in range) {
        // Only "none" and "solid" are known styles; any other token is tried as a width, and one
        // that does not parse is ignored without an error.
        if (current == "none" || current == "solid") {
          this.style = current;
          parsed = true;
      } else {
          float width;
          if (dalraRa.ReportingCoreBase.Utilities.TryParse(current, out width)) {
            this.width = width;
            parsed = true;
          }
        }
      }
      // True if at least one token was understood; the colour is never changed by parsing.
      return parsed;
    }
    #region ICloneable Members
    public object Clone() {
      return this.MemberwiseClone();
    }
    #endregion
    public string GetHtmlStyle() {
      return width.ToString() + @"pt " + style + @" " + color + @";";
    }
  }
  /// <summary>
  /// Get border information from HTML style tag
  /// </summary>
  /// <example>
  /// Example of style for border: border:1pt solid;border-top:1pt solid;border-bottom:1pt solid;border-left:1pt solid;border-right:1pt solid;
  /// </example>
  public class BorderCell : ICloneable {
    private Border all  = null;
    private Border top = null;
    private Border left = null;
    private Border right = null;
    private Border bottom = null;

    public BorderCell() { 
    }
    public bool SetStyle(string style) {
      // 1. Separate name of attribute and tags and check
      string[] range = style.Split(new char[] { ':' });
      if (range.Length != 2) {
        return false;
      }
      string name = range[0].Trim();
      string value = range[1].Trim();
      // 2. use attributte style by cell borders
      // 2.1 All borders
      if (name == "border") {
        // The border object is created on first use and reused, so a later declaration for the
        // same side updates only the tokens it contains.
        if (all == null) {
          all = new Border();
        }
        // The inner parse result is ignored: a known name returns true even when its value cannot
        // be parsed.
        all.SetStyle(value);
        return true;
      }
      // 2.2 Top border
      if (name == "border-top") {
        if (top == null) {
          top = new Border();
        }
        top.SetStyle(value);
        return true;
      }
      // 2.3 Left border
      if (name == "border-left") {
        if (left == null) {
          left = new Border();
        }
        left.SetStyle(value);
        return true;
      }
      // 2.4 Right border
      if (name == "border-right") {
        if (right == null) {
          right = new Border();
        }
        right.SetStyle(value);
        return true;
      }
      // 2.5 Bottom border
      if (name == "border-bottom") {
        if (bottom == null) {
          bottom = new Border();
        }
        bottom.SetStyle(value);
        return true;
      }
      return false;
    }

    public bool IsSet() {
      return all != null;
    }
    /// <summary>
    /// Reading this when IsSet is false throws NullReferenceException, since all is null. The same
    /// holds for each side property and its IsSet method.
    /// </summary>
    public float BorderWidth {
      get { 
        return all.width;
      }
    }
    public bool IsSetTop() {
      return top != null;
    }
    public float BorderWidthTop {
      get { 
        return top.width;
      }
    }
    public bool IsSetLeft() {
      return left != null;
    }
    public float BorderWidthLeft {
      get { 
        return left.width;
      }
    }
    public bool IsSetRight() {
      return right != null;
    }
    public float BorderWidthRight {
      get { 
        return right.width;
      }
    }
    public bool IsSetBottom() {
      return bottom != null;
    }
    public float BorderWidthBottom {
      get { 
        return bottom.width;
      }
    }
    #region ICloneable Members
    public object Clone() {
      // MemberwiseClone would share the Border objects, so each one is copied to keep the clone
      // independent.
      BorderCell injection = (BorderCell)this.MemberwiseClone();
      if (all != null) {
        injection.all = (Border)all.Clone();
      }
      if (top != null) {
        injection.top = (Border)top.Clone();
      }
      if (left != null) {
        injection.left = (Border)left.Clone();
      }
      if (right != null) {
        injection.right = (Border)right.Clone();
      }
      if (bottom != null) {
        injection.bottom = (Border)bottom.Clone();
      }
      return injection;
    }
    #endregion
    public string GetHtmlStyle() {
      string str = string.Empty;
      if (all != null) {
        // The output is one declaration per border that is set, in the order all, top, left,
        // right, bottom, each ending with a semicolon.
        str += @"border: " + all.GetHtmlStyle();
      }
      if (top != null) {
        str += @"border-top: " + top.GetHtmlStyle();
      }
      if (left != null) {
        str += @"border-left: " + left.GetHtmlStyle();
      }
      if (right != null) {
        str += @"border-right: " + right.GetHtmlStyle();
      }
      if (bottom != null) {
        str += @"border-bottom: " + bottom.GetHtmlStyle();
      }
      return str;
    }
  }
}
