using System;
using System.IO;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingCoreBase.ReportStyles;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// A report rendered into a file. Serializable: the renderer's own application domain opens it.
  /// </summary>
  [Serializable]
  public class FileOutput : IFileOutput
  {
    private FileOutput(string path, string format)
    {
      Path = path;
      Format = format;
    }

    public string Path { get; private set; }

    public string Format { get; private set; }

    /// <summary>
    /// The file of a report folder in the format: the folder's name, the alias of a view style in
    /// brackets, and the format as extension ("Site 1 (Screen).pdf"); other styles add nothing.
    /// </summary>
    public static FileOutput Create(string folder, string format, string style)
    {
      string name = System.IO.Path.GetFileName(folder.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar));
      if (style != null && GlobalStyles.ViewStyles.Contains(style))
        name += " (" + GlobalStyles.GetAlias(style) + ")";
      return new FileOutput(System.IO.Path.Combine(folder, name + "." + format), format);
    }

    /// <summary>
    /// The file given, in the format of its extension (s.xml and s.xlsx included).
    /// </summary>
    public static FileOutput Create(string targetFile)
    {
      string format = System.IO.Path.GetExtension(targetFile).TrimStart('.');
      if (System.IO.Path.GetFileNameWithoutExtension(targetFile).EndsWith(".s", StringComparison.OrdinalIgnoreCase))
        format = "s." + format;
      return new FileOutput(targetFile, format);
    }

    public Stream Open()
    {
      return File.Create(Path);
    }
  }
}
