/*
 * Declares shared contracts for the reporting runtime: a data provider lists group names and
 * resolves each name to a group, which indexes characteristics that return values and indices per
 * id.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace dalraRa.ReportingRuntime
{
  public static class DesktopTemplateTypes
  {
    public const string Business = "Business";
    public const string Standard = "Standard";
    public const string Segmentation = "Segmentation";
  }

  /// <summary>
  /// ComVisible(false) keeps this type out of COM type libraries even when the assembly is exposed
  /// to COM.
  /// </summary>
  [ComVisible(false)]
  public enum SSActions { CREATE, OPEN, MANAGE, MANAGE_CUSTOM_TEMPLATES };

  public struct OnlineReportStyleInfo
  {
    public string Name;
    public string Alias;
  }

  [ComVisible(false)]
  public interface IMRIDataProvider
  {
    String[] Groups { get; }
    IMRIGroup GetGroup(string groupName);
  }

  [ComVisible(false)]
  public interface IMRICharacteristic
  {
    string Description { get; }
    double GetValue(string id);
    double GetIndex(string id);
    int Length { get; }
    string Base { get; }
    ProdCode ProdCode { get; }
  }

  [ComVisible(false)]
  public interface IMRIGroup
  {
    string Name { get; }
    IMRICharacteristic this[int index] { get; }
    int Length { get; }
  }

  public enum ReportDataExportFormats { CSV, DBase, Access };

  /// <summary>
  /// OpenReportAfterExecution has the same underlying value 0 as Open, so the two members compare
  /// equal and cannot be told apart at run time.
  /// </summary>
  public enum ReportShellAction { Open, OpenReportAfterExecution = Open };

}
