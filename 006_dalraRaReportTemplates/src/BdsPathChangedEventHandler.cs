using System;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// Handler signature for the event raised after a template's BDS reference was replaced.
  /// </summary>
  public delegate void BdsPathChangedEventHandler(object sender, EventArgs e);
}
