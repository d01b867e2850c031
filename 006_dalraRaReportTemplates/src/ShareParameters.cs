/*
 * Holds with whom a template is shared: three flags and a group list that the constructor creates
 * empty, which callers fill but cannot replace.
 */
using System.Collections.Generic;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// With whom a template is shared.
  /// </summary>
  public class ShareParameters
  {
    public ShareParameters()
    {
      WithGroups = new List<string>();
    }

    public bool IsSharingRequired { get; set; }
    public bool WithEveryone { get; set; }
    public bool WithOrganization { get; set; }
    public IList<string> WithGroups { get; private set; }
  }
}
