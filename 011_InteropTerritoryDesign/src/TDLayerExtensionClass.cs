/*
 * Declares managed wrappers for territory design COM classes so that C# can create them and call
 * their interfaces as ordinary members. Each class is marked ComImport with a Guid, so `new`
 * creates the COM object registered under that class ID. Each extern member marked InternalCall is
 * sent by the runtime to the matching slot of the interface it implements, and no state is held on
 * the managed side. TDLayerFactoryClass returns an ITDLayer, which
 * TDLayerSummaryClass.GetFromLayer and TDLayerExtensionClass.ImportTDlayer accept.
 * TDLevelTerritoriesOptionsClass groups several option interfaces on one cloneable,
 * stream-persistable object.
 */
namespace Interop.TerritoryDesign
{
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.Display;
	using ESRI.ArcGIS.esriSystem;
	using ESRI.ArcGIS.Geodatabase;
	using ESRI.ArcGIS.Geometry;
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// ComSourceInterfaces lists three outgoing interfaces, separated by null characters and closed
	/// by a double null. The runtime uses this list to tie the events below to the COM object's
	/// connection points.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces("Interop.TerritoryDesign.ITDEditTerritoriesEvents\0Interop.TerritoryDesign.ITDLevelFieldsEvents\0ESRI.ArcGIS.Carto.ILayerEvents, ESRI.ArcGIS.Carto, Version=10.9.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86\0\0")]
	[Guid("3D1E829A-CC19-457E-9D88-669EF21A7296")]
	[ComImport]
	public class TDLayerExtensionClass : TDLayerExtension, ITDLayer, ITDEditTerritoriesEvents_Event, ITDLayerExtension, ITDLayerAppearance, ITDDataAccess, IMetadata, IDataLayer, ILayerPropertySheet, IConnectionPointContainer, IPersist, IPersistStream, ISupportErrorInfo, ITDInternal, ITDLevelFieldsEvents_Event, ILayerEvents_Event
	{
		/// <summary>
		/// Subscribing with += makes the runtime advise the matching source interface on the COM
		/// object. The first nine events come from ITDEditTerritoriesEvents, the next two from
		/// ITDLevelFieldsEvents, and VisibilityChanged from ILayerEvents.
		/// </summary>
		public virtual extern event ITDEditTerritoriesEvents_LevelAddedEventHandler LevelAdded;
		public virtual extern event ITDEditTerritoriesEvents_LevelNameChangedEventHandler LevelNameChanged;
		public virtual extern event ITDEditTerritoriesEvents_LevelRemovedEventHandler LevelRemoved;
		public virtual extern event ITDEditTerritoriesEvents_TerritoriesAddedEventHandler TerritoriesAdded;
		public virtual extern event ITDEditTerritoriesEvents_TerritoriesDeletedEventHandler TerritoriesDeleted;
		public virtual extern event ITDEditTerritoriesEvents_TerritoryNamesChangedEventHandler TerritoryNamesChanged;
		public virtual extern event ITDEditTerritoriesEvents_TerritoriesContentChangedEventHandler TerritoriesContentChanged;
		public virtual extern event ITDEditTerritoriesEvents_AlignmentFeaturesAssignedEventHandler AlignmentFeaturesAssigned;
		public virtual extern event ITDEditTerritoriesEvents_AlignmentFeaturesRemovedEventHandler AlignmentFeaturesRemoved;
		public virtual extern event ITDLevelFieldsEvents_FieldAddedEventHandler FieldAdded;
		public virtual extern event ITDLevelFieldsEvents_FieldRemovedEventHandler FieldRemoved;
		public virtual extern event ILayerEvents_VisibilityChangedEventHandler VisibilityChanged;

		/// <summary>
		/// Extent and Tracker may be omitted, and an omitted Relation is sent as
		/// esriTDContainCentroid through DefaultParameterValue. PreserveSig is not set here or on
		/// any other member, so a failing HRESULT comes back as a managed exception and not as a
		/// return value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetExtent([In][Optional][MarshalAs(UnmanagedType.Interface)] IPolygon Extent, [In][Optional][DefaultParameterValue(ETDExtentRelationshipTypes.esriTDContainCentroid)] ETDExtentRelationshipTypes Relation, [In][Optional][MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

		/// <summary>
		/// Every ITrackCancel parameter in this file is marked Optional, so callers may leave it
		/// out. By default COM interop marshals bool parameters such as SelectionModeOn as
		/// VARIANT_BOOL.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetSelectionMode([In] bool SelectionModeOn, [In][Optional][MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

		/// <summary>
		/// The parameter is marked Out, so nothing is marshaled in and only the interface pointer
		/// travels back to the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void ImportVariables([Out][MarshalAs(UnmanagedType.Interface)] out ITDImportVariables TDImportVariables);

		/// <summary>
		/// This parameterless Save is a separate member from the IPersistStream Save(IStream, int)
		/// further down. C# picks between them by argument list.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Save();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetDirty(bool Dirty);

		/// <summary>
		/// NewName and NewLocation are marshaled as BSTRs, and a null string crosses as a null
		/// BSTR. The result comes back as another ITDLayer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern ITDLayer Copy([In][MarshalAs(UnmanagedType.BStr)] string NewName, [In][MarshalAs(UnmanagedType.BStr)] string NewLocation);

		/// <summary>
		/// IndexOptions carries no Optional marker, unlike Tracker, so it must be supplied.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Update([In][MarshalAs(UnmanagedType.Interface)] ITDTerritoryIndexOptions IndexOptions, [In][Optional][MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

		public virtual extern ITDLevelProperties TDLevelProperties { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// FIDs is a SAFEARRAY of 32-bit integers (VT_I4) passed by ref. C# therefore needs an
		/// assignable int[] variable here, not an expression. GetTerritoriesEnvelope, GetArea and
		/// CalcDistance take FIDs the same way.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IGeometry GetTerritoriesGeometry([In] int Level, [In][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] ref int[] FIDs, [In] bool UseCentersLayer, [In] bool ReturnPolygon, [In] bool RemoveIntBoundaries, [In][Optional][MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IEnvelope GetTerritoriesEnvelope([In] int Level, [In][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] ref int[] FIDs, [In] bool GetBGPolygonEnvelope, [In][Optional][MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int SearchNearest([In][MarshalAs(UnmanagedType.Interface)] IGeometry Geometry, [In] int Level, [In] bool UseCentersLayer, [In] double Tolerance, [In][Optional][MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

		/// <summary>
		/// The returned SAFEARRAY of VT_I4 is unmarshaled into a new managed int[] that belongs to
		/// the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)]
		public virtual extern int[] SearchIntesected([In][MarshalAs(UnmanagedType.Interface)] IGeometry Geometry, [In] int Level, [In] bool InterriorIntersectionOnly, [In] bool UseCentersLayer, [In][Optional][MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern double GetArea([In] int Level, [In][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] ref int[] FIDs, [In][Optional][MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

		/// <summary>
		/// PointFrom is a WKSPoint struct passed by value and tied to esriSystem.WKSPoint through
		/// ComAliasName. The result is a SAFEARRAY of VT_R8 that is converted to a managed
		/// double[].
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_R8)]
		public virtual extern double[] CalcDistance([In][ComAliasName("esriSystem.WKSPoint")] WKSPoint PointFrom, [In] int Level, [In][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] ref int[] FIDs, [In] bool IgnoreSolver, [In][Optional][MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

		/// <summary>
		/// Metadata, DataSourceName and RelativeBase are the COM properties of IMetadata and
		/// IDataLayer.
		/// </summary>
		public virtual extern IPropertySet Metadata
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			// The setter passes the property set in only, as an interface pointer to the given
			// object.
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In][param: MarshalAs(UnmanagedType.Interface)]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Synchronize([In] esriMetadataSyncAction action, [In] int interval);

		public virtual extern IName DataSourceName
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In][param: MarshalAs(UnmanagedType.Interface)]
			set;
		}

		/// <summary>
		/// SpecialName marks this as the accessor of the COM indexed property DataSourceSupported.
		/// C# cannot declare named indexed properties, so the accessor is exposed as a get_ method
		/// that takes the IName argument.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[SpecialName]
		public virtual extern bool get_DataSourceSupported([In][MarshalAs(UnmanagedType.Interface)] IName Name);

		/// <summary>
		/// The bool result is the COM VARIANT_BOOL return value, converted by the runtime.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool Connect([In][MarshalAs(UnmanagedType.Interface)] IName pOptRepairName);

		/// <summary>
		/// Both accessors marshal RelativeBase as a BSTR.
		/// </summary>
		public virtual extern string RelativeBase
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In][param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool ShowPropertySheet();

		/// <summary>
		/// EnumConnectionPoints and FindConnectionPoint are the IConnectionPointContainer members
		/// through which the events declared above are wired. FindConnectionPoint takes the source
		/// interface IID by ref and returns its point through an out parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void EnumConnectionPoints([Out][MarshalAs(UnmanagedType.Interface)] out IEnumConnectionPoints ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void FindConnectionPoint([In] ref Guid riid, [Out][MarshalAs(UnmanagedType.Interface)] out IConnectionPoint ppCP);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetClassID(out Guid pClassID);

		/// <summary>
		/// GetClassID appears twice. The public one fills IPersist's slot, and this explicit
		/// implementation is what a call through an IPersistStream reference reaches.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		extern void IPersistStream.GetClassID(out Guid pClassID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void IsDirty();

		/// <summary>
		/// Load and Save follow the IPersistStream contract: Load reads the object's state from
		/// pstm and Save writes it. Save clears the dirty flag when fClearDirty is nonzero, for
		/// example 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Load([In][MarshalAs(UnmanagedType.Interface)] IStream pstm);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Save([In][MarshalAs(UnmanagedType.Interface)] IStream pstm, [In] int fClearDirty);

		/// <summary>
		/// GetSizeMax reports, through an _ULARGE_INTEGER out value, the upper bound in bytes that
		/// Save may write to a stream.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetSizeMax(out _ULARGE_INTEGER pcbSize);

		/// <summary>
		/// ISupportErrorInfo tells callers whether the interface named by riid supplies IErrorInfo.
		/// COM interop uses that information when it builds exception details for failed calls.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void InterfaceSupportsErrorInfo([In] ref Guid riid);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void PrepareForSave();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void UpdateFeatureGeometries();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string BackupTerritoryCenters([In] int nLevel);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void RestoreTerritoryCenters([In] int nLevel, [In][MarshalAs(UnmanagedType.BStr)] string BackupName);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void RemoveTerritoryCentersBackup([In] int nLevel, [In][MarshalAs(UnmanagedType.BStr)] string BackupName);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void IsValid();

		/// <summary>
		/// SourceTDLayer is any ITDLayer, such as one returned by CreateTDLayer or Copy.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void ImportTDlayer([In][MarshalAs(UnmanagedType.Interface)] ITDLayer SourceTDLayer, [In][Optional][MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);
	}
	/// <summary>
	/// The factory is created through COM by its class ID and implements only ITDLayerFactory and
	/// ISupportErrorInfo.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[Guid("9DC7F13F-59DF-4030-B6F9-C5DC96405E13")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class TDLayerFactoryClass : TDLayerFactory, ITDLayerFactory, ISupportErrorInfo
	{
		/// <summary>
		/// AlignmentLayer comes in as an IFeatureLayer interface pointer. KeyField, Name and
		/// Location cross as BSTRs, and only Tracker may be omitted.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern ITDLayer CreateTDLayer([In][MarshalAs(UnmanagedType.Interface)] IFeatureLayer AlignmentLayer, [In][MarshalAs(UnmanagedType.BStr)] string KeyField, [In][MarshalAs(UnmanagedType.BStr)] string Name, [In][MarshalAs(UnmanagedType.BStr)] string Location, [In][Optional][MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void InterfaceSupportsErrorInfo([In] ref Guid riid);
	}
	/// <summary>
	/// TDLayerSummaryClass offers two routes to ITDLayerSummaryDetails: from a live ITDLayer, or
	/// from a datasource path passed as a BSTR.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("96E14C8F-A576-43CD-88B4-9DB6DF8714D8")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class TDLayerSummaryClass : TDLayerSummary, ITDLayerSummary
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern ITDLayerSummaryDetails GetFromLayer([In][MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern ITDLayerSummaryDetails GetFromTDDatasource([In][MarshalAs(UnmanagedType.BStr)] string TDDatasourcePath);
	}
	/// <summary>
	/// One object implements every option interface listed here, so a single instance can be cast
	/// to whichever one a caller needs. IPersistStream lets that instance be written to and read
	/// from a stream.
	/// </summary>
	[Guid("2D2AADDA-631F-46C2-B8CB-1CCCEC0C4593")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class TDLevelTerritoriesOptionsClass : TDLevelTerritoriesOptions, IClone, ITDDistanceOptions, ITDBalancingOptions, ITDTerritoryShapeOptions, ITDThresholdOptions, ITDTerritoryCenterAllocationOptions, IPersistStream
	{
		/// <summary>
		/// Clone returns IClone, so callers cast the result back to the option interface they use.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IClone Clone();

		/// <summary>
		/// Assign, IsEqual and IsIdentical each take another object through its IClone interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Assign([In][MarshalAs(UnmanagedType.Interface)] IClone src);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool IsEqual([In][MarshalAs(UnmanagedType.Interface)] IClone other);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern bool IsIdentical([In][MarshalAs(UnmanagedType.Interface)] IClone other);

		/// <summary>
		/// Attribute and DistanceType are both passed in only; Attribute crosses as a BSTR.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void PutImpedanceAttribute([In][MarshalAs(UnmanagedType.BStr)] string Attribute, [In] ETDDistanceTypes DistanceType);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetWeightAttribute([In][MarshalAs(UnmanagedType.BStr)] string Field, [In] ETDSummarizations Calc);

		/// <summary>
		/// GetWeightAttribute returns the same two values that SetWeightAttribute takes, both
		/// through out parameters. Field is marshaled back as a BSTR.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetWeightAttribute([Out][MarshalAs(UnmanagedType.BStr)] out string Field, out ETDSummarizations Calc);

		/// <summary>
		/// Unlike TDLayerExtensionClass, this class lists no separate IPersist, so this single
		/// GetClassID serves IPersistStream.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetClassID(out Guid pClassID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void IsDirty();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Load([In][MarshalAs(UnmanagedType.Interface)] IStream pstm);

		/// <summary>
		/// Save clears the options object's dirty flag when fClearDirty is nonzero, as in the
		/// IPersistStream contract.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Save([In][MarshalAs(UnmanagedType.Interface)] IStream pstm, [In] int fClearDirty);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetSizeMax(out _ULARGE_INTEGER pcbSize);
	}
}
