/*
 * Declares managed wrappers for COM coclasses in a territory design component, so .NET code can
 * create them and call into their native implementations. Each class is ComImport and has no
 * fields, and every member is extern with InternalCall, so all state lives in the native object
 * and the runtime routes each call to it. Strings cross as BSTRs and object references as COM
 * interface pointers. The parameter and field descriptor classes share the IClone contract for
 * copying and comparing. The container layer class adds stream persistence, the engine context
 * exposes connection points for its event interface, and the descriptors class is a collection of
 * ITDFieldDescriptor items addressed by integer index.
 */
namespace Interop.TerritoryDesign
{
  using ESRI.ArcGIS.Carto;
  using ESRI.ArcGIS.Display;
  using ESRI.ArcGIS.Geodatabase;
  using ESRI.ArcGIS.Geometry;
  using ESRI.ArcGIS.esriSystem;
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  
  
  /// <summary>
  /// Creatable, but flagged hidden and restricted in the type library. With ClassInterfaceType.None
  /// no class interface is generated, so COM clients reach it only through the listed interfaces.
  /// </summary>
  [ComImport()]
  [Guid("A2F90D14-815D-4231-B50F-1C01570115B3")]
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FRestricted)]
  public class TDConstraintsContainerLayerClass : TDConstraintsContainerLayer, ITDUniqueObject, ITDOldUniqueLayerInternal, ESRI.ArcGIS.esriSystem.IPersistStream
  {
    
    /// <summary>
    /// Passes the ITDLayer to the native object as an interface pointer and returns the ILayer it
    /// hands back, wrapped for managed use.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern ESRI.ArcGIS.Carto.ILayer ConvertToContainerLayer([In()] [MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayer);
    
    /// <summary>
    /// Part of IPersistStream: writes the class identifier through the out parameter, so a stored
    /// stream can record which class to recreate.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void GetClassID(out System.Guid pClassID);
    
    /// <summary>
    /// Declared with no return value, so the caller gets nothing back from this call. A failing
    /// HRESULT still surfaces as an exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void IsDirty();
    
    /// <summary>
    /// Reads state from the stream, so the stream must hold what Save wrote for this class.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Load([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IStream pstm);
    
    /// <summary>
    /// fClearDirty is an int, following the IPersistStream signature. Non-zero asks the object to
    /// clear its dirty state after writing; zero leaves it as is.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Save([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IStream pstm, [In()] int fClearDirty);
    
    /// <summary>
    /// Reports, through a 64-bit unsigned _ULARGE_INTEGER, the most bytes Save may write, so a
    /// caller can size a stream ahead of time.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void GetSizeMax(out ESRI.ArcGIS.esriSystem._ULARGE_INTEGER pcbSize);
  }
  
  /// <summary>
  /// Because it also implements ITDTerritoryCreateParameters, an instance can be passed wherever
  /// that interface is expected. Its own members are the IClone contract.
  /// </summary>
  [ComImport()]
  [Guid("5464E1AB-0D31-4CBD-9341-AE1DBCE13742")]
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType(TypeLibTypeFlags.FCanCreate)]
  public class TDCreateEmptyTerritoriesParametersClass : TDCreateEmptyTerritoriesParameters, ESRI.ArcGIS.esriSystem.IClone, ITDTerritoryCreateParameters
  {
    
    /// <summary>
    /// Returns the copy typed as IClone, so a caller casts it back to the parameter interface it
    /// needs.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern ESRI.ArcGIS.esriSystem.IClone Clone();
    
    /// <summary>
    /// Copies the state of src into this object instead of creating a new one.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Assign([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone src);
    
    /// <summary>
    /// Under IClone, true when both objects hold the same properties, even if they are different
    /// instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern bool IsEqual([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone other);
    
    /// <summary>
    /// Under IClone, true only when other is this very object.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern bool IsIdentical([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone other);
  }
  
  /// <summary>
  /// Adds ITDCreateTerritoriesOLOptions to the create-parameter contract, which brings in the
  /// weight field pair below.
  /// </summary>
  [ComImport()]
  [Guid("03BC5590-E150-4333-BA1A-538EC656AA95")]
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType(TypeLibTypeFlags.FCanCreate)]
  public class TDCreateTerritoriesDBParametersClass : TDCreateTerritoriesDBParameters, ESRI.ArcGIS.esriSystem.IClone, ITDTerritoryCreateParameters, ITDCreateTerritoriesOLOptions
  {
    
    /// <summary>
    /// Same IClone contract as the other parameter classes: the result comes back as IClone and
    /// needs a cast.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern ESRI.ArcGIS.esriSystem.IClone Clone();
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Assign([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone src);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern bool IsEqual([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone other);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern bool IsIdentical([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone other);
    
    /// <summary>
    /// Sets a field name and its ETDSummarizations value in one call, so the two always travel as a
    /// pair.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void SetWeightField([In()] [MarshalAs(UnmanagedType.BStr)] string WeightField, [In()] ETDSummarizations Calc);
    
    /// <summary>
    /// Returns both halves of the pair through out parameters, the name as a BSTR converted to a
    /// managed string.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void GetWeightField([MarshalAs(UnmanagedType.BStr)] out string WeightField, out ETDSummarizations Calc);
  }
  
  /// <summary>
  /// Implements both the SP and OL options interfaces along with the create-parameter contract. Its
  /// IClone and weight field members match the database variant.
  /// </summary>
  [ComImport()]
  [Guid("406F0237-A6C2-4402-A113-D7896FA63B1B")]
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType(TypeLibTypeFlags.FCanCreate)]
  public class TDCreateTerritoriesFLParametersClass : TDCreateTerritoriesFLParameters, ESRI.ArcGIS.esriSystem.IClone, ITDTerritoryCreateParameters, ITDCreateTerritoriesSPOptions, ITDCreateTerritoriesOLOptions
  {
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern ESRI.ArcGIS.esriSystem.IClone Clone();
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Assign([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone src);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern bool IsEqual([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone other);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern bool IsIdentical([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone other);
    
    /// <summary>
    /// Same pairing as the database variant: name and summarization are set together.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void SetWeightField([In()] [MarshalAs(UnmanagedType.BStr)] string WeightField, [In()] ETDSummarizations Calc);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void GetWeightField([MarshalAs(UnmanagedType.BStr)] out string WeightField, out ETDSummarizations Calc);
  }
  
  /// <summary>
  /// ComSourceInterfaces names ITDEngineEvents as the outgoing interface. This lets managed
  /// handlers subscribe through the connection points this class exposes.
  /// </summary>
  [ComImport()]
  [Guid("F54414BE-A719-4F83-AE5B-993C0A394CDA")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComSourceInterfaces("Interop.TerritoryDesign.ITDEngineEvents\0\0")]
  [TypeLibType(TypeLibTypeFlags.FCanCreate)]
  public class TDEngineContextClass : ESRI.ArcGIS.Display.IConnectionPointContainer, TDEngineContext, ITDEngineContext, ITDEngineContextState
  {
    
    /// <summary>
    /// Returns an enumerator over the connection points this object offers.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void EnumConnectionPoints([MarshalAs(UnmanagedType.Interface)] out ESRI.ArcGIS.Display.IEnumConnectionPoints ppEnum);
    
    /// <summary>
    /// riid is the IID of the outgoing interface, passed by reference as COM passes an IID. The
    /// returned point is where a sink registers.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void FindConnectionPoint([In()] ref System.Guid riid, [MarshalAs(UnmanagedType.Interface)] out ESRI.ArcGIS.Display.IConnectionPoint ppCP);
    
    /// <summary>
    /// Like the other Get*Name methods, takes an existing IName as OldName and returns an IName
    /// from the native object. This one also receives the layer extension.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern ESRI.ArcGIS.esriSystem.IName GetAlignmentLayerName([In()] [MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern ESRI.ArcGIS.esriSystem.IName GetDatasourceName([In()] [MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
    
    /// <summary>
    /// Takes only the old name, with no layer argument.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern ESRI.ArcGIS.esriSystem.IName GetSeedPointsName([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern ESRI.ArcGIS.esriSystem.IName GetBarriersName([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern ESRI.ArcGIS.esriSystem.IName GetImportVarsTableName([In()] [MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IName OldName);
    
    /// <summary>
    /// Same old-name-in, name-out shape, but with a BSTR path instead of an IName.
    /// </summary>
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern string GetTerritoryNetworkIndexPath([In()] [MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In()] [MarshalAs(UnmanagedType.BStr)] string OldName);
    
    /// <summary>
    /// Receives the layer extension and returns nothing, so any effect stays in the native objects.
    /// OnSaved has the same shape.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void OnSaving([In()] [MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void OnSaved([In()] [MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void OnTDLayerContentsChanged([In()] [MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);
    
    /// <summary>
    /// Returns a bool from the native side, converted for the managed caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern bool OnShowTDLayerPropertySheet([In()] [MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension);
    
    /// <summary>
    /// Also takes an integer Level, which the caller supplies along with the layer extension.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern bool OnShowTDLevelPropertySheet([In()] [MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In()] int Level);
    
    /// <summary>
    /// Map coordinates and tolerance are passed as doubles. The text comes back as a BSTR converted
    /// to a managed string.
    /// </summary>
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern string OnGetLevelToolTipText([In()] [MarshalAs(UnmanagedType.Interface)] ITDLayer TDLayerExtension, [In()] int Level, [In()] double MapX, [In()] double MapY, [In()] double Tolerance);
    
    /// <summary>
    /// Passes the geodatabase feature class as an interface pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void OnBuildTerritoryIndexRequest([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.Geodatabase.IFeatureClass FeatureClass);
    
    /// <summary>
    /// pDataSource is marshaled as a bare IUnknown, so any COM object can be passed. pvbCancel is
    /// by reference, so a value the native side writes is visible to the caller afterwards.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void OnImportChargeableData([In()] [MarshalAs(UnmanagedType.BStr)] string bstrVariables, int nRecordsNum, [MarshalAs(UnmanagedType.IUnknown)] object pDataSource, ref bool pvbCancel);
  }
  
  /// <summary>
  /// Creatable field descriptor that offers only ITDFieldDescriptor plus IClone.
  /// </summary>
  [ComImport()]
  [Guid("F29AB975-AAB7-4047-801F-9422C5B84144")]
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType(TypeLibTypeFlags.FCanCreate)]
  public class TDFieldDescriptorClass : TDFieldDescriptor, ITDFieldDescriptor, ESRI.ArcGIS.esriSystem.IClone
  {
    
    /// <summary>
    /// Returns the copy as IClone, so cast it back to ITDFieldDescriptor before use.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern ESRI.ArcGIS.esriSystem.IClone Clone();
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Assign([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone src);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern bool IsEqual([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone other);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern bool IsIdentical([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone other);
  }
  
  /// <summary>
  /// Implements both ITDFieldDescriptor and ITDFieldDescriptor2, so an instance fits wherever
  /// either version is expected.
  /// </summary>
  [ComImport()]
  [Guid("7BD63BEA-BC88-414B-823B-8DFBE8AECC8F")]
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType(TypeLibTypeFlags.FCanCreate)]
  public class TDFieldDescriptorExClass : TDFieldDescriptorEx, ITDFieldDescriptor, ITDFieldDescriptor2, ESRI.ArcGIS.esriSystem.IClone
  {
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern ESRI.ArcGIS.esriSystem.IClone Clone();
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Assign([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone src);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern bool IsEqual([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone other);
    
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern bool IsIdentical([In()] [MarshalAs(UnmanagedType.Interface)] ESRI.ArcGIS.esriSystem.IClone other);
    
    /// <summary>
    /// Implemented explicitly, so FieldName is reachable only through an ITDFieldDescriptor2
    /// reference, not through a variable of this class type. The value crosses as a BSTR both ways.
    /// </summary>
    extern string ITDFieldDescriptor2.FieldName
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In()]
      [param: MarshalAs(UnmanagedType.BStr)]
      set;
    }
    
    /// <summary>
    /// Also explicit, so read or set Summarization through an ITDFieldDescriptor2 reference.
    /// </summary>
    extern ETDSummarizations ITDFieldDescriptor2.Summarization
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In()]
      set;
    }
  }
  
  /// <summary>
  /// Collection of field descriptors whose items live in the native object and are addressed by
  /// integer index.
  /// </summary>
  [ComImport()]
  [Guid("1E35BBB0-6E01-4B55-AC18-81608331C02D")]
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType(TypeLibTypeFlags.FCanCreate)]
  public class TDFieldDescriptorsClass : TDFieldDescriptors, ITDFieldDescriptors
  {
    
    /// <summary>
    /// Fetches the descriptor at Index. If the native call fails, for example on an index it
    /// rejects, the failing HRESULT becomes an exception.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern ITDFieldDescriptor Get([In()] int Index);
    
    /// <summary>
    /// Takes any ITDFieldDescriptor, so both descriptor classes above can be added.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Add([In()] [MarshalAs(UnmanagedType.Interface)] ITDFieldDescriptor FieldDescriptor);
    
    /// <summary>
    /// Removes by the same integer index that Get uses.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Remove([In()] int Index);
    
    /// <summary>
    /// Empties the collection in one call instead of removing items by index.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void RemoveAll();
  }
}
