/*
 * Callback that receives the MetaElement and the MetaProperty involved in a property change.
 */
namespace dalraRa.ReportTemplates
{
  public interface IMetaPropertyListener
  {
    void OnPropertyChanged(MetaElement sender, MetaProperty property);
  }
}
