namespace Interop.TerritoryDesign
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The .NET events of the engine context's ITDEngineEvents source, wired through
    /// ITDEngineEvents_EventProvider. TDEngineContextClass does not list this interface, because
    /// its ITDEngineContext methods carry the same names; subscribers cast the context to it.
    /// </summary>
    [ComEventInterface(typeof(ITDEngineEvents), typeof(ITDEngineEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface ITDEngineEvents_Event
    {
        event ITDEngineEvents_GetAlignmentLayerNameEventHandler GetAlignmentLayerName;
        event ITDEngineEvents_GetImportVarsTableNameEventHandler GetImportVarsTableName;
        event ITDEngineEvents_GetSeedPointsNameEventHandler GetSeedPointsName;
        event ITDEngineEvents_GetBarriersNameEventHandler GetBarriersName;
        event ITDEngineEvents_GetDatasourceNameEventHandler GetDatasourceName;
        event ITDEngineEvents_GetTerritoryNetworkIndexPathEventHandler GetTerritoryNetworkIndexPath;
        event ITDEngineEvents_OnSavingEventHandler OnSaving;
        event ITDEngineEvents_OnSavedEventHandler OnSaved;
        event ITDEngineEvents_OnTDLayerContentsChangedEventHandler OnTDLayerContentsChanged;
        event ITDEngineEvents_OnShowTDLayerPropertySheetEventHandler OnShowTDLayerPropertySheet;
        event ITDEngineEvents_OnShowTDLevelPropertySheetEventHandler OnShowTDLevelPropertySheet;
        event ITDEngineEvents_OnGetLevelToolTipTextEventHandler OnGetLevelToolTipText;
        event ITDEngineEvents_OnBuildTerritoryIndexRequestEventHandler OnBuildTerritoryIndexRequest;
        event ITDEngineEvents_OnImportChargeableDataEventHandler OnImportChargeableData;
    }
}
