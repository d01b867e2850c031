namespace Interop.TerritoryDesign
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The .NET events of the layer extension's ITDLevelFieldsEvents source, wired through
    /// ITDLevelFieldsEvents_EventProvider.
    /// </summary>
    [ComEventInterface(typeof(ITDLevelFieldsEvents), typeof(ITDLevelFieldsEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface ITDLevelFieldsEvents_Event
    {
        event ITDLevelFieldsEvents_FieldAddedEventHandler FieldAdded;
        event ITDLevelFieldsEvents_FieldRemovedEventHandler FieldRemoved;
    }
}
