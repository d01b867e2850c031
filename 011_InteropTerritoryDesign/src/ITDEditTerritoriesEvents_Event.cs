/*
 * Declares the nine .NET events that match the callbacks of the ITDEditTerritoriesEvents source.
 * The runtime implements adding and removing a handler through
 * ITDEditTerritoriesEvents_EventProvider's add_ and remove_ methods of the same event name. A new
 * event therefore needs a matching pair there.
 */
namespace Interop.TerritoryDesign
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The .NET events of the layer extension's ITDEditTerritoriesEvents source, wired through
    /// ITDEditTerritoriesEvents_EventProvider.
    /// </summary>
    [ComEventInterface(typeof(ITDEditTerritoriesEvents), typeof(ITDEditTerritoriesEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface ITDEditTerritoriesEvents_Event
    {
        /// <summary>
        /// TDLayerExtension inherits this interface, so handlers can be attached directly on a
        /// layer extension object.
        /// </summary>
        event ITDEditTerritoriesEvents_LevelAddedEventHandler LevelAdded;
        event ITDEditTerritoriesEvents_LevelNameChangedEventHandler LevelNameChanged;
        event ITDEditTerritoriesEvents_LevelRemovedEventHandler LevelRemoved;
        event ITDEditTerritoriesEvents_TerritoriesAddedEventHandler TerritoriesAdded;
        event ITDEditTerritoriesEvents_TerritoriesDeletedEventHandler TerritoriesDeleted;
        event ITDEditTerritoriesEvents_TerritoryNamesChangedEventHandler TerritoryNamesChanged;
        event ITDEditTerritoriesEvents_TerritoriesContentChangedEventHandler TerritoriesContentChanged;
        event ITDEditTerritoriesEvents_AlignmentFeaturesAssignedEventHandler AlignmentFeaturesAssigned;
        event ITDEditTerritoriesEvents_AlignmentFeaturesRemovedEventHandler AlignmentFeaturesRemoved;
    }
}
