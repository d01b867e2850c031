/*
 * Event handler signature taking the sender and an InvalidBdsEventArgs payload.
 */
namespace dalraRa.ReportTemplates
{
  public delegate void InvalidBdsEventHandler(object sender, InvalidBdsEventArgs e);
}
