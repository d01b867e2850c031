using System.Collections.Generic;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// Clones an element so that its parameter references point into the given parameter set.
  /// </summary>
  public interface ICloneableElement
  {
    object Clone(IDictionary<string, Parameter> parameters);
  }
}
