/*
 * Declares the service contracts for reaching BDS data sets and their variables, plus plain
 * property classes that implement the reference and variable interfaces. Every IBdsService query
 * is asynchronous with an optional cancellation token, except the custom dialog, which reports
 * through a bool and an out file name. DataCollectionVariableExtensions converts a data-collection
 * variable into an IBDSVariable, qualifying its name with the collection ID when the collection is
 * not standard. ValidateResult pairs a success flag with an error message and can only be built
 * through its two factory methods.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace dalraRa.Shared
{
    public interface IBdsService
    {
        /// <summary>
        /// Each query takes a nullable token, so callers can leave cancellation out by passing
        /// nothing.
        /// </summary>
        Task<IBdsReference> GetDefaultBds(CancellationToken? cancellationToken = null);
        Task<IEnumerable<IBdsReference>> GetAllStdBds(CancellationToken? cancellationToken = null);
        Task<IBdsReference> GetRegionsBds(CancellationToken? cancellationToken = null);
        Task<bool> IsValidBds(IBdsReference bds, CancellationToken? cancellationToken = null);
        Task<IBDSVariables> GetSummarizations(IBdsReference bds, CancellationToken? cancellationToken = null);
        Task<IBDSVariables> GetFields(IBdsReference bds, CancellationToken? cancellationToken = null);
        Task<ScriptLanguage> GetScriptLanguage(IBdsReference bds, CancellationToken? cancellationToken = null);
        Task<ScriptLanguage> GetDefaultScriptLanguage(CancellationToken? cancellationToken = null);
        bool CustomBdsDialog(IntPtr hwndOwner, out string fileName);
    }

    public interface IBdsReference
    {
        string Text { get; }
        string BdsFile { get; }        
        IBdsHierarchyReference Hierarchy { get; }
        ScriptLanguage ScriptLanguage { get; }
    }
    public interface ILayerReference
    {
        string Text { get; set; }
    }

    public interface IBdsHierarchyReference
    {
        string Name { get; }
        string Alias { get; }
        bool IsDefault { get; }
        IEnumerable<IBdsReference> GeographyLevels { get; }
    }

    /// <summary>
    /// Mutable implementation of IBdsHierarchyReference whose setters let callers fill it in after
    /// construction.
    /// </summary>
    public class BdsHierarchyReference : IBdsHierarchyReference
    {
        public string Name { get; set; }
        public string Alias { get; set; }
        public IEnumerable<IBdsReference> GeographyLevels { get; set; }
        public bool IsDefault { get; set; }
    }

    /// <summary>
    /// Plain property bag implementing IBDSVariable with no logic of its own; helpers such as
    /// SplitUsedFields read it through the interface.
    /// </summary>
    public class BDSVariable : IBDSVariable
    {
        public string Name { get; set; }
        public string FieldName { get; set; }
        public string Alias { get; set; }
        public string Category { get; set; }
        public string SearchTags { get; set; }
        public BDSVariableType Type { get; set; }
        public string DefaultPercentageSummName { get; set; }
        public string DefaultPercentageSummAlias { get; set; }
        public string DefaultAverageBaseName { get; set; }
        public string DefaultAverageBaseAlias { get; set; }
        public string UsedFields { get; set; }
        public string CalcType { get; set; }
        public string PercentageField { get; set; }
        public double IndexBaseValue { get; set; }
        public string SummarizationScript { get; set; }
        public ScriptLanguage ScriptLanguage { get; set; }
        public string SummaryType { get; set; }
        public int DefaultDecimalPlaces { get; set; }
        public string PreviewValue { get; set; }
        public string BaseType { get; set; }
        public string WeightField { get; set; }
        public string IndexBaseValueName { get; set; }
        public bool RateBasedVariable { get; set; }
        public bool LandAreaFlag { get; set; }
        public bool IsIndexable { get; set; }
        public string LongDescription { get; set; }
        public string DefaultValueType { get; set; }
        public bool Derivative { get; set; }
    }

    public class DataCollectionInfo : IDataCollectionInfo
    {
        public string Name { get; set; }
        public string ID { get; set; }
        public DataCollectionType Type { get; set; }
    }

    public class DataCollectionVariable : IDataCollectionVariable
    {
        public string Name { get; set; }
        public string Alias { get; set; }
        public string Category { get; set; }
        public bool Derivative { get; set; }
        public BDSVariableType Type { get; set; }
        public IDataCollectionInfo DataCollection { get; set; }
    }

    public static class DataCollectionVariableExtensions
    {
        public static string GetFullName(this IDataCollectionVariable variable)
        {
            // Standard, and its alias Simple, keep the bare name; any other type yields "ID.Name",
            // e.g. ID "C1" and name "POP" give "C1.POP". A null DataCollection throws here.
            if (variable.DataCollection.Type == DataCollectionType.Standard)
                return variable.Name;

            return string.Format("{0}.{1}", variable.DataCollection.ID, variable.Name);
        }

        public static IBDSVariable ToBDSVariable(this IDataCollectionVariable variable)
        {
            // Only the full name, alias, category and type are copied; every other member,
            // Derivative included, keeps its default.
            return (new BDSVariable()
            {
                Name = variable.GetFullName(),
                Alias = variable.Alias,
                Category = variable.Category,
                Type = variable.Type
            });
        }
    }

    public interface INameValidator
    {
        ValidateResult Validate(string name);
        Task<ValidateResult> FinalValidateAsync(string name);
    }

    public class ValidateResult
    {
        /// <summary>
        /// Both fields are readonly and set once by the private constructor, so a result cannot
        /// change after creation.
        /// </summary>
        public readonly bool Successfull;
        public readonly string ErrorMessage;

        private ValidateResult(bool res, string err = null)
        {
            Successfull = res;
            ErrorMessage = err;
        }

        public static ValidateResult Success()
        {
            // A success always carries a null ErrorMessage.
            return new ValidateResult(true, null);
        }

        public static ValidateResult Error(string msg)
        {
            return new ValidateResult(false, msg);
        }
    }
}
