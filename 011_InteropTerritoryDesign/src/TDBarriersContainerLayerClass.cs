/*
 * Wraps a COM-created group layer so .NET code can drive it through ArcGIS interfaces. The class
 * is marked ComImport with a fixed Guid and FCanCreate, so `new TDBarriersContainerLayerClass()`
 * makes the runtime create the coclass with that CLSID. Each extern member marked InternalCall has
 * no managed body: the runtime routes the call to the matching slot of the COM interface it
 * belongs to. The class keeps no managed fields, so every call, through any listed interface, acts
 * on the one wrapped COM object; strings cross as BSTRs and interface-typed arguments as COM
 * interface pointers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace Interop.TerritoryDesign
{
    /// <summary>
    /// ClassInterfaceType.None stops the runtime from generating a class interface, so the object
    /// is reached only through the interfaces listed here. Members written as explicit
    /// implementations (ILayer.Name, ILayer2.Draw and the like) answer only when the instance is
    /// cast to that interface; the public virtual members of the same name serve the other
    /// interfaces that declare them.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("96310D86-12B4-4DF8-A2C1-EAB8B094562B")]
    public class TDBarriersContainerLayerClass : TDBarriersContainerLayer, IPersist, IPersistStream, ICompositeLayer, IDisplayAdmin, IDisplayAdmin2, IGeoDataset, IGroupLayer, IIdentify, IIdentify2, ILayer, ILayer2, ILayerDrawingProperties, ILayerEffects, ILayerExtensions, ILayerGeneralProperties, ILayerInfo, ILayerMasking, ILayerPosition, ILayerSymbologyExtents, ILevelMasking, IMapLevel, IPublishLayer, ISymbolLevels
    {
        /// <summary>
        /// Returns the class identifier through the out parameter, for IPersist. IPersistStream
        /// inherits the same method and gets its own explicit slot below.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetClassID(out Guid pClassID);

        /// <summary>
        /// Explicit slot so that a caller holding IPersistStream reaches GetClassID without going
        /// through the public IPersist member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IPersistStream.GetClassID(out Guid pClassID);

        /// <summary>
        /// Declared void, so the HRESULT is not returned to the caller: a failure code becomes a
        /// managed exception, and a success code, S_OK or S_FALSE alike, returns normally with
        /// nothing to tell them apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void IsDirty();

        /// <summary>
        /// Restores the object's state from the stream passed in as a COM interface pointer; the
        /// stream must be positioned where a matching Save wrote.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void Load([In, MarshalAs(UnmanagedType.Interface)] IStream pstm);

        /// <summary>
        /// fClearDirty is a COM BOOL carried as int: any nonzero value asks the object to clear its
        /// dirty flag after writing, and 0 leaves it set.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual  void Save([In, MarshalAs(UnmanagedType.Interface)] IStream pstm, [In] int fClearDirty);

        /// <summary>
        /// Reports through an unsigned 64-bit structure how many bytes Save may need, so a caller
        /// can size a stream before saving.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetSizeMax(out _ULARGE_INTEGER pcbSize);

        /// <summary>
        /// Number of child layers held by the composite. Valid arguments to get_Layer run from 0 to
        /// Count - 1, so an empty container has Count 0 and no valid index.
        /// </summary>
        public extern virtual int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// SpecialName with the get_ prefix is how an indexed COM property appears in C#: it is
        /// called as a method with the index. The index goes to the COM object unchanged, with no
        /// managed range check.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual ILayer get_Layer([In] int Index);

        /// <summary>
        /// Public member for IDisplayAdmin; IDisplayAdmin2 repeats the property and gets its own
        /// explicit slot below.
        /// </summary>
        public extern virtual bool UsesFilter
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDisplayAdmin2.UsesFilter
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only flag the object reports about its own drawing; it is not set from managed
        /// code.
        /// </summary>
        public extern virtual bool RequiresBanding
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public extern virtual bool DoesBlending
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Getter and setter both marshal the value as a COM interface pointer. Through ILayer and
        /// ILayer2 the explicit members further down expose only the setter.
        /// </summary>
        public extern virtual ISpatialReference SpatialReference
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }

        /// <summary>
        /// Read-only here; Extent has no setter in this wrapper.
        /// </summary>
        public extern virtual IEnvelope Extent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Name crosses as a BSTR in both directions; a managed string is turned into a BSTR for
        /// the setter and a returned BSTR becomes a managed string.
        /// </summary>
        public extern virtual string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        public extern virtual bool Valid
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The public property has a setter, but the explicit ILayer version below offers only a
        /// getter, so a caller holding ILayer can read this value but not change it.
        /// </summary>
        public extern virtual IEnvelope AreaOfInterest
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }

        /// <summary>
        /// Scale bounds are plain doubles handed to the COM object; this wrapper makes no ordering
        /// check between MinimumScale and MaximumScale.
        /// </summary>
        public extern virtual double MinimumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        public extern virtual double MaximumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        public extern virtual bool Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        public extern virtual bool ShowTips
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Indexed property called as a method: x and y give a map location and Tolerance a search
        /// distance, all passed straight through as doubles, and the tip text comes back as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string get_TipText([In] double x, [In] double y, [In] double Tolerance);

        public extern virtual bool Cached
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Returned as a plain int rather than esriDrawPhase, so callers cast esriDrawPhase values
        /// to int to compare with it.
        /// </summary>
        public extern virtual int SupportedDrawPhases
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Draws one phase onto the given display; TrackCancel is passed as an interface pointer
        /// and may be null if the COM side accepts that.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void Draw([In] esriDrawPhase DrawPhase, [In, MarshalAs(UnmanagedType.Interface)] IDisplay Display, [In, MarshalAs(UnmanagedType.Interface)] ITrackCancel TrackCancel);

        /// <summary>
        /// Add, Delete and Clear change the child collection that Count and get_Layer read, so
        /// indexes taken before one of these calls may no longer match afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual  void Add([In, MarshalAs(UnmanagedType.Interface)] ILayer Layer);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void Delete([In, MarshalAs(UnmanagedType.Interface)] ILayer Layer);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void Clear();

        public extern virtual bool Expanded
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Two overloads: this one serves IIdentify; the next adds an ITrackCancel for IIdentify2.
        /// Both return the results as an IArray.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual IArray Identify([In, MarshalAs(UnmanagedType.Interface)] IGeometry pGeom);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual IArray Identify([In, MarshalAs(UnmanagedType.Interface)] IGeometry pGeom, [In, MarshalAs(UnmanagedType.Interface)] ITrackCancel pTrackCancel);

        /// <summary>
        /// Set-only: the wrapper gives no way to read Scale back.
        /// </summary>
        public extern virtual double Scale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// The explicit ILayer members from here to ILayer.Draw repeat the public ones, with the
        /// differences noted at AreaOfInterest and SpatialReference. Each still calls into the same
        /// COM object through its own interface slot.
        /// </summary>
        extern string ILayer.Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern bool ILayer.Valid
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Getter only through ILayer; the public AreaOfInterest above also allows setting.
        /// </summary>
        extern IEnvelope ILayer.AreaOfInterest
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern double ILayer.MinimumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern double ILayer.MaximumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern bool ILayer.Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern bool ILayer.ShowTips
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string ILayer.get_TipText([In] double x, [In] double y, [In] double Tolerance);

        extern bool ILayer.Cached
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern int ILayer.SupportedDrawPhases
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Set-only through ILayer; reading the spatial reference needs the public property or
        /// IGeoDataset.
        /// </summary>
        extern ISpatialReference ILayer.SpatialReference
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void ILayer.Draw([In] esriDrawPhase DrawPhase, [In, MarshalAs(UnmanagedType.Interface)] IDisplay Display, [In, MarshalAs(UnmanagedType.Interface)] ITrackCancel TrackCancel);

        /// <summary>
        /// ILayer2 inherits ILayer, so each member it shares with ILayer needs its own explicit
        /// slot here as well.
        /// </summary>
        extern string ILayer2.Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern bool ILayer2.Valid
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern double ILayer2.MinimumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern double ILayer2.MaximumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern bool ILayer2.Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern bool ILayer2.ShowTips
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string ILayer2.get_TipText([In] double x, [In] double y, [In] double Tolerance);

        extern bool ILayer2.Cached
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern int ILayer2.SupportedDrawPhases
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// As with ILayer, SpatialReference is set-only through ILayer2.
        /// </summary>
        extern ISpatialReference ILayer2.SpatialReference
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void ILayer2.Draw([In] esriDrawPhase DrawPhase, [In, MarshalAs(UnmanagedType.Interface)] IDisplay Display, [In, MarshalAs(UnmanagedType.Interface)] ITrackCancel TrackCancel);

        /// <summary>
        /// Tells callers whether the scale range may be changed; it does not stop the MinimumScale
        /// and MaximumScale setters in this wrapper from being called.
        /// </summary>
        public extern virtual bool ScaleRangeReadOnly
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read and write flag kept by the COM object; the setter lets a caller mark or clear it.
        /// </summary>
        public extern virtual bool DrawingPropsDirty
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// The three Supports flags are read-only and describe what the object claims to handle.
        /// The Transparency, Contrast and Brightness setters below do not check them.
        /// </summary>
        public extern virtual bool SupportsTransparency
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public extern virtual bool SupportsContrastChange
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public extern virtual bool SupportsBrightnessChange
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Setter is declared before getter; the order inside a C# property makes no difference to
        /// how either accessor is bound.
        /// </summary>
        public extern virtual bool SupportsInteractive
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;

            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Transparency, Contrast and Brightness travel as 16-bit integers; any range limit is
        /// applied by the COM object, not here.
        /// </summary>
        public extern virtual short Transparency
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        public extern virtual short Contrast
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        public extern virtual short Brightness
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Number of attached extensions; valid indexes for get_Extension and RemoveExtension run
        /// from 0 to ExtensionCount - 1.
        /// </summary>
        public extern virtual int ExtensionCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Returns the extension as a raw IUnknown in a managed object, so callers cast it to
        /// whatever interface they need.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public extern virtual object get_Extension([In] int Index);

        /// <summary>
        /// ext is marshalled as IUnknown, so any COM-visible object can be passed; the wrapper does
        /// no type check.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void AddExtension([In, MarshalAs(UnmanagedType.IUnknown)] object ext);

        /// <summary>
        /// Removes by position, so the indexes of later extensions may move after a call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void RemoveExtension([In] int Index);

        /// <summary>
        /// Read-only scale values the object reports; nothing in this wrapper sets them.
        /// </summary>
        public extern virtual double LastMinimumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public extern virtual double LastMaximumScale
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Free-text description carried as a BSTR both ways.
        /// </summary>
        public extern virtual string LayerDescription
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// The four image properties return OLE_HANDLE values as int; they are native handles, not
        /// managed objects, and the wrapper gives no way to release them.
        /// </summary>
        public extern virtual int SmallImage
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: ComAliasName("esriSystem.OLE_HANDLE")]
            get;
        }

        public extern virtual int SmallSelectedImage
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: ComAliasName("esriSystem.OLE_HANDLE")]
            get;
        }

        public extern virtual int LargeImage
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: ComAliasName("esriSystem.OLE_HANDLE")]
            get;
        }

        public extern virtual int LargeSelectedImage
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: ComAliasName("esriSystem.OLE_HANDLE")]
            get;
        }

        /// <summary>
        /// Switches masking on or off; the per-layer sets below are held separately and are not
        /// cleared by this flag.
        /// </summary>
        public extern virtual bool UseMasking
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;

            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Indexed setter: assigns the set of layers that mask the given Layer. ClearMasking below
        /// removes that assignment for one layer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        public extern virtual  void set_MaskingLayers([In, MarshalAs(UnmanagedType.Interface)] ILayer Layer, [In, MarshalAs(UnmanagedType.Interface)] ISet MaskingLayers);

        /// <summary>
        /// Reads back, as an ISet, the masking layers stored for one layer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual ISet get_MaskingLayers([In, MarshalAs(UnmanagedType.Interface)] ILayer Layer);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void ClearMasking([In, MarshalAs(UnmanagedType.Interface)] ILayer Layer);

        /// <summary>
        /// Read-only set of layers that currently have masking assigned.
        /// </summary>
        public extern virtual ISet MaskedLayers
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Plain double stored on the COM object; the wrapper applies no range to it.
        /// </summary>
        public extern virtual double LayerWeight
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// pRegion is passed as an interface pointer to the COM object, which may change the
        /// geometry it refers to rather than returning a new one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void ExpandRegionForSymbols([In, MarshalAs(UnmanagedType.Interface)] IDisplay pDisplay, [In, MarshalAs(UnmanagedType.Interface)] IGeometry pRegion);

        /// <summary>
        /// Three-argument indexed setter: the pair of layers is the key and pLevels, a BSTR, is the
        /// value; get_LevelMasking reads it back for the same pair.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        public extern virtual void set_LevelMasking([In, MarshalAs(UnmanagedType.Interface)] ILayer maskedLayer, [In, MarshalAs(UnmanagedType.Interface)] ILayer maskingLayer, [In, MarshalAs(UnmanagedType.BStr)] string pLevels);

        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string get_LevelMasking([In, MarshalAs(UnmanagedType.Interface)] ILayer maskedLayer, [In, MarshalAs(UnmanagedType.Interface)] ILayer maskingLayer);

        /// <summary>
        /// Integer level number read and written on the COM object.
        /// </summary>
        public extern virtual int MapLevel
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// SupportsPublishing, PublishingDescription and DataValid are read-only reports from the
        /// COM object.
        /// </summary>
        public extern virtual bool SupportsPublishing
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        public extern virtual string PublishingDescription
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        public extern virtual bool DataValid
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// bsPadding is passed in as a BSTR and the details come back as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string get_DataDetails([In, MarshalAs(UnmanagedType.BStr)] string bsPadding);

        /// <summary>
        /// Takes no arguments and returns nothing; a failing HRESULT appears as a managed
        /// exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void PrepareForPublishing();

        /// <summary>
        /// Boolean switch stored on the COM object, readable and writable through ISymbolLevels.
        /// </summary>
        public extern virtual bool UseSymbolLevels
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
    }
}
