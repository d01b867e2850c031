/*
 * Declares the COM interfaces through which managed code reaches a native territory-design
 * component working over ArcGIS layers: per-level settings, naming, territories, statistics and
 * indexing. Each interface is imported with InterfaceIsIUnknown, so calls go through the vtable in
 * the order members are listed here, not by DispId. Reordering, adding or removing a member
 * therefore shifts every later slot and calls the wrong native method. Strings cross as BSTRs and
 * integer lists as SAFEARRAYs of VT_I4. Many members take an integer Level argument, and long
 * operations accept an optional ITrackCancel.
 */
namespace Interop.TerritoryDesign
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Per-level names, IDs, layers and options, all keyed by an integer level. C# allows only one
    /// indexer per interface, so the level name is the indexer and every other per-level value is a
    /// SpecialName get_/set_ method that callers invoke directly, e.g. get_LevelLayer(level).
    /// </summary>
    [ComImport, Guid("8DC55008-ECFF-41C4-89F0-13A87D5E86F2"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ITDLevelProperties
    {
        [DispId(0x60010000)]
        int LevelsCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// IndexerName publishes the indexer as LevelName to COM and other languages; in C# it is
        /// read and written as props[level], with the name marshalled as a BSTR in both directions.
        /// </summary>
        [IndexerName("LevelName"), DispId(0x60010001)]
        string this[[In] int Level] { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        int get_LevelID([In] int Level);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITDLevelFields get_LevelFields([In] int Level);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.Carto.IFeatureLayer get_LevelLayer([In] int Level);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.Carto.ILayer get_LevelContainerLayer([In] int Level);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.Carto.IFeatureLayer get_LevelCentersLayer([In] int Level);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITDBalancingOptions get_LevelParameters([In] int Level);
        /// <summary>
        /// The setter is listed before the getter, and vtable order follows this listing, so the
        /// two must not be swapped.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_LevelInternalBoundaries([In] int Level, [In] bool ShowInternalBoundaries);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        bool get_LevelInternalBoundaries([In] int Level);
        /// <summary>
        /// Tracker is Optional and may be omitted; ITrackCancel is the ArcObjects hook for progress
        /// and cancellation during long operations.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddLevel([In, MarshalAs(UnmanagedType.BStr)] string LevelName, [In, Optional, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveLevel([In] int Level, [In] bool IgnoreTerritoryLocking, [In, Optional, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
    }
    /// <summary>
    /// Names levels and territories. ApproveLastTerritoryName takes no arguments, so whatever it
    /// approves must come from state the generator keeps between calls.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FOleAutomation), Guid("F156C639-CC52-4E6B-9887-59F6F34E1C17"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITDNameGenerator
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
        /// <summary>
        /// UniqueNamesOnly, like every plain bool in these interfaces, marshals as VARIANT_BOOL,
        /// the COM interop default, because no MarshalAs overrides it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetExternalNames([In] int Level, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Carto.IDataLayer NamesSource, [In, MarshalAs(UnmanagedType.BStr)] string NamesField, [In] bool UniqueNamesOnly, [In, Optional, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
        /// <summary>
        /// Read-only indexer published as AvailableNamesNumber; in C# it is read as
        /// generator[level].
        /// </summary>
        [IndexerName("AvailableNamesNumber"), DispId(0x60010002)]
        int this[[In] int Level] { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GenerateLevelName([In] int Level);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GenerateAbstractTerritoryName([In] int Level);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GenerateDefaultTerritoryName([In] int Level, [In] bool vbUpdateCounter);
        /// <summary>
        /// Unlike the other Generate methods, this takes the territory object itself instead of a
        /// level and returns no value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GenerateTerritoryName([In, MarshalAs(UnmanagedType.Interface)] ITDTerritory TargetTerritory);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ApproveLastTerritoryName();
    }
    /// <summary>
    /// Read-write pairing of a solver chosen from ETDNetworkSolvers with a network dataset given as
    /// a BSTR string.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FOleAutomation), Guid("F7FCBDF9-F201-419A-B2A2-E23EC7DDD40E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITDNetwork
    {
        /// <summary>
        /// The enum crosses the boundary as its underlying integer value.
        /// </summary>
        [DispId(0x60010000)]
        ETDNetworkSolvers NetworkSolver { [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(0x60010002)]
        string NetworkDataset { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
    }
    /// <summary>
    /// FRestricted and FHidden keep this interface out of object browsers and macro languages. Its
    /// one method takes an ITDLayer and returns an ILayer.
    /// </summary>
    [ComImport, Guid("E4ACDFC0-4872-435F-A957-7F9D9733048B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FRestricted | TypeLibTypeFlags.FHidden)]
    public interface ITDOldUniqueLayerInternal
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.Carto.ILayer ConvertToContainerLayer([In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayer);
    }
    /// <summary>
    /// Looks up a BSTR string for a given ITDFieldDescriptor.
    /// </summary>
    [ComImport, Guid("9D03729B-DC92-4E0D-A49F-78EDD587B371"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ITDResultFields
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Get([In, MarshalAs(UnmanagedType.Interface)] ITDFieldDescriptor TDFieldDescriptor);
    }
    /// <summary>
    /// Summaries over rows read from an ICursor at a field index. Statistics, Median,
    /// PercentValueOfTotal and PercentOfTotal each accept an optional Apportionment geometry.
    /// BalanceIndex instead takes FIDs, a layer and a level.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("96CEDB8F-2D6A-4912-9250-48E46431C005"), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ITDStatisticsCalculator
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ESRI.ArcGIS.esriSystem.IStatisticsResults Statistics([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.ICursor Cursor, [In] int FieldIndex, [In, Optional, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geometry.IGeometry Apportionment);
        [MethodImpl(MethodImplOptions.InternalCall)]
        double Median([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.ICursor Cursor, [In] int FieldIndex, [In, Optional, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geometry.IGeometry Apportionment);
        /// <summary>
        /// Value carries no In attribute, but a double passed by value is input-only regardless.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        double PercentValueOfTotal([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.ICursor TotalCursor, [In] int TotalFieldIndex, double Value, [In, Optional, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geometry.IGeometry Apportionment);
        /// <summary>
        /// Takes two cursor and field-index pairs, a total source and a value source, so the two
        /// may read different tables or fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        double PercentOfTotal([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.ICursor TotalCursor, [In] int TotalFieldIndex, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.ICursor ValueCursor, [In] int ValueFieldIndex, [In, Optional, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geometry.IGeometry Apportionment);
        /// <summary>
        /// FIDs is passed by ref to match the native pointer-to-SAFEARRAY signature, so callers
        /// must pass a variable rather than an expression.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        double BalanceIndex([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4), In] ref int[] FIDs, [In, MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In] int Level, [In, Optional, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
    }
    /// <summary>
    /// FRestricted and FHidden hide this interface from browsers and macro languages.
    /// </summary>
    [ComImport, Guid("8AD5DC90-1773-405B-86B6-6193585B5BFE"), TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FRestricted | TypeLibTypeFlags.FHidden), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITDTLWLayerInternal
    {
        /// <summary>
        /// UnmanagedType.Struct means the native side returns a VARIANT. The managed value is
        /// whatever object that VARIANT converts to, and callers must cast it themselves.
        /// </summary>
        [DispId(0x60010000)]
        object RawPointer { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }
    /// <summary>
    /// A single territory: name, level, IDs, feature, parent and children, selection and lock
    /// state, center, and an Update call.
    /// </summary>
    [ComImport, Guid("E677BE59-60FC-47A2-814A-BEDB8F65E09B"), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITDTerritory
    {
        [DispId(0x60010000)]
        string TerritoryName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: MarshalAs(UnmanagedType.BStr), In] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(0x60010002)]
        int TerritoryLevel { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x60010003)]
        int TerritoryID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x60010004)]
        int FeatureID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x60010005)]
        ESRI.ArcGIS.Geodatabase.IFeature Feature { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// ParentTerritory returns the same interface type, so callers can walk up the hierarchy;
        /// ChildTerritories returns an ITDHierarchy for the way down.
        /// </summary>
        [DispId(0x60010006)]
        ITDTerritory ParentTerritory { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x60010007)]
        ITDHierarchy ChildTerritories { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Indexer published as AlignmentFeatures and keyed by the SelectedOnly flag; the SAFEARRAY
        /// of VT_I4 it returns arrives as a managed int[].
        /// </summary>
        [IndexerName("AlignmentFeatures"), DispId(0x60010008)]
        int[] this[bool SelectedOnly] { [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x60010009)]
        bool Selected { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x6001000a)]
        bool Locked { [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(0x6001000c)]
        bool CenterLocked { [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// WKSPoint is an ArcObjects value struct, passed by value, so the caller's point is not
        /// changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetLockedCenter([In, ComAliasName("esriSystem.WKSPoint")] ESRI.ArcGIS.esriSystem.WKSPoint NewLockedCenter);
        /// <summary>
        /// Returns the center and its lock flag together through two out parameters, so both values
        /// come from the same call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetCenter([ComAliasName("esriSystem.WKSPoint")] out ESRI.ArcGIS.esriSystem.WKSPoint Center, out bool Locked);
        /// <summary>
        /// Takes three independent inputs: an UpdateParent flag, a ref SAFEARRAY of field indexes,
        /// and an UpdateGeometry flag. Tracker may be omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Update([In] bool UpdateParent, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4), In] ref int[] FieldsToUpdate, [In] bool UpdateGeometry, [In, Optional, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
    }
    /// <summary>
    /// A read-only subset of ITDTerritory's data: the two IDs and the parent. Its DispIds are
    /// numbered from 0x60010000 independently of ITDTerritory's.
    /// </summary>
    [ComImport, Guid("C6985E41-C29E-4590-AA1A-C2667799C5E5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ITDTerritoryInfo
    {
        [DispId(0x60010000)]
        int TerritoryID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x60010001)]
        int FeatureID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x60010002)]
        ITDTerritory Parent { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }
    /// <summary>
    /// GetWeightAttribute returns, through two out parameters, the same pair of values that
    /// SetWeightAttribute takes: a field name and an ETDSummarizations value.
    /// </summary>
    [ComImport, Guid("69870065-96E5-4D45-B1E5-19A8056C726C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ITDTerritoryCenterAllocationOptions
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetWeightAttribute([In, MarshalAs(UnmanagedType.BStr)] string Field, [In] ETDSummarizations Calc);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetWeightAttribute([MarshalAs(UnmanagedType.BStr)] out string Field, out ETDSummarizations Calc);
    }
    /// <summary>
    /// Hidden and restricted like the other internal interfaces. It takes a feature layer with a
    /// working spatial reference, builds a permanent index from options, and reports two integer
    /// versions.
    /// </summary>
    [ComImport, Guid("63FE6068-79A4-4D7F-BD8F-C974587DA741"), TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FRestricted | TypeLibTypeFlags.FHidden), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITDTerritoryIndexTools
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitIndexContainer([In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Carto.IFeatureLayer ALayer, [In, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geometry.ISpatialReference WorkingSR);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CreatePermanentIndex([In, MarshalAs(UnmanagedType.Interface)] ITDTerritoryIndexOptions Options, [In, Optional, MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetCurrentVersion();
        [MethodImpl(MethodImplOptions.InternalCall)]
        int ReadContainerVersion();
    }
}
