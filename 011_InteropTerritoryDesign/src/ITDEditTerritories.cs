#pragma warning disable 1591

namespace Interop.TerritoryDesign
{
	/// <summary>
	/// The Guid is the interface ID requested through QueryInterface when a COM object is cast to
	/// this type. With IUnknown-based binding, calls go through vtable slots in declaration order.
	/// Adding, removing or reordering members shifts every later slot and sends calls to the wrong
	/// native method, so new members can only go after UpdateBarriers. ComImport marks the
	/// interface as defined outside this assembly, which is why none of its members carries a body.
	/// </summary>
	[System.Runtime.InteropServices.Guid("1AA8F6C0-3059-4DCA-ADC1-D4DC7A9D0679")]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FOleAutomation)]
	[System.Runtime.InteropServices.ComImport]
	public interface ITDEditTerritories
	{
		/// <summary>
		/// FIDs crosses as a SAFEARRAY of VT_I4. It is passed by ref but tagged In, so the
		/// marshaler sends the array to the callee and does not copy changes back. Parent has no
		/// Optional mark here, unlike in RemoveAlignmentFeatures, so every call must name a
		/// territory. InternalCall, with no body, means the runtime supplies the call stub that
		/// forwards to the native method.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void AssignAlignmentFeatures(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_I4)] 
			ref int[] FIDs, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory Parent, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// Marshals the feature IDs the same way as AssignAlignmentFeatures. Here Parent is marked
		/// Optional, so C# callers may leave it out, and null is then passed in its place.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void RemoveAlignmentFeatures(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_I4)] 
			ref int[] FIDs, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory Parent, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// Takes no feature list and no territory, only the optional ITrackCancel. The same
		/// ITrackCancel parameter appears on the longer operations throughout this interface.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void RemoveAllAlignmentFeatures(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// The bool result uses the default COM-interface marshaling, which is VARIANT_BOOL, so the
		/// native side returns that 16-bit form rather than a 4-byte BOOL. FID is one 32-bit
		/// feature ID passed by value.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		bool IsAlignmentFeatureLocked(
			[System.Runtime.InteropServices.In] int FID, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory Parent);

		/// <summary>
		/// The result comes back as a SAFEARRAY of VT_I4, which the marshaler copies into a new
		/// managed int[]. The caller therefore owns the array it receives. Parent is optional, as
		/// in IsAlignmentFeatureLocked.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_I4)]
		int[] GetLockedAlignmentFeatures(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory Parent);

		/// <summary>
		/// A single Lock flag applies to every ID in FIDsToLock, so locking some features and
		/// unlocking others takes two calls. The array is marshaled in only, like FIDs in
		/// AssignAlignmentFeatures.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void LockAlignmentFeatures(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_I4)] 
			ref int[] FIDsToLock, 
			[System.Runtime.InteropServices.In] bool Lock, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory Parent, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// Territories arrive in an esriSystem IArray of objects, not a typed array. Nothing at the
		/// managed boundary checks the element type. The one Lock flag again covers every element.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void LockTerritories(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.IArray Territories, 
			[System.Runtime.InteropServices.In] bool Lock, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// Same shape as IsAlignmentFeatureLocked: one feature ID, an optional Parent, and a
		/// VARIANT_BOOL result.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		bool IsAlignmentFeatureSelected(
			[System.Runtime.InteropServices.In] int FID, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory Parent);

		/// <summary>
		/// Returns a new managed int[] copied from a SAFEARRAY of VT_I4, in the same way as
		/// GetLockedAlignmentFeatures.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_I4)]
		int[] GetSelectedAlignmentFeatures(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory Parent);

		/// <summary>
		/// Unlike the other per-feature queries, this one takes no Parent, so its answer depends
		/// only on the feature ID.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		bool IsAlignmentFeatureOverlapped(
			[System.Runtime.InteropServices.In] int FID);

		/// <summary>
		/// Returns an IArray interface pointer rather than a SAFEARRAY. The caller gets a
		/// runtime-callable wrapper over the native array, not a managed copy.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		ESRI.ArcGIS.esriSystem.IArray GetAlignmentFeatureParents(
			[System.Runtime.InteropServices.In] int FID);

		/// <summary>
		/// Same calling pattern as IsAlignmentFeatureLocked and IsAlignmentFeatureSelected: FID by
		/// value, with Parent optional.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		bool IsAlignmentFeatureAssigned(
			[System.Runtime.InteropServices.In] int FID, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory Parent);

		/// <summary>
		/// Keyed by Level rather than by territory. The result is copied out of a SAFEARRAY of
		/// VT_I4 into a new int[].
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_I4)]
		int[] GetRestrictedFeatures(
			[System.Runtime.InteropServices.In] int Level, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// Name is marshaled as a BSTR, so the managed string is copied into a COM-allocated string
		/// for the call. Parent and Level are both required; only Tracker may be left out. The new
		/// territory is returned as an interface pointer.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		ITDTerritory CreateTerritory(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory Parent, 
			[System.Runtime.InteropServices.In] int Level, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
			string Name, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// The parameter order differs from the rest of the interface: Tracker comes before the
		/// optional Parent. A positional call that supplies a parent must therefore pass a tracker
		/// argument, or null, in third place, or else use named arguments.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		ESRI.ArcGIS.esriSystem.IArray CreateTerritories(
			[System.Runtime.InteropServices.In] int Level, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritoryCreateParameters Parameters, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory Parent);

		/// <summary>
		/// Takes the same four parameters, in the same order, as AnalyseImportTerritories, so one
		/// table, field map and flag can be handed to both. SourceTable and FieldsMap are
		/// geodatabase objects passed as interface pointers.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void ImportTerritories(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.Geodatabase.ITable SourceTable, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.Geodatabase.IFields FieldsMap, 
			[System.Runtime.InteropServices.In] bool ImportPureHierarchy, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// Unlike the interface-typed results elsewhere, this returns an
		/// ETDImportTerritoriesAnalysisResults value directly, with no MarshalAs.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		ETDImportTerritoriesAnalysisResults AnalyseImportTerritories(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.Geodatabase.ITable SourceTable, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.Geodatabase.IFields FieldsMap, 
			[System.Runtime.InteropServices.In] bool ImportPureHierarchy, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// Three VARIANT_BOOL flags sit side by side in this order: UseUnassigned, AutoFillExtent,
		/// KeepInvalidTerritories. A positional call that swaps two of them still compiles, so
		/// named arguments guard against silent mix-ups.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void AdjustTerritories(
			[System.Runtime.InteropServices.In] int Level, 
			[System.Runtime.InteropServices.In] bool UseUnassigned, 
			[System.Runtime.InteropServices.In] bool AutoFillExtent, 
			[System.Runtime.InteropServices.In] bool KeepInvalidTerritories, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// RemoveChildTerritories is required, with no default, so each call must state what
		/// happens below the removed territory.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void RemoveTerritory(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory Territory, 
			[System.Runtime.InteropServices.In] bool RemoveChildTerritories, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// Same flags as RemoveTerritory, but takes an untyped IArray of territories. One
		/// RemoveChildTerritories value applies to every element.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void RemoveTerritories(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.IArray Territories, 
			[System.Runtime.InteropServices.In] bool RemoveChildTerritories, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// Takes only the level number and the optional tracker; no territory objects are passed.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void RemoveAllTerritoriesFromLevel(
			[System.Runtime.InteropServices.In] int Level, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// Territory and NewParent are both required interface pointers; only Tracker may be
		/// omitted.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void ReassignTerritory(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory Territory, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory NewParent, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// Same call as ReassignTerritory, but for an IArray of territories. All of them receive
		/// the one NewParent.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void ReassignTerritories(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.IArray Territories, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDTerritory NewParent, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// A pure lookup with no tracker. The territory comes back as an interface pointer wrapped
		/// for managed use.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		ITDTerritory FindTerritoryByID(
			[System.Runtime.InteropServices.In] int TerritoryID);

		/// <summary>
		/// Needs both Level and FID; the feature ID alone is not enough for this lookup.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		ITDTerritory FindTerritoryByFeatureID(
			[System.Runtime.InteropServices.In] int Level, 
			[System.Runtime.InteropServices.In] int FID);

		/// <summary>
		/// Like FindTerritoryByFeatureID, but keyed by CenterFID within a level.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		ITDTerritory FindTerritoryByCenterFID(
			[System.Runtime.InteropServices.In] int Level, 
			[System.Runtime.InteropServices.In] int CenterFID);

		/// <summary>
		/// IndexerName makes this read-only indexer appear as a property named UnassignedTerritory
		/// to languages without indexer syntax, while C# callers write obj[level]. The DispId
		/// matters only to dispatch-based callers. Calls through this IUnknown-based interface use
		/// its vtable position.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("UnassignedTerritory")]
		[System.Runtime.InteropServices.DispId(1610678298)]
		ITDTerritory this[
			[System.Runtime.InteropServices.In] int Level]
		{
			// The getter returns an interface pointer. It is the only accessor, so the indexer
			// cannot be assigned.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// One bool switches the delay on or off, and TerritoriesUpdateDelayed reads the current
		/// state back.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void DelayTerritoriesUpdate(
			[System.Runtime.InteropServices.In] bool Delay, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);

		/// <summary>
		/// Read-only property. Its bool uses the default VARIANT_BOOL marshaling, with no
		/// MarshalAs.
		/// </summary>
		[System.Runtime.InteropServices.DispId(1610678300)]
		bool TerritoriesUpdateDelayed
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// The last vtable slot of ITDEditTerritories. New members appended after it leave every
		/// existing slot in place.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void UpdateBarriers(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.ITrackCancel Tracker);
	}

	/// <summary>
	/// Callback interface: a managed class that implements it can receive these calls from the COM
	/// side. As with ITDEditTerritories, the Guid identifies it, and member order fixes the vtable
	/// layout that the caller invokes.
	/// </summary>
	[System.Runtime.InteropServices.Guid("F3A63B6F-717F-44E5-8152-2FB4EECC05CA")]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FOleAutomation)]
	[System.Runtime.InteropServices.ComImport]
	public interface ITDEditTerritoriesEvents
	{
		/// <summary>
		/// Every callback in this interface receives an ITDLayer as its first argument. A sink
		/// attached to several layers can therefore tell them apart. Level callbacks pass only the
		/// level number.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void LevelAdded(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDLayer TDLayerExtension, 
			[System.Runtime.InteropServices.In] int Level);

		/// <summary>
		/// Carries only the level number; the new name has to be read from the layer passed in.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void LevelNameChanged(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDLayer TDLayerExtension, 
			[System.Runtime.InteropServices.In] int Level);

		/// <summary>
		/// Like LevelAdded and LevelNameChanged, it passes the layer and the level number.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void LevelRemoved(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDLayer TDLayerExtension, 
			[System.Runtime.InteropServices.In] int Level);

		/// <summary>
		/// The added territories come as an untyped IArray named Territories.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void TerritoriesAdded(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDLayer TDLayerExtension, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.IArray Territories);

		/// <summary>
		/// This passes an IArray named TerritoryInfos rather than Territories, unlike
		/// TerritoriesAdded and TerritoryNamesChanged.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void TerritoriesDeleted(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDLayer TDLayerExtension, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.IArray TerritoryInfos);

		/// <summary>
		/// Passes the renamed territories as an IArray, with no old or new names alongside.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void TerritoryNamesChanged(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDLayer TDLayerExtension, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.IArray Territories);

		/// <summary>
		/// Reported per level with a plain int rather than as a list of territories, unlike the
		/// other territory callbacks.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void TerritoriesContentChanged(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDLayer TDLayerExtension, 
			[System.Runtime.InteropServices.In] int Level);

		/// <summary>
		/// Like TerritoriesDeleted, it passes an IArray named TerritoryInfos.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void AlignmentFeaturesAssigned(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDLayer TDLayerExtension, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.IArray TerritoryInfos);

		/// <summary>
		/// Mirrors AlignmentFeaturesAssigned, with the same parameter types.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void AlignmentFeaturesRemoved(
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ITDLayer TDLayerExtension, 
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
			ESRI.ArcGIS.esriSystem.IArray TerritoryInfos);
	}

	/// <summary>
	/// ComVisible(false) keeps these delegates out of what COM sees. Each one copies the parameters
	/// of the callback named in its title, here AlignmentFeaturesAssigned. They follow alphabetical
	/// order rather than interface order, which is harmless because delegates have no vtable slots.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void ITDEditTerritoriesEvents_AlignmentFeaturesAssignedEventHandler(
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ITDLayer TDLayerExtension, 
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ESRI.ArcGIS.esriSystem.IArray TerritoryInfos);

	/// <summary>
	/// Copies the parameters of AlignmentFeaturesRemoved one for one.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void ITDEditTerritoriesEvents_AlignmentFeaturesRemovedEventHandler(
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ITDLayer TDLayerExtension, 
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ESRI.ArcGIS.esriSystem.IArray TerritoryInfos);

	/// <summary>
	/// Copies the parameters of LevelAdded: the layer and the level number.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void ITDEditTerritoriesEvents_LevelAddedEventHandler(
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ITDLayer TDLayerExtension, 
		[System.Runtime.InteropServices.In] int Level);

	/// <summary>
	/// Copies the parameters of LevelNameChanged.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void ITDEditTerritoriesEvents_LevelNameChangedEventHandler(
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ITDLayer TDLayerExtension, 
		[System.Runtime.InteropServices.In] int Level);

	/// <summary>
	/// Copies the parameters of LevelRemoved.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void ITDEditTerritoriesEvents_LevelRemovedEventHandler(
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ITDLayer TDLayerExtension, 
		[System.Runtime.InteropServices.In] int Level);

	/// <summary>
	/// Copies the parameters of TerritoriesAdded, including the IArray named Territories.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void ITDEditTerritoriesEvents_TerritoriesAddedEventHandler(
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ITDLayer TDLayerExtension, 
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ESRI.ArcGIS.esriSystem.IArray Territories);

	/// <summary>
	/// Copies the parameters of TerritoriesContentChanged: the layer and an int level.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void ITDEditTerritoriesEvents_TerritoriesContentChangedEventHandler(
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ITDLayer TDLayerExtension, 
		[System.Runtime.InteropServices.In] int Level);

	/// <summary>
	/// Copies the parameters of TerritoriesDeleted, including the IArray named TerritoryInfos.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void ITDEditTerritoriesEvents_TerritoriesDeletedEventHandler(
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ITDLayer TDLayerExtension, 
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ESRI.ArcGIS.esriSystem.IArray TerritoryInfos);

	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void ITDEditTerritoriesEvents_TerritoryNamesChangedEventHandler(
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ITDLayer TDLayerExtension, 
		[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] 
		ESRI.ArcGIS.esriSystem.IArray Territories);
}
#pragma warning restore 1591
