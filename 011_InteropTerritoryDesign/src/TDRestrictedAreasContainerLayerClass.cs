/*
 * Wraps a native COM layer object as a .NET class that can be created with new. Every member is an
 * extern declaration whose call the runtime forwards to that COM object, so no logic runs in
 * managed code. The object acts as a group layer: it holds child layers through Add, Delete,
 * Clear, Count and get_Layer. It also answers the drawing, identify, masking, persistence,
 * extension and publishing interfaces it lists. Where two interfaces declare the same member,
 * explicit implementations give the ILayer and ILayer2 callers their own slots, separate from the
 * public members. Persistence follows the IPersistStream contract: GetSizeMax reports a buffer
 * size, Save writes the state, and Load reads that state back in the same layout.
 */
namespace Interop.TerritoryDesign
{
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Display;
    using ESRI.ArcGIS.esriSystem;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    
    
    /// <summary>
    /// ComImport together with this Guid makes new create the COM object registered under that
    /// CLSID, and construction throws if that class is not registered. ClassInterfaceType.None
    /// means the runtime generates no extra class interface, so callers reach the object through
    /// the listed interfaces or through the class members.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("813709A7-8302-4989-B7A3-7B18597F1D74")]
    [ComImport()]
    public class TDRestrictedAreasContainerLayerClass : TDRestrictedAreasContainerLayer, IPersist, IPersistStream, ICompositeLayer, IDisplayAdmin, IDisplayAdmin2, IGeoDataset, IGroupLayer, IIdentify, IIdentify2, ILayer, ILayer2, ILayerDrawingProperties, ILayerEffects, ILayerExtensions, ILayerGeneralProperties, ILayerInfo, ILayerMasking, ILayerPosition, ILayerSymbologyExtents, ILevelMasking, IMapLevel, IPublishLayer, ISymbolLevels
    {
        /// <summary>
        /// ITDRestrictedAreasContainerLayer, the default interface of this coclass.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetupDefaultProperties();

        /// <summary>
        /// Provides access to the CLSID.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetClassID(out System.Guid pClassID);

        /// <summary>
        /// IPersistStream inherits GetClassID from IPersist. This explicit slot answers
        /// IPersistStream callers, and the public GetClassID answers IPersist callers. Both report
        /// the CLSID through the out parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void ESRI.ArcGIS.esriSystem.IPersistStream.GetClassID(out System.Guid pClassID);

        /// <summary>
        /// The object tracks dirtiness against the last Save call that was asked to clear the flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void IsDirty();

        /// <summary>
        /// Under IPersistStream, the stream must be positioned at data that Save of this same class
        /// wrote, because Load reads exactly the layout Save produced.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Load([MarshalAs(UnmanagedType.Interface), In()] ESRI.ArcGIS.esriSystem.IStream pstm);

        /// <summary>
        /// fClearDirty is a COM BOOL passed as an int. Nonzero asks the object to clear its dirty
        /// flag after writing. Zero leaves the flag as it is, as when saving a copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Save([MarshalAs(UnmanagedType.Interface), In()] ESRI.ArcGIS.esriSystem.IStream pstm, [In()] int fClearDirty);

        /// <summary>
        /// pcbSize receives the most bytes Save may need, as a 64-bit unsigned count held in the
        /// _ULARGE_INTEGER structure. A caller can use it to size a stream before saving.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetSizeMax(out _ULARGE_INTEGER pcbSize);

        /// <summary>
        /// Number of child layers in the group. Pair it with get_Layer, whose Index is expected to
        /// run from 0 to Count minus 1.
        /// </summary>
        public virtual extern int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// SpecialName marks this method as the accessor of the indexed COM property Layer, which
        /// C# cannot declare as a property. The child comes back as an ILayer interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ESRI.ArcGIS.Carto.ILayer get_Layer([In()] int Index);

        /// <summary>
        /// These read-only display flags are computed by the native object. Nothing is cached on
        /// the managed side, so each read makes a fresh COM call.
        /// </summary>
        public virtual extern bool UsesFilter
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// IDisplayAdmin and IDisplayAdmin2 both declare UsesFilter. This explicit property fills
        /// the IDisplayAdmin2 slot, and the public UsesFilter fills the other.
        /// </summary>
        extern bool ESRI.ArcGIS.Display.IDisplayAdmin2.UsesFilter
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// No explicit twin is declared for RequiresBanding, so this public getter serves every
        /// listed interface that declares it. The same holds for DoesBlending below.
        /// </summary>
        public virtual extern bool RequiresBanding
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public virtual extern bool DoesBlending
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Calls made through an ILayer or ILayer2 reference go to the explicit setters further
        /// down, not to this public setter.
        /// </summary>
        public virtual extern ESRI.ArcGIS.Geometry.ISpatialReference SpatialReference
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            // The setter serves the write-only SpatialReference of ILayer; the getter belongs to
            // IGeoDataset.
            [param: In(), MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        public virtual extern ESRI.ArcGIS.Geometry.IEnvelope Extent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// The string is marshaled as a COM BSTR in both directions. ILayer and ILayer2 callers
        /// reach the separate explicit Name members below, which go to the same COM object.
        /// </summary>
        public virtual extern string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In(), MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        public virtual extern bool Valid
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public virtual extern ESRI.ArcGIS.Geometry.IEnvelope AreaOfInterest
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [param: In(), MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        public virtual extern double MinimumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        public virtual extern double MaximumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        public virtual extern bool Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// get_TipText below supplies the text that appears when this flag is on.
        /// </summary>
        public virtual extern bool ShowTips
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// x and y give a location and Tolerance a search distance around it. The text comes back
        /// as a BSTR, which the marshaler turns into a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_TipText([In()] double x, [In()] double y, [In()] double Tolerance);

        public virtual extern bool Cached
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Returned as an int that holds esriDrawPhase flags combined bitwise. Test a phase with a
        /// bitwise AND before passing it to Draw.
        /// </summary>
        public virtual extern int SupportedDrawPhases
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The draw phase must be one of those reported by SupportedDrawPhases. TrackCancel may
        /// let the caller stop a long draw.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Draw([In()] ESRI.ArcGIS.esriSystem.esriDrawPhase DrawPhase, [In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Display.IDisplay Display, [In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel TrackCancel);

        /// <summary>
        /// Add, Delete and Clear change the set of children that Count and get_Layer report.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Add([In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Carto.ILayer Layer);

        /// <summary>
        /// Takes the layer instance rather than an index, so the caller needs the same ILayer
        /// reference that it added or that get_Layer returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Delete([In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Carto.ILayer Layer);

        /// <summary>
        /// Removes all children in one call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Clear();

        public virtual extern bool Expanded
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// IIdentify's form takes only the search geometry and offers no way to cancel. The results
        /// come back as an IArray built by the native object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ESRI.ArcGIS.esriSystem.IArray Identify([In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geometry.IGeometry pGeom);

        /// <summary>
        /// IIdentify2's overload adds pTrackCancel so a long search can be stopped. The two
        /// Identify signatures differ in parameter count, so they need no explicit implementation
        /// to stay apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ESRI.ArcGIS.esriSystem.IArray Identify([In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geometry.IGeometry pGeom, [In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel pTrackCancel);

        /// <summary>
        /// Write-only: there is no getter, so a value set here cannot be read back through this
        /// class.
        /// </summary>
        public virtual extern double Scale
        {
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The explicit ILayer members start here and mirror the public ones. Each name shared with
        /// ILayer2 needs its own slot per interface, and a call through an ILayer reference binds
        /// here.
        /// </summary>
        extern string ESRI.ArcGIS.Carto.ILayer.Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern bool ESRI.ArcGIS.Carto.ILayer.Valid
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Get-only here, unlike the public AreaOfInterest, so code holding an ILayer reference can
        /// read the area but not set it.
        /// </summary>
        extern ESRI.ArcGIS.Geometry.IEnvelope ESRI.ArcGIS.Carto.ILayer.AreaOfInterest
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern double ESRI.ArcGIS.Carto.ILayer.MinimumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern double ESRI.ArcGIS.Carto.ILayer.MaximumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool ESRI.ArcGIS.Carto.ILayer.Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool ESRI.ArcGIS.Carto.ILayer.ShowTips
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// The same tip lookup as the public get_TipText, reached when the caller holds an ILayer
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string ESRI.ArcGIS.Carto.ILayer.get_TipText([In()] double x, [In()] double y, [In()] double Tolerance);

        extern bool ESRI.ArcGIS.Carto.ILayer.Cached
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// ILayer's slot for the draw phase flags. They describe which phases ILayer.Draw below
        /// accepts.
        /// </summary>
        extern int ESRI.ArcGIS.Carto.ILayer.SupportedDrawPhases
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Because this explicit setter exists, an ILayer reference assigns the spatial reference
        /// here rather than through the public setter above.
        /// </summary>
        extern ESRI.ArcGIS.Geometry.ISpatialReference ESRI.ArcGIS.Carto.ILayer.SpatialReference
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }

        /// <summary>
        /// Takes the same phase, display and cancel arguments as the public Draw. The native object
        /// receives this call through its ILayer entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void ESRI.ArcGIS.Carto.ILayer.Draw([In()] ESRI.ArcGIS.esriSystem.esriDrawPhase DrawPhase, [In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Display.IDisplay Display, [In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel TrackCancel);

        /// <summary>
        /// ILayer2 repeats the ILayer member names, so it gets its own full set of explicit slots.
        /// A call through an ILayer2 reference binds here, not to the public or ILayer members.
        /// </summary>
        extern string ESRI.ArcGIS.Carto.ILayer2.Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern bool ESRI.ArcGIS.Carto.ILayer2.Valid
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern double ESRI.ArcGIS.Carto.ILayer2.MinimumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern double ESRI.ArcGIS.Carto.ILayer2.MaximumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool ESRI.ArcGIS.Carto.ILayer2.Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool ESRI.ArcGIS.Carto.ILayer2.ShowTips
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string ESRI.ArcGIS.Carto.ILayer2.get_TipText([In()] double x, [In()] double y, [In()] double Tolerance);

        extern bool ESRI.ArcGIS.Carto.ILayer2.Cached
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int ESRI.ArcGIS.Carto.ILayer2.SupportedDrawPhases
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// ILayer2's set-only SpatialReference slot, parallel to the ILayer slot above.
        /// </summary>
        extern ESRI.ArcGIS.Geometry.ISpatialReference ESRI.ArcGIS.Carto.ILayer2.SpatialReference
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }

        /// <summary>
        /// ILayer2's Draw slot, with the same phase and cancel arguments as the other two Draw
        /// members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void ESRI.ArcGIS.Carto.ILayer2.Draw([In()] ESRI.ArcGIS.esriSystem.esriDrawPhase DrawPhase, [In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Display.IDisplay Display, [In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ITrackCancel TrackCancel);

        /// <summary>
        /// This is true when the native layer does not allow its scale range to be edited. Check it
        /// before setting MinimumScale or MaximumScale.
        /// </summary>
        public virtual extern bool ScaleRangeReadOnly
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public virtual extern bool DrawingPropsDirty
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Read this before setting Transparency. SupportsContrastChange and
        /// SupportsBrightnessChange below play the same role for Contrast and Brightness.
        /// </summary>
        public virtual extern bool SupportsTransparency
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public virtual extern bool SupportsContrastChange
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public virtual extern bool SupportsBrightnessChange
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Unlike the other Supports flags, this one also has a setter, so managed code can change
        /// it.
        /// </summary>
        public virtual extern bool SupportsInteractive
        {
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public virtual extern short Transparency
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        public virtual extern short Contrast
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        public virtual extern short Brightness
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// AddExtension and RemoveExtension change this count. get_Extension and RemoveExtension
        /// both take an index that this count bounds.
        /// </summary>
        public virtual extern int ExtensionCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Extensions are plain COM objects returned as IUnknown, so callers cast the result to the
        /// interface they expect.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object get_Extension([In()] int Index);

        /// <summary>
        /// ext is marshaled as IUnknown, so any COM-visible object can be passed. It can be removed
        /// later only by its index.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void AddExtension([In(), MarshalAs(UnmanagedType.IUnknown)] object ext);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void RemoveExtension([In()] int Index);

        /// <summary>
        /// Read-only, unlike MinimumScale. This class has no setter that changes it, and the same
        /// holds for LastMaximumScale.
        /// </summary>
        public virtual extern double LastMinimumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public virtual extern double LastMaximumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public virtual extern string LayerDescription
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In(), MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The image comes back as an int typed as OLE_HANDLE. It is a raw handle value, not a
        /// managed image, and the other three image properties work the same way.
        /// </summary>
        public virtual extern int SmallImage
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: ComAliasName("esriSystem.OLE_HANDLE")]
            get;
        }

        public virtual extern int SmallSelectedImage
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: ComAliasName("esriSystem.OLE_HANDLE")]
            get;
        }

        public virtual extern int LargeImage
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: ComAliasName("esriSystem.OLE_HANDLE")]
            get;
        }

        public virtual extern int LargeSelectedImage
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: ComAliasName("esriSystem.OLE_HANDLE")]
            get;
        }

        /// <summary>
        /// Turns masking on or off as a whole, while set_MaskingLayers and set_LevelMasking hold
        /// the settings for each layer.
        /// </summary>
        public virtual extern bool UseMasking
        {
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// An indexed COM property split into set_ and get_ methods. The first argument picks the
        /// masked layer, and the ISet holds the layers that mask it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        public virtual extern void set_MaskingLayers([In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Carto.ILayer Layer, [In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.ISet MaskingLayers);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ESRI.ArcGIS.esriSystem.ISet get_MaskingLayers([In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Carto.ILayer Layer);

        /// <summary>
        /// Drops the masking recorded for one layer, as set through set_MaskingLayers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ClearMasking([In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Carto.ILayer Layer);

        /// <summary>
        /// The layers that currently have masking assigned, returned as an ISet interface.
        /// </summary>
        public virtual extern ESRI.ArcGIS.esriSystem.ISet MaskedLayers
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        public virtual extern double LayerWeight
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// pRegion goes in as a geometry, and the method returns nothing. Any enlargement for
        /// symbol extents on pDisplay therefore has to land in that same geometry object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ExpandRegionForSymbols([In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Display.IDisplay pDisplay, [In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geometry.IGeometry pRegion);

        /// <summary>
        /// The levels travel as one BSTR string for a pair of masked and masking layers. Read them
        /// back with get_LevelMasking for the same pair.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        public virtual extern void set_LevelMasking([In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Carto.ILayer maskedLayer, [In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Carto.ILayer maskingLayer, [In(), MarshalAs(UnmanagedType.BStr)] string pLevels);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_LevelMasking([In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Carto.ILayer maskedLayer, [In(), MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Carto.ILayer maskingLayer);

        public virtual extern int MapLevel
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        public virtual extern bool SupportsPublishing
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public virtual extern string PublishingDescription
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        public virtual extern bool DataValid
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// bsPadding goes in and the details come out, both marshaled as BSTR strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_DataDetails([In(), MarshalAs(UnmanagedType.BStr)] string bsPadding);

        /// <summary>
        /// Call this once SupportsPublishing and DataValid report true. Publishing
        /// operations depend on the state this call prepares.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void PrepareForPublishing();

        /// <summary>
        /// A flag for ISymbolLevels that can be both read and written.
        /// </summary>
        public virtual extern bool UseSymbolLevels
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

    }
}
