using System;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// Bit 3 is unused, so flag values go 1, 2, 4, 16, 32; test membership with a bitwise AND rather
  /// than by comparing values.
  /// </summary>
  [Flags]
  public enum MetaPropertyOptions
  {
    None = 0,

    CustomSerialization = 1 << 0, // This property provides own serialization
    CustomCloning = 1 << 1, // This property provides own cloning function
    MergeSignificant = 1 << 2, // When merging one component, this property should be respected      
    Attached = 1 << 4, // Don't count this property as filled in ("Attached" properties)    
    EditorInvisible = 1 << 5, // Property not editable by editor

    /// <summary>
    /// Temporary combines three flags: 1 | 2 | 32 = 35. A property with Temporary therefore also
    /// reports CustomSerialization, CustomCloning and EditorInvisible.
    /// </summary>
    Temporary = CustomSerialization
      | CustomCloning
      | EditorInvisible, // This property is for internal use only      
  }
}
