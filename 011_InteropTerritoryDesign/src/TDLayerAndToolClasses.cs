/*
 * Declares managed wrappers for seven COM classes so that .NET code can create them with new and
 * call into them. Each class carries ComImport and a Guid, so constructing one asks COM to create
 * the object registered under that class id. Each method is extern with InternalCall and has no
 * body, so the runtime forwards the call through the matching COM interface to the native object.
 * The classes declare no fields, so all state lives in the COM objects. Five classes implement
 * IPersistStream and keep state in an IStream; three of those also offer ConvertToContainerLayer,
 * and the other two classes are statistics and index tools.
 */
namespace Interop.TerritoryDesign
{
    /// <summary>
    /// ComImport plus Guid makes new TDSeedPointsContainerLayerClass() create the COM object
    /// registered under that class id, and a COMException is thrown if none is registered.
    /// FCanCreate allows creation, while FHidden and FRestricted ask type browsers and macro
    /// languages not to offer it; managed code can still create it. ClassInterfaceType.None means
    /// no class interface is generated, so callers reach the members through the listed interfaces.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("80C31954-6010-417D-AF87-FFC88DABABA7")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType((short)(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | global::System.Runtime.InteropServices.TypeLibTypeFlags.FRestricted))]
    public class TDSeedPointsContainerLayerClass : global::Interop.TerritoryDesign.TDSeedPointsContainerLayer, global::Interop.TerritoryDesign.ITDUniqueObject, global::Interop.TerritoryDesign.ITDOldUniqueLayerInternal, global::ESRI.ArcGIS.esriSystem.IPersistStream
    {
        
        /// <summary>
        /// Takes the layer as an ITDLayer interface pointer and returns an ILayer interface
        /// pointer. The In attribute marshals the argument into the call only. The signature does
        /// not preserve the HRESULT, so a failing result from the native side is raised as an
        /// exception rather than returned.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern global::ESRI.ArcGIS.Carto.ILayer ConvertToContainerLayer([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::Interop.TerritoryDesign.ITDLayer TDLayer);
        
        /// <summary>
        /// IPersistStream member that fills pClassID with the class id. A reader needs that id to
        /// create the right object before calling Load on the saved data.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetClassID(out global::System.Guid pClassID);
        
        /// <summary>
        /// IPersistStream dirty check, which tests for changes since the last Save that had a
        /// nonzero fClearDirty.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void IsDirty();
        
        /// <summary>
        /// Reads state from pstm at its current position. The data there must have been written by
        /// Save on an object of the same class id, and reading moves the stream past it.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Load([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.esriSystem.IStream pstm);
        
        /// <summary>
        /// Writes state to pstm at its current position. fClearDirty is a COM BOOL: any nonzero
        /// value, such as 1, resets the dirty flag, and 0 leaves it set, as when saving a copy.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Save([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.esriSystem.IStream pstm, [global::System.Runtime.InteropServices.In()] int fClearDirty);
        
        /// <summary>
        /// Fills pcbSize, a 64-bit unsigned structure, with an upper bound on the bytes Save will
        /// write, so a caller can size a stream before saving.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetSizeMax(out global::ESRI.ArcGIS.esriSystem._ULARGE_INTEGER pcbSize);
    }

    /// <summary>
    /// Created by class id like the layer classes, but FCanCreate is its only flag, so it is
    /// neither hidden nor restricted. It implements only the statistics interface and no
    /// IPersistStream, so it cannot be saved to or loaded from a stream.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("412B371C-7734-4313-9EB4-97A2C7E3EB78")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class TDStatisticsCalculatorClass : global::Interop.TerritoryDesign.TDStatisticsCalculator, global::Interop.TerritoryDesign.ITDStatisticsCalculator
    {
        
        /// <summary>
        /// Takes rows through an ICursor and a field position, and returns an IStatisticsResults
        /// interface pointer. Apportionment is an IGeometry marked Optional, so a caller may leave
        /// it out.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern global::ESRI.ArcGIS.esriSystem.IStatisticsResults Statistics([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.Geodatabase.ICursor Cursor, [global::System.Runtime.InteropServices.In()] int FieldIndex, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.Optional()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.Geometry.IGeometry Apportionment);
        
        /// <summary>
        /// Takes the same three inputs as Statistics but returns a single double. FieldIndex is a
        /// zero-based index into the cursor's fields, as ArcObjects numbers them.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern double Median([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.Geodatabase.ICursor Cursor, [global::System.Runtime.InteropServices.In()] int FieldIndex, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.Optional()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.Geometry.IGeometry Apportionment);
        
        /// <summary>
        /// Value is a plain double passed by value, so nothing comes back through it. The only
        /// output is the returned double, and a failure arrives as an exception.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern double PercentValueOfTotal([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.Geodatabase.ICursor TotalCursor, [global::System.Runtime.InteropServices.In()] int TotalFieldIndex, double Value, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.Optional()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.Geometry.IGeometry Apportionment);
        
        /// <summary>
        /// Unlike PercentValueOfTotal, the second quantity comes from another cursor and field
        /// rather than a fixed number. Each index must refer to a field of its own cursor:
        /// TotalFieldIndex to TotalCursor and ValueFieldIndex to ValueCursor.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern double PercentOfTotal([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.Geodatabase.ICursor TotalCursor, [global::System.Runtime.InteropServices.In()] int TotalFieldIndex, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.Geodatabase.ICursor ValueCursor, [global::System.Runtime.InteropServices.In()] int ValueFieldIndex, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.Optional()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.Geometry.IGeometry Apportionment);
        
        /// <summary>
        /// FIDs is marshaled as a SAFEARRAY of 32-bit integers (VT_I4) and passed by reference, the
        /// layer arrives as ITDLayer, and Level is a 32-bit int. Tracker is an optional
        /// ITrackCancel, the ArcObjects hook for progress and cancellation, and can be omitted.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern double BalanceIndex([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=global::System.Runtime.InteropServices.VarEnum.VT_I4)] ref int[] FIDs, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::Interop.TerritoryDesign.ITDLayer TDLayerExtension, [global::System.Runtime.InteropServices.In()] int Level, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.Optional()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
    }

    /// <summary>
    /// Creatable and visible, with a single interface and no persistence support. All its work goes
    /// through the four methods below.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("611E6A43-420B-429E-9626-1026CD19884D")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class TDTerritoryIndexToolsClass : global::Interop.TerritoryDesign.TDTerritoryIndexTools, global::Interop.TerritoryDesign.ITDTerritoryIndexTools
    {
        
        /// <summary>
        /// Takes an IFeatureLayer and an ISpatialReference, both marshaled into the call only as
        /// COM interface pointers.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void InitIndexContainer([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.Carto.IFeatureLayer ALayer, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.Geometry.ISpatialReference WorkingSR);
        
        /// <summary>
        /// Options arrives as an ITDTerritoryIndexOptions pointer. Tracker is optional, so the call
        /// may run with no progress or cancel hook.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CreatePermanentIndex([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::Interop.TerritoryDesign.ITDTerritoryIndexOptions Options, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.Optional()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
        
        /// <summary>
        /// Both version methods take no arguments and return a plain 32-bit int. Because the
        /// HRESULT is not preserved, a failure shows up as an exception and never as a sentinel
        /// value.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetCurrentVersion();
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int ReadContainerVersion();
    }

    /// <summary>
    /// Declared like TDSeedPointsContainerLayerClass, with the same flags, the same three
    /// interfaces and the same persistence members. Only the class id differs, so new creates a
    /// different native object.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("69F42CAB-0E9D-476B-AD75-E7C0EC95666E")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType((short)(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | global::System.Runtime.InteropServices.TypeLibTypeFlags.FRestricted))]
    public class TDTerritoryLevelContainerLayerClass : global::Interop.TerritoryDesign.TDTerritoryLevelContainerLayer, global::Interop.TerritoryDesign.ITDUniqueObject, global::Interop.TerritoryDesign.ITDOldUniqueLayerInternal, global::ESRI.ArcGIS.esriSystem.IPersistStream
    {
        
        /// <summary>
        /// Same signature as the seed-points version. The native object created for this class id
        /// decides which ILayer comes back.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern global::ESRI.ArcGIS.Carto.ILayer ConvertToContainerLayer([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::Interop.TerritoryDesign.ITDLayer TDLayer);
        
        /// <summary>
        /// Gives the class id to store beside saved data, so that a reader creates this class
        /// before calling Load.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetClassID(out global::System.Guid pClassID);
        
        /// <summary>
        /// Checks for changes made since the last Save that cleared the dirty flag.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void IsDirty();
        
        /// <summary>
        /// Reads from the stream's current position. The data must come from a Save on an object of
        /// this same class id.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Load([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.esriSystem.IStream pstm);
        
        /// <summary>
        /// A nonzero fClearDirty resets the dirty flag after writing, and 0 keeps it set.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Save([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.esriSystem.IStream pstm, [global::System.Runtime.InteropServices.In()] int fClearDirty);
        
        /// <summary>
        /// Reports an upper bound, not an exact count, of the bytes Save would write.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetSizeMax(out global::ESRI.ArcGIS.esriSystem._ULARGE_INTEGER pcbSize);
    }

    /// <summary>
    /// A third container-layer class with the same interface set. Stream data saved by one of these
    /// classes is readable only by an object created from the id GetClassID reported, not by its
    /// sibling classes.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("B9049A11-3F27-4B70-841E-10AAE7C1C3AC")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType((short)(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | global::System.Runtime.InteropServices.TypeLibTypeFlags.FRestricted))]
    public class TDTerritoryLevelsContainerLayerClass : global::Interop.TerritoryDesign.TDTerritoryLevelsContainerLayer, global::Interop.TerritoryDesign.ITDUniqueObject, global::Interop.TerritoryDesign.ITDOldUniqueLayerInternal, global::ESRI.ArcGIS.esriSystem.IPersistStream
    {
        
        /// <summary>
        /// Same signature as in the other container-layer classes. The result comes from the native
        /// object behind this class id.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern global::ESRI.ArcGIS.Carto.ILayer ConvertToContainerLayer([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::Interop.TerritoryDesign.ITDLayer TDLayer);
        
        /// <summary>
        /// Class id that a reader uses to recreate this object before Load.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetClassID(out global::System.Guid pClassID);
        
        /// <summary>
        /// Dirty check measured against the last Save that had a nonzero fClearDirty.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void IsDirty();
        
        /// <summary>
        /// Reads state beginning at the stream's current position and advances the stream past it.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Load([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.esriSystem.IStream pstm);
        
        /// <summary>
        /// Writes at the stream's current position, and fClearDirty follows the COM BOOL rule where
        /// nonzero means true.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Save([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.esriSystem.IStream pstm, [global::System.Runtime.InteropServices.In()] int fClearDirty);
        
        /// <summary>
        /// Unsigned 64-bit size bound, which a caller can use to reserve stream space before Save.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetSizeMax(out global::ESRI.ArcGIS.esriSystem._ULARGE_INTEGER pcbSize);
    }

    /// <summary>
    /// Implements ITDUniqueLayer instead of ITDOldUniqueLayerInternal, so it has no
    /// ConvertToContainerLayer. Its only members here are the five IPersistStream methods.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("F6AAF453-8DDC-446A-BA34-FF1B60B8743B")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType((short)(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | global::System.Runtime.InteropServices.TypeLibTypeFlags.FRestricted))]
    public class TDUniqueFeatureLayerClass : global::Interop.TerritoryDesign.TDUniqueFeatureLayer, global::Interop.TerritoryDesign.ITDUniqueObject, global::Interop.TerritoryDesign.ITDUniqueLayer, global::ESRI.ArcGIS.esriSystem.IPersistStream
    {
        
        /// <summary>
        /// Class id needed to recreate this layer before loading its saved stream.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetClassID(out global::System.Guid pClassID);
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void IsDirty();
        
        /// <summary>
        /// Reads state that an earlier Save of this class wrote, starting at the stream's current
        /// position.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Load([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.esriSystem.IStream pstm);
        
        /// <summary>
        /// Appends state at the current position, and a nonzero fClearDirty marks the object clean
        /// afterwards.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Save([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.esriSystem.IStream pstm, [global::System.Runtime.InteropServices.In()] int fClearDirty);
        
        /// <summary>
        /// Upper bound in bytes for what Save will write.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetSizeMax(out global::ESRI.ArcGIS.esriSystem._ULARGE_INTEGER pcbSize);
    }

    /// <summary>
    /// Same interface set and flags as TDUniqueFeatureLayerClass but a different class id. Code
    /// typed to ITDUniqueObject, ITDUniqueLayer or IPersistStream accepts either one, while new
    /// creates a different native object for each.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("5920C7C1-073F-45FE-9A9F-FAED803C8501")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType((short)(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | global::System.Runtime.InteropServices.TypeLibTypeFlags.FRestricted))]
    public class TDUniqueLayerExtensionClass : global::Interop.TerritoryDesign.TDUniqueLayerExtension, global::Interop.TerritoryDesign.ITDUniqueObject, global::Interop.TerritoryDesign.ITDUniqueLayer, global::ESRI.ArcGIS.esriSystem.IPersistStream
    {
        
        /// <summary>
        /// Class id that must be stored beside saved data so that Load runs on this class.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetClassID(out global::System.Guid pClassID);
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void IsDirty();
        
        /// <summary>
        /// Reads from the current stream position, and the data must come from Save on this same
        /// class id.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Load([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.esriSystem.IStream pstm);
        
        /// <summary>
        /// Writes at the current position, and a nonzero fClearDirty resets the dirty flag.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Save([global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] global::ESRI.ArcGIS.esriSystem.IStream pstm, [global::System.Runtime.InteropServices.In()] int fClearDirty);
        
        /// <summary>
        /// Fills a 64-bit unsigned upper bound on the bytes Save would write.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetSizeMax(out global::ESRI.ArcGIS.esriSystem._ULARGE_INTEGER pcbSize);
    }
}
