namespace Interop.TerritoryDesign {
    using System.Runtime.InteropServices;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Carto;
    
    
    /// <summary>
    /// <para>Describes the analysis result during the import operation.</para>
    /// </summary>
    public enum ETDImportTerritoriesAnalysisResults {
        
        /// <summary>
        /// <para>There are no problems with the imported geometry.</para>
        /// </summary>
        esriTDImportTerritoriesOK = 0,
        
        /// <summary>
        /// <para>If any of the new features overlapped.</para>
        /// </summary>
        esriTDTerritoriesOverlapped = 1,
        
        /// <summary>
        /// The Last member is a sentinel one past the final real value, so the valid results are 0
        /// and 1. Range checks should use a value below this one, not one at or below it.
        /// </summary>
        esriTDImportTerritoriesAnalysisResultLast = 2,
    }
    
    /// <summary>
    /// The numeric values are what cross the COM boundary, not the member names. Keep each value
    /// unchanged even where a name reads oddly, or stored settings and native callers will pick the
    /// wrong solver.
    /// </summary>
    [Guid("B7BDF150-B0D0-4C82-AFCC-73DA2F153270")]
    public enum ETDNetworkSolvers {
        
        /// <summary>
        /// <para>Straight line solver.</para>
        /// </summary>
        esriTDStrightLine = 0,
        
        /// <summary>
        /// <para>Network analyst solver.</para>
        /// </summary>
        esriTDNetworkAnalyst = 1,
        
        /// <summary>
        /// <para>Network indices solver</para>
        /// </summary>
        esriTDNetworkIndex = 2,
        
        /// <summary>
        /// This sentinel equals the count of real solvers (0 to 2). A new solver would have to take
        /// value 3, with the sentinel moving up to 4.
        /// </summary>
        esriTDNetworkSolverLast = 3,
    }
    
    /// <summary>
    /// <para>Describes the types of layers and their keys.</para>
    /// </summary>
    [Guid("3B141999-A4B4-4846-8638-4E2DBDD072CB")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FRestricted)]
    public enum ETDServiceLayerTypes {
        
        /// <summary>
        /// <para>Non service map layer.</para>
        /// </summary>
        esriTDForeignLayer = 0,
        
        /// <summary>
        /// <para>Extent line features.</para>
        /// </summary>
        esriTDExtentLayer = 1,
        
        /// <summary>
        /// <para>Outside extent area polygons.</para>
        /// </summary>
        esriTDOutOfExtentLayer = 2,
        
        /// <summary>
        /// <para>Overlapping Territories polygons.</para>
        /// </summary>
        esriTDOverlapLayer = 3,
        
        /// <summary>
        /// <para>Level Territories polygon features.</para>
        /// </summary>
        esriTDLevelLayer = 4,
        
        /// <summary>
        /// <para>Locked Territories polygon features.</para>
        /// </summary>
        esriTDLockedLayer = 5,
        
        /// <summary>
        /// <para>Barriers group layer.</para>
        /// </summary>
        esriTDBarriersContainerLayer = 6,
        
        /// <summary>
        /// <para>Constraints group layer.</para>
        /// </summary>
        esriTDConstraintsContainerLayer = 7,
        
        /// <summary>
        /// <para>Seed Points group layer.</para>
        /// </summary>
        esriTDSeedPointsContainerLayer = 8,
        
        /// <summary>
        /// <para>Territory Levels group layer.</para>
        /// </summary>
        esriTDTerritoryLevelsContainerLayer = 9,
        
        /// <summary>
        /// <para>Level group layer point features containg territory centers.</para>
        /// </summary>
        esriTDTerritoryLevelContainerLayer = 10,
        
        /// <summary>
        /// <para>Territory centers point features.</para>
        /// </summary>
        esriTDTerritoryCentersLayer = 11,
        
        /// <summary>
        /// <para>Alignment group layer.</para>
        /// </summary>
        esriTDAlignmentLayerContainerLayer = 12,
        
        /// <summary>
        /// <para>RestrictedAreas group layer.</para>
        /// </summary>
        esriTDRestrictedAreasContainerLayer = 13,
        
        /// <summary>
        /// The sentinel here is 15, while the highest named layer type is 13. Value 14 has no
        /// member in this enum, so a loop from 0 up to this sentinel will reach an unnamed value.
        /// Range checks based on this sentinel cannot prove that a value is a listed layer type.
        /// </summary>
        esriTDServiceLayerTypeLast = 15,
    }
    
    /// <summary>
    /// <para>The list of available summarizations for attributes.</para>
    /// </summary>
    public enum ETDSummarizations {
        
        /// <summary>
        /// <para>No summarization.</para>
        /// </summary>
        esriTDNone = 0,
        
        /// <summary>
        /// <para>Sum.</para>
        /// </summary>
        esriTDSum = 1,
        
        /// <summary>
        /// <para>Max.</para>
        /// </summary>
        esriTDMax = 2,
        
        /// <summary>
        /// <para>Min.</para>
        /// </summary>
        esriTDMin = 3,
        
        /// <summary>
        /// <para>Average.</para>
        /// </summary>
        esriTDAverage = 4,
        
        /// <summary>
        /// <para>Median.</para>
        /// </summary>
        esriTDMedian = 5,
        
        /// <summary>
        /// <para>Standad deviation.</para>
        /// </summary>
        esriTDStdDev = 6,
        
        /// <summary>
        /// <para>Balance index. Available only for weight field calculations.</para>
        /// </summary>
        esriTDBalanceIndex = 7,
        
        /// <summary>
        /// <para>Percent of total. Available only for attributes.</para>
        /// </summary>
        esriTDPercentOfTotal = 8,
        
        /// <summary>
        /// <para>Count. Available only for attributes.</para>
        /// </summary>
        esriTDCount = 9,
        
        /// <summary>
        /// <para>Is not used.</para>
        /// </summary>
        esriTDBABDSVar = 10,
        
        /// <summary>
        /// <para>Is not used.</para>
        /// </summary>
        esriTDBACollectionVar = 11,
        
        /// <summary>
        /// This sentinel follows the twelve values 0 to 11. Values 10 and 11 are present but
        /// documented as not used, so a check against the sentinel alone still lets them through.
        /// </summary>
        esriTDSummarizationsLast = 12,
    }
    
    /// <summary>
    /// The numeric value selects how the territory count is chosen and is passed to native code as
    /// is. With esriTDUserSpecifiedNumber (0), the count comes from the caller. With the other
    /// values, the count comes from the algorithm, the seeds or an external table.
    /// </summary>
    [Guid("ADEEF850-1105-4F3B-8708-DAE0D570226A")]
    public enum ETDTerritoryAutoNumbers {
        
        /// <summary>
        /// <para>User's specified number</para>
        /// </summary>
        esriTDUserSpecifiedNumber = 0,
        
        /// <summary>
        /// <para>Number is estimated by the algorithm (optimal number)</para>
        /// </summary>
        esriTDOptimalNumber = 1,
        
        /// <summary>
        /// <para>Number defined by Seeds</para>
        /// </summary>
        esriTDSeedPointsNumber = 2,
        
        /// <summary>
        /// <para>Number defined by an external table</para>
        /// </summary>
        esriTDExternalTableRecordsNumber = 3,
        
        /// <summary>
        /// This sentinel follows the four values 0 to 3 and is not a numbering mode itself.
        /// </summary>
        esriTDTerritoriesAutoNumberLast = 4,
    }
    
    /// <summary>
    /// The numeric value picks the center placement rule on the native side, so the order of these
    /// members must not change.
    /// </summary>
    [Guid("60015286-F499-47E8-8A7A-A268AEA45E07")]
    public enum ETDTerritoryCenterLocations {
        
        /// <summary>
        /// <para>Geometric center.</para>
        /// </summary>
        esriTDGeometricCenter = 0,
        
        /// <summary>
        /// <para>Mean center.</para>
        /// </summary>
        esriTDMeanCenter = 1,
        
        /// <summary>
        /// <para>Density center.</para>
        /// </summary>
        esriTDDensityCenter = 2,
        
        /// <summary>
        /// <para>Incenter.</para>
        /// </summary>
        esriTDIncenter = 3,
        
        /// <summary>
        /// This sentinel follows the four placement values 0 to 3 and is not a placement rule
        /// itself.
        /// </summary>
        esriTDTerritoryCenterLocationsLast = 4,
    }
    
    /// <summary>
    /// <para>Describes how imported variables will be aggregated.</para>
    /// </summary>
    public enum ETDVariableImportMethods {
        
        /// <summary>
        /// <para>Attribute intersection.</para>
        /// </summary>
        esriTDAttributeIntersection = 0,
        
        /// <summary>
        /// <para>Spatial intersection.</para>
        /// </summary>
        esriTDSpatialIntersection = 1,
        
        /// <summary>
        /// This sentinel follows the two import methods 0 and 1 and is not an import method itself.
        /// </summary>
        esriTDVariableImportMethodLast = 2,
    }
    
    /// <summary>
    /// The delegate is hidden from COM, so it serves only managed subscribers and is not exported
    /// to the type library. The new visibility state is passed as a plain bool.
    /// </summary>
    [ComVisible(false)]
    public delegate void ILayerEvents_VisibilityChangedEventHandler([In] bool currentState);
    
    /// <summary>
    /// <para>Allows to change balance index calculation options.</para>
    /// </summary>
    [ComImport()]
    [Guid("C31D1D9A-DF0E-4970-8FC6-B5C8DFB6865E")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FRestricted)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITDBalanceIndex {
        
        /// <summary>
        /// <para>Checks if the provided Territory minimal distance constraint will be violated with parts' adding/removing.</para>
        /// </summary>
        /// <param name="Level">[input]: Level</param>
        /// <param name="FIDs">[input]: FIDs</param>
        /// <param name="Tracker">[input]: Tracker</param>
        bool CheckMinDistance([In] int Level, [In] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref int[] FIDs, [In] [Optional()] [MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);
        
        /// <summary>
        /// <para>Checks if the provided Territory's center minimal distance constraint will be violated with parts' adding/removing.</para>
        /// </summary>
        /// <param name="Level">[input]: Level</param>
        /// <param name="FIDs">[input]: FIDs</param>
        /// <param name="Tracker">[input]: Tracker</param>
        bool CheckCenterMinDistance([In] int Level, [In] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref int[] FIDs, [In] [Optional()] [MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);
        
        /// <summary>
        /// <para>Checks if the provided Territory maximal distance constraint will be violated with parts' adding/removing.</para>
        /// </summary>
        /// <param name="Level">[input]: Level</param>
        /// <param name="FIDs">[input]: FIDs</param>
        /// <param name="Tracker">[input]: Tracker</param>
        bool CheckMaxDistance([In] int Level, [In] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref int[] FIDs, [In] [Optional()] [MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);
        
        /// <summary>
        /// <para>Checks how many holes and parts will be formed with parts' adding/removing.</para>
        /// </summary>
        /// <param name="HolesNum">[output]: Holes number</param>
        /// <param name="PartsNum">[output]: Parts number</param>
        /// <param name="Level">[input]: Level</param>
        /// <param name="ChildFIDs">[input]: ChildFIDs</param>
        void CheckHolesContiguous([In] int Level, [In] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref int[] ChildFIDs, out int HolesNum, out int PartsNum);
    }
    
    /// <summary>
    /// <para>The options for TDCreateTerritoriesOl tool.</para>
    /// </summary>
    [ComImport()]
    [Guid("AC4EAF58-1306-46CE-8419-6E1F8E30D9DA")]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITDCreateTerritoriesOLOptions {
        
        /// <summary>
        /// <para>Sets the weight field of the output dataset.</para>
        /// </summary>
        /// <param name="WeightField">[input]: Weight field</param>
        /// <param name="Calc">[input]: Calculation</param>
        void SetWeightField([In] [MarshalAs(UnmanagedType.BStr)] string WeightField, [In] ETDSummarizations Calc);
        
        /// <summary>
        /// <para>Gets the weight field of the output dataset.</para>
        /// </summary>
        /// <param name="WeightField">[output]: Weight field</param>
        /// <param name="Calc">[output]: Calculation</param>
        void GetWeightField([MarshalAs(UnmanagedType.BStr)] out string WeightField, out ETDSummarizations Calc);
    }
    
    /// <summary>
    /// The flag 256 is the numeric form of FOleAutomation, the same flag the other interfaces here
    /// write by name. Because this is a ComImport interface derived from IUnknown, the order of the
    /// members fixes the vtable slots. Reordering, inserting or removing a method will call the
    /// wrong native entry. The real parameter order of each method is the one in its signature, not
    /// the order of the param tags. For example, SearchNearest takes the geometry first and the
    /// level second. The FIDs arrays are passed by reference as SAFEARRAYs of VT_I4, so each
    /// element must fit a 32-bit integer. Tracker is optional and may be left out by callers.
    /// </summary>
    [ComImport()]
    [Guid("69181A66-2D60-4D90-BE2D-C79BDDA495C3")]
    [TypeLibType(((short)(256)))]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITDDataAccess {
        
        /// <summary>
        /// <para>Retrieves Territory geometry.</para>
        /// </summary>
        /// <param name="Level">[input]: Level</param>
        /// <param name="FIDs">[input]: FIDs</param>
        /// <param name="UseCentersLayer">[input]: UseCentersLayer</param>
        /// <param name="ReturnPolygon">[input]: ReturnPolygon</param>
        /// <param name="RemoveIntBoundaries">[input]: RemoveIntBoundaries</param>
        /// <param name="Tracker">[input]: Tracker</param>
        [return: MarshalAs(UnmanagedType.Interface)]
        IGeometry GetTerritoriesGeometry([In] int Level, [In] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref int[] FIDs, [In] bool UseCentersLayer, [In] bool ReturnPolygon, [In] bool RemoveIntBoundaries, [In] [Optional()] [MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);
        
        /// <summary>
        /// <para>Retrieves the Territory geometry envelope</para>
        /// </summary>
        /// <param name="Level">[input]: Level</param>
        /// <param name="FIDs">[input]: FIDs</param>
        /// <param name="GetBGPolygonEnvelope">[input]: GetBGPolygonEnvelope</param>
        /// <param name="Tracker">[input]: Tracker</param>
        [return: MarshalAs(UnmanagedType.Interface)]
        IEnvelope GetTerritoriesEnvelope([In] int Level, [In] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref int[] FIDs, [In] bool GetBGPolygonEnvelope, [In] [Optional()] [MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);
        
        /// <summary>
        /// <para>Searches for a base geography polygon feature nearest to the provided geometry.</para>
        /// </summary>
        /// <param name="Level">[input]: Level of territory (TDLevelNumber of child)</param>
        /// <param name="Geometry">[input]: Geometry</param>
        /// <param name="UseCentersLayer">[input]: UseCentersLayer</param>
        /// <param name="Tracker">[input]: Tracker</param>
        /// <param name="Tolerance">[input]: Tolerance</param>
        int SearchNearest([In] [MarshalAs(UnmanagedType.Interface)] IGeometry Geometry, [In] int Level, [In] bool UseCentersLayer, [In] double Tolerance, [In] [Optional()] [MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);
        
        /// <summary>
        /// <para>Searches for a base geography polygon features intersected by the provided geometry.</para>
        /// </summary>
        /// <param name="Level">[input]: Level of territory (TDLevelNumber of child)</param>
        /// <param name="Tracker">[input]: Tracker</param>
        /// <param name="Geometry">[input]: Geometry</param>
        /// <param name="InterriorIntersectionOnly">[input]: InterriorIntersectionOnly</param>
        /// <param name="UseCentersLayer">[input]: UseCentersLayer</param>
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)]
        int[] SearchIntesected([In] [MarshalAs(UnmanagedType.Interface)] IGeometry Geometry, [In] int Level, [In] bool InterriorIntersectionOnly, [In] bool UseCentersLayer, [In] [Optional()] [MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);
        
        /// <summary>
        /// <para>Calculates the Territory's area.</para>
        /// </summary>
        /// <param name="Level">[input]: Level of territory (TDLevelNumber of child)</param>
        /// <param name="FIDs">[input]: FIDs</param>
        /// <param name="Tracker">[input]: Tracker</param>
        double GetArea([In] int Level, [In] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref int[] FIDs, [In] [Optional()] [MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);
        
        /// <summary>
        /// <para>Calculates the shortest distance to the provided point for each FIDs using the provided tool.</para>
        /// </summary>
        /// <param name="Level">[input]: Level</param>
        /// <param name="FIDs">[input]: FIDs</param>
        /// <param name="Tracker">[input]: Tracker</param>
        /// <param name="IgnoreSolver">[input]: IgnoreSolver</param>
        /// <param name="PointFrom">[input]: PointFrom</param>
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)]
        double[] CalcDistance([In] [ComAliasName("esriSystem.WKSPoint")] ESRI.ArcGIS.esriSystem.WKSPoint PointFrom, [In] int Level, [In] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref int[] FIDs, [In] bool IgnoreSolver, [In] [Optional()] [MarshalAs(UnmanagedType.Interface)] ITrackCancel Tracker);
    }
    
    /// <summary>
    /// <para>Allows to change distance calculation options.</para>
    /// </summary>
    [ComImport()]
    [Guid("80807D20-E48F-4EA2-AFD4-D98D598CE04A")]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITDDistanceOptions {
        
        /// <summary>
        /// <para>Configures Network dataset for solving.</para>
        /// </summary>
        /// <param name="Attribute">[input]: Attribute</param>
        /// <param name="DistanceType">[input]: Distance type</param>
        void PutImpedanceAttribute([In] [MarshalAs(UnmanagedType.BStr)] string Attribute, [In] ETDDistanceTypes DistanceType);
    }
}
