/*
 * Defines the variable model used across the library: a type enumeration with alias names, the
 * IBDSVariable description of a variable's name, type, summarization and formatting settings, and
 * a collection that keeps variables in list order while also finding them by Name regardless of
 * case. The data-collection types describe where a variable comes from. GetFullName and
 * ToBDSVariable in the interfaces file use them to turn a collection variable into an
 * IBDSVariable.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace dalraRa.Shared
{
    /// <summary>
    /// Enumeration indicating the type of variable.
    /// </summary>
    public enum BDSVariableType
    {
        /// <summary>
        /// Double precision floating point number.
        /// </summary>
        Double = 0,
        /// <summary>
        /// Text values.
        /// </summary>
        String = 1,
        /// <summary>
        /// Long values.
        /// </summary>
        Int32 = 2,
        /// <summary>
        /// Text and Numeric are alias names for String (1) and Double (0), so they compare equal to
        /// those members; Date is 3.
        /// </summary>
        Text = String,
        Numeric = Double,
        Date = 3
    }

    public interface IBDSVariable
    {
        string Name { get; set; }
        string FieldName { get; set; }
        string Alias { get; set; }
        string Category { get; set; }
        string SearchTags { get; set; }
        BDSVariableType Type { get; set; }
        string DefaultPercentageSummName { get; set; }
        string DefaultPercentageSummAlias { get; set; }
        string DefaultAverageBaseName { get; set; }        
        string DefaultAverageBaseAlias { get; set; }
        string UsedFields { get; set; }
        string CalcType { get; set; }
        string PercentageField { get; set; }
        double IndexBaseValue { get; set; }
        ScriptLanguage ScriptLanguage { get; set; }
        string SummarizationScript { get; set; }
        string SummaryType { get; set; }
        int DefaultDecimalPlaces { get; set; }
        string PreviewValue { get; set; }
        string BaseType { get; set; }
        string WeightField { get; set; }
        string IndexBaseValueName { get; set; }
        bool RateBasedVariable { get; set; }
        bool LandAreaFlag { get; set; }
        bool IsIndexable { get; set; }
        string LongDescription { get ; set; }
        string DefaultValueType { get; set; }
        bool Derivative { get; set; }
    }

    public class BDSVariableCollection : IndexedCollection<string, IBDSVariable>, IBDSVariables
    {
        /// <summary>
        /// Items are keyed by Name with OrdinalIgnoreCase, so "POP" and "pop" find the same entry.
        /// </summary>
        public BDSVariableCollection()
            : base(x => x.Name, StringComparer.OrdinalIgnoreCase)
        {
        }

        public bool Contains(string name)
        {
            // Returns false for a null name instead of throwing, because ContainsKey checks for
            // null first.
            return ContainsKey(name);
        }
    }

    public interface IBDSVariables : IList<IBDSVariable>, INotifyCollectionChanged
    {
        IBDSVariable this[string name] { get; }

        bool Contains(string name);
    }

    public enum DataCollectionType
    {
        Standard,
        /// <summary>
        /// Simple is an alias with the same value as Standard, so GetFullName treats both alike.
        /// </summary>
        Simple = Standard,
        Own,
        Shared
    }

    public interface IDataCollectionInfo
    {
        string Name { get; }
        string ID { get; }
        DataCollectionType Type { get; }
    }

    public interface IDataCollectionVariable
    {
        string Name { get; set; }
        string Alias { get; set; }
        string Category { get; set; }
        bool Derivative { get; set; }
        BDSVariableType Type { get; set; }
        IDataCollectionInfo DataCollection { get; set; }
    }
}
