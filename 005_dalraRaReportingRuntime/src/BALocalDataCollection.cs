/*
 * Exposes the current local dataset as a COM-visible data collection: it reports its name and
 * variables, checks that the dataset is ready, and computes demographic values per feature.
 * CalculateFeatures reads the whole cursor into an array and runs it through the delegate built by
 * GetDemoCalcMethod. It wraps the resulting feature-and-result pairs together with the tracker.
 * When no name has been set, the collection takes the current dataset ID, so the name check in
 * CheckDataAvailable cannot fail and only dataset availability matters.
 */
using System;
using System.Collections.Generic;
using BABusinessObjectsLib;
using BACommonInterfacesLib;
using System.Linq;
using System.Runtime.InteropServices;
using dalraRa.Common;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.ReportingRuntime
{
    [Guid("145D5C4C-E10D-49E6-AA2A-E382CBB68DFA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BALocalDataCollection : IDataCollection, IPersist
    {
        /// <summary>
        /// Null or empty means the current dataset ID is used; see CollectionName.
        /// </summary>
        private string collectionName;
        /// <summary>
        /// Builds a delegate that summarizes an array of features and pairs each feature with its
        /// result by position. Zip stops at the shorter sequence, so a feature without a result is
        /// dropped. The two false flags are passed unchanged to CalculateFeatures.
        /// </summary>
        protected Func<IFeature[], IEnumerable<Common.DemocalcResult>> GetDemoCalcMethod(IEnumerable<Variable> summarizations)
        {
            var method = new DataCollectionDemoCalcMethod(summarizations);

            return features => features.Zip(method.CalculateFeatures(features, false, false), (f, sum) => new DemocalcResult(f, sum));
        }

        public string GetDefaultCollectionName()
        {
            return DatasetUtilities.CurrentDatasetID;
        }

        public string CollectionName
        {
            get
            {
                return string.IsNullOrEmpty(collectionName)
                           ? GetDefaultCollectionName()
                           : collectionName;
            }
            set { collectionName = value; }
        }

        public void CheckDataAvailable()
        {
            // A set name that differs from the current dataset ID fails with a COM error before
            // availability is checked.
            if (CollectionName != null && DatasetUtilities.CurrentDatasetID != this.CollectionName)
                throw new COMException("", -2147220139);
            if (!DatasetUtilities.IsDatasetAvailable)
                throw new Exception();
        }

        public IArray GetListOfVariables()
        {
            var variables = DataCollectionHelper.GetVariables();

            var arrayClass = new ArrayClass();

            // Copies the helper's variables, in order, into a COM array.
            foreach (var variable in variables)
            {
                arrayClass.Add(variable);
            }

            return arrayClass;
        }

        public IDataCollectionCalcResults CalculateFeatures(IFeatureCursor featureCursor, IArray variables,
                                                                   ITrackCancel tracker, IGPMessages messages)
        {
            IFeature[] features = null;
            try
            {
                // The cursor is drained fully before calculating, so all features are held in
                // memory at once.
                features = new FeatureCursorWrapper(featureCursor).ToArray();
                return new BADataCollectionCalcResults(GetDemoCalcMethod(variables.ToEnumerable<Variable>())(features),
                                                       tracker);
            }
            finally
            {
                // Runs on success and on failure. If reading the cursor threw, features is still
                // null and only the cursor is released. Because of the final release, the caller
                // must not use the cursor or its features after this call.
                if (features != null)
                    foreach (var feature in features)
                        if (Marshal.IsComObject(feature))
                            Marshal.FinalReleaseComObject(feature);
                if (featureCursor != null && Marshal.IsComObject(featureCursor))
                    Marshal.FinalReleaseComObject(featureCursor);
            }
        }

        public void GetClassID(out Guid pClassID)
        {
            // Gives the Guid declared on this class as its IPersist class ID.
            pClassID = typeof(BALocalDataCollection).GUID;
        }
    }
}
