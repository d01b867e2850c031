/*
 * Defines calculator template elements on top of a meta-property system: a base calculator that
 * keeps its fields in FieldCollection-valued properties, a trade-area layer that adds boundary
 * layer settings, and a demographic calculator that builds its fields from a BDS service. Field
 * groups are found by scanning the element's local values for FieldCollection instances, so
 * Fields, RawFields and CalculatedFields all take part in lookup, reference marking, pruning and
 * merging. Each Clone override calls base.Clone, then its own Init to create fresh collections,
 * then copies the source's collections, so the steps run from the base outwards.
 * RemoveUnreferencedFields drops every field whose temporary IsReferenced flag is still false, so
 * marking through FindReferencedFields must happen first or every field is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using dalraRa.ReportingCoreBase;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// Base type for dynamic calculations.
    /// </summary>
    public abstract class CalculatorMeta : MetaElement
    {
        // Properties belonging to all calculators
        public static readonly MetaProperty FieldsProperty =
            MetaProperty.Register("Fields", typeof(CalculatorMeta), typeof(FieldCollection),
                new MetaProperty.Metadata(null, MetaPropertyOptions.EditorInvisible, 1));

        /// <summary>
        /// Temporary flag, false by default, set on both calculators and fields; it is private, so
        /// other code reaches it only through GetIsReferenced and SetIsReferenced, which accept any
        /// MetaElement.
        /// </summary>
        private static readonly MetaProperty IsReferencedProperty =
            MetaProperty.Register("IsReferenced", typeof(CalculatorMeta), typeof(bool),
                new MetaProperty.Metadata(Boxes.False, MetaPropertyOptions.Temporary));

        /// <summary>
        /// Identifies the <see cref="Alias"/> property.
        /// </summary>
        public static readonly MetaProperty AliasProperty =
            MetaProperty.Register("Alias", typeof(CalculatorMeta), typeof(string),
                                  new MetaProperty.Metadata
                                  {
                                      Order = int.MinValue,
                                      CanReferenceParameter = false
                                  });

        /// <summary>
        /// Names of fields that ReloadSupportedFields keeps; null until SetBackupFields is called,
        /// in which case a reload keeps none of the existing fields.
        /// </summary>
        private List<string> backupFields;
        /// <summary>
        /// Makes LoadSupportedFields run only once until ReloadSupportedFields clears it.
        /// </summary>
        protected bool supportedFieldsLoadded;
        public abstract String TypeDisplayName { get; }

        /// <summary>
        /// Initializes a new instance of <see cref="CalculatorMeta"/>.
        /// </summary>
        public CalculatorMeta()
        {
            Init();
        }

        /// <summary>
        /// Because CreateFieldCollection is virtual, a subclass override is used here even though
        /// Init runs inside the base constructor.
        /// </summary>
        private void Init()
        {
            // Initialize the field collection
            Fields = (CreateFieldCollection());
            // Every new instance starts with Python as its script language; Clone restores the original's.
            ScriptLanguage = ScriptLanguage.Python;
        }

        /// <summary>
        /// Gets or sets the alias of the calculation.
        /// </summary>
        /// <value>The alias of the calculation.</value>
        public string Alias
        {
            // Falls back to Name when the stored alias is null or empty; for example, a stored ""
            // with Name "Demo" reads as "Demo", and setting Alias to null makes it follow Name
            // again.
            get {
                var alias = (string)GetValue(AliasProperty);
                return (string.IsNullOrEmpty(alias) == false) ? alias : Name;  // use name if nothing else is available
            }
            set { SetValue(AliasProperty, value); }
        }
        /// <summary>
        /// Creates a collection bound to this element and FieldsProperty; Init,
        /// ReloadSupportedFields and the demographic field loader all build collections through
        /// this method.
        /// </summary>
        protected virtual FieldCollection CreateFieldCollection()
        {
            return new FieldCollection(this, FieldsProperty);
        }

        /// <summary>
        /// Copies the names into a new list, so later changes to the caller's sequence do not
        /// affect which fields a reload keeps.
        /// </summary>
        public void SetBackupFields(IEnumerable<string> fields)
        {
            backupFields = new List<string>(fields);
        }

        /// <summary>
        /// Gets the collection of all fields for the calculator.
        /// </summary>
        /// <value>The collection of all fields for the calculator.</value>
        public FieldCollection Fields
        {
            get { return (FieldCollection)GetValue(FieldsProperty); }
            private set { SetValue(FieldsProperty, value); }
        }

        /// <summary>
        /// Gets the report meta the calculator belongs to.
        /// </summary>
        /// <value>The report meta.</value>
        public FusionReportMeta Meta { get; internal set; }

        /// <summary>
        /// Gets or sets the scripting language to use.
        /// </summary>
        public ScriptLanguage ScriptLanguage { get; set; }

        /// <summary>
        /// Init gives the clone its own empty field collection bound to the clone, and CopyFrom
        /// then fills it from this instance's fields using the parameters map.
        /// </summary>
        public override object Clone(IDictionary<string, Parameter> parameters)
        {
            var clone = (CalculatorMeta)base.Clone(parameters);
            // Init also sets ScriptLanguage back to Python, so the original's script language is
            // copied back afterwards.
            clone.Init();
            clone.ScriptLanguage = ScriptLanguage;
            clone.Fields.CopyFrom(Fields, parameters);
            return clone as CalculatorMeta;
        }

        /// <summary>
        /// Reads the temporary reference flag from any element, whether a calculator or a field.
        /// </summary>
        protected internal static bool GetIsReferenced(MetaElement element)
        {
            return (bool)element.GetValue(IsReferencedProperty);
        }

        protected internal static void SetIsReferenced(MetaElement element, bool value)
        {
            element.SetValue(IsReferencedProperty, value.Box());
        }

        /// <summary>
        /// Returns true as soon as a group contains the name, whether or not marking happens. Meta
        /// is read first, so it must be set even for a plain lookup. With mark set and the field
        /// not yet flagged, it flags both this calculator and the field and then follows each of
        /// the field's references: a reference without a table resolves in this calculator, and one
        /// with table "T2" and name "Pop" calls calculators["T2"].FindReferencedFields("Pop",
        /// true).
        /// </summary>
        public virtual bool FindReferencedFields(string fieldName, bool mark)
        {
            var calculators = Meta.Calculators;
            var result = false;
            foreach (var group in FieldGroups)
            {
                if (group.TryGetValue(fieldName, out var field))
                {
                    if (mark && GetIsReferenced(field) == false)
                    {
                        SetIsReferenced(this, true);
                        SetIsReferenced(field, true);
                        if (field is IDependentMetaElement dep)
                        {
                            foreach (var r in dep.References)
                            {
                                var fr = FieldReference.Parse(r);
                                CalculatorMeta calculator;
                                if (fr.Table == null)
                                {
                                    calculator = this;
                                }
                                else
                                {
                                    calculator = calculators[fr.Table];
                                }
                                // Already marked fields are not followed again, so references
                                // forming a cycle end the recursion.
                                calculator.FindReferencedFields(fr.Name, true);
                            }
                        }
                    }

                    // Only the first group holding the name counts; later groups are not searched.
                    result = true;
                    break;
                }
            }
            return result;
        }

        internal void RemoveUnreferencedFields()
        {
            foreach (var group in FieldGroups)
            {
                // Walking from the end means RemoveAt never shifts an index still to be visited;
                // with three fields where indices 1 and 0 are unmarked, index 1 is removed and
                // then index 0.
                for (int i = group.Count - 1; i >= 0; i--)
                {
                    if (GetIsReferenced(group[i]) == false)
                    {
                        group.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one ListMergeScope per field group, pairing this group with the other element's
        /// list stored under the same property, which is cast to IList. The predicate is true for
        /// names already taken in any group of this calculator.
        /// </summary>
        protected override IEnumerable<IMergeScope> GetMergeScopes(MetaElement other)
        {
            var fieldGroups = FieldGroups.ToArray();
            var scopes = new IMergeScope[fieldGroups.Length];
            for (int i = 0; i < fieldGroups.Length; i++)
            {
                var property = fieldGroups[i].OwningProperty;
                scopes[i] = new ListMergeScope(
                    property,
                    (IList)other.GetValue(property),
                    fieldGroups[i],
                    name => IsFreeFieldName(name) == false
                );
            }
            return scopes;
        }

        /// <summary>
        /// A null name returns null without searching; otherwise the first group containing the
        /// name supplies the field, and null is returned when none does.
        /// </summary>
        public FieldMeta GetField(string fieldName)
        {
            if (fieldName == null)
            {
                return null;
            }

            foreach (var group in FieldGroups)
            {
                if (group.TryGetValue(fieldName, out var field))
                {
                    return field;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets all field groups.
        /// </summary>
        public IEnumerable<FieldCollection> FieldGroups
        {
            // A lazy iterator, so each enumeration rescans LocalValues and yields every value that
            // is a FieldCollection.
            get
            {
                GetType();
                foreach (var pair in LocalValues)
                {
                    if (pair.Value is FieldCollection)
                    {
                        yield return (FieldCollection)pair.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the name can be used for a new field.
        /// </summary>
        /// <param name="name">The field name to check.</param>
        /// <returns><c>true</c> if the specified field name is free; otherwise, <c>false</c>.</returns>
        public bool IsFreeFieldName(string name)
        {
            // A name is free only if no group contains it; with no groups at all every name is
            // free.
            foreach (var group in FieldGroups)
            {
                if (group.Contains(name))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The flag is set before loading, so if GetAllSupportedFields throws, later calls still
        /// return at once until ReloadSupportedFields clears it. The loaded collection replaces
        /// Fields as a whole.
        /// </summary>
        public void LoadSupportedFields(ReportEditorConnection connection)
        {
            if (supportedFieldsLoadded)
            {
                return;
            }
            supportedFieldsLoadded = true;
            Fields = GetAllSupportedFields(connection);
        }

        /// <summary>
        /// ToArray captures the current fields before Clear empties the collection, so the kept
        /// ones survive. For example, with fields A, B and C and backup names {B}, the new
        /// collection holds B and becomes Fields. If nothing matches, Fields stays as the cleared
        /// collection. The loader then runs with the flag reset.
        /// </summary>
        protected void ReloadSupportedFields(ReportEditorConnection connection)
        {
            supportedFieldsLoadded = false;
            var f = CreateFieldCollection();
            if (backupFields != null)
            {
                f.AddRange(Fields.ToArray().Where(field => backupFields.Contains(field.Name)));
            }
            Fields.Clear();
            if (f.Count > 0)
            {
                Fields = f;
            }
            LoadSupportedFields(connection);
        }

        /// <summary>
        /// Base behaviour fetches the BDS service but returns the current Fields unchanged;
        /// overrides build a new collection.
        /// </summary>
        protected virtual FieldCollection GetAllSupportedFields(ReportEditorConnection connection)
        {
            connection.GetBdsService();
            return Fields;
        }

        /// <summary>
        /// Joins only when every property either calculator declares as join-significant has equal
        /// values on both. The set merges the two lists so a shared property is compared once. On
        /// any mismatch it returns false with join left null. With modify true, JoinImpl also
        /// copies settings from other into this calculator.
        /// </summary>
        public bool TryJoin(CalculatorMeta other, bool modify, out DataJoin join)
        {
            join = null;

            var significant = new HashSet<MetaProperty>(JoinSignificantProperties);
            foreach (var property in other.JoinSignificantProperties)
            {
                significant.Add(property);
            }
            foreach (var property in significant)
            {
                if (ValuesEqual(this, other, property) == false)
                {
                    return false;
                }
            }

            join = CreateDataJoin();
            if (modify)
            {
                JoinImpl(other, join);
            }
            return true;
        }

        /// <summary>
        /// The default join names this calculator as its table.
        /// </summary>
        protected virtual DataJoin CreateDataJoin()
        {
            return new DataJoin
            {
                Table = Name,
            };
        }

        /// <summary>
        /// Empty hook; overrides call base first and then copy their own settings from other.
        /// </summary>
        protected virtual void JoinImpl(CalculatorMeta other, DataJoin join)
        {
        }

        /// <summary>
        /// Gets the properties whose equal values are checked by <see cref="TryJoin"/>.
        /// </summary>
        public MetaProperty[] JoinSignificantProperties
        {
            // Builds a new array on every read through the virtual hook, so each subclass adds its
            // properties after its base's.
            get
            {
                var result = new List<MetaProperty>();
                GetJoinSignificantProperties(result);
                return result.ToArray();
            }
        }

        /// <summary>
        /// Adds the properties whose equal values are checked by <see cref="TryJoin"/>.
        /// </summary>
        /// <param name="result">The list to add the properties to.</param>
        protected virtual void GetJoinSignificantProperties(IList<MetaProperty> result)
        {
        }

        /// <summary>
        /// Same pattern as JoinSignificantProperties; for DemographicMeta the result is Boundaries
        /// followed by Data.
        /// </summary>
        public MetaProperty[] MandatoryProperties
        {
            get
            {
                var result = new List<MetaProperty>();
                GetMandatoryProperties(result);
                return result.ToArray();
            }
        }

        protected virtual void GetMandatoryProperties(IList<MetaProperty> result)
        {
        }

        /// <summary>
        /// Default estimate of 1 for every calculator that does not override it.
        /// </summary>
        public virtual double ExecutionTimeEstimate
        {
            get { return 1; }
        }
    }

    /// <summary>
    /// Base template element for calculators dependent on trade areas.
    /// </summary>
    [XmlElement("TradeArea")]
    public abstract class TradeAreaCalculatorMeta : CalculatorMeta, IMappableCalculator
    {
        // Properties of TradeAreaCalculatorMeta
        public static readonly MetaProperty BoundariesProperty =
            MetaProperty.Register("Boundaries", typeof(TradeAreaCalculatorMeta), typeof(ILayerReference),
                new MetaProperty.Metadata(null));

        /// <summary>
        /// Holds a FieldCollection, so RawFields is one of the groups FieldGroups yields and is
        /// searched, marked and pruned like Fields.
        /// </summary>
        public static readonly MetaProperty RawFieldsProperty =
            MetaProperty.Register("RawFields", typeof(TradeAreaCalculatorMeta), typeof(FieldCollection),
                new MetaProperty.Metadata
                {
                    Alias = "Boundary Layer Fields",
                    Options = MetaPropertyOptions.EditorInvisible
                });

        /// <summary>
        /// Defaults to SummarizationOptions.None until set.
        /// </summary>
        public static readonly MetaProperty SummarizationOptionsProperty =
            MetaProperty.Register("SummarizationOptions", typeof(TradeAreaCalculatorMeta), typeof(SummarizationOptions),
                new MetaProperty.Metadata(SummarizationOptions.None, MetaPropertyOptions.EditorInvisible));

        public static readonly MetaProperty UnionByProperty =
            MetaProperty.Register("UnionBy", typeof(TradeAreaCalculatorMeta), typeof(String),
                new MetaProperty.Metadata(null));

        public static readonly MetaProperty UseSelectedBoundariesProperty =
            MetaProperty.Register("UseSelectedBoundaries", typeof(TradeAreaCalculatorMeta), typeof(bool),
                new MetaProperty.Metadata(Boxes.False));

        /// <summary>
        /// Registered as attached and not wrapped by an accessor in this class.
        /// </summary>
        public static readonly MetaProperty WholeLayerValueProperty =
            MetaProperty.Register("WholeLayerValue", typeof(TradeAreaCalculatorMeta), typeof(IConvertible),
                new MetaProperty.Metadata(null, MetaPropertyOptions.Attached));

        /// <summary>
        /// Initializes a new instance of <see cref="TradeAreaCalculatorMeta"/>.
        /// </summary>
        public TradeAreaCalculatorMeta()
        {
            Init();
        }

        /// <summary>
        /// Called from the constructor and from Clone, so each instance owns a RawFields collection
        /// bound to itself.
        /// </summary>
        private void Init()
        {
            RawFields = new FieldCollection(this, RawFieldsProperty);
        }

        /// <summary>
        /// Gets or sets the associated boundary layer.
        /// </summary>
        /// <value>The associated boundary layer.</value>
        public ILayerReference Boundaries
        {
            get { return (ILayerReference)GetValue(BoundariesProperty); }
            set { SetValue(BoundariesProperty, value); }
        }

        /// <summary>
        /// Gets the collection of trade area calculator field.
        /// </summary>
        /// <value>The collection of raw calculator fields.</value>
        public FieldCollection RawFields
        {
            get { return (FieldCollection) GetValue(RawFieldsProperty); }
            private set { SetValue(RawFieldsProperty, value); }
        }
        
        /// <summary>
        /// Specifies the options for summarizing the data.
        /// </summary>
        public SummarizationOptions SummarizationOptions
        {
            get { return (SummarizationOptions)GetValue(SummarizationOptionsProperty); }
            set { SetValue(SummarizationOptionsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the fields to perform summarization upon.
        /// </summary>
        public String UnionBy
        {
            get { return (string) GetValue(UnionByProperty); }
            set { SetValue(UnionByProperty, value); }
        }

        public bool UseSelectedBoundaries
        {
            get { return (bool)GetValue(UseSelectedBoundariesProperty); }
            set { SetValue(UseSelectedBoundariesProperty, value); }
        }
        
        /// <summary>
        /// Adds Boundaries after whatever the base declares.
        /// </summary>
        protected override void GetMandatoryProperties(IList<MetaProperty> result)
        {
            base.GetMandatoryProperties(result);
            result.Add(BoundariesProperty);
        }

        /// <summary>
        /// base.Clone has already run the CalculatorMeta steps; Init then gives the clone fresh raw
        /// fields, which are filled from this instance.
        /// </summary>
        public override object Clone(IDictionary<string, Parameter> parameters)
        {
            var clone = (TradeAreaCalculatorMeta)base.Clone(parameters);
            clone.Init();
            clone.RawFields.CopyFrom(RawFields, parameters);
            return clone;
        }

        /// <summary>
        /// Two trade-area calculators can join only when their Boundaries values are equal.
        /// </summary>
        protected override void GetJoinSignificantProperties(IList<MetaProperty> result)
        {
            base.GetJoinSignificantProperties(result);
            result.Add(BoundariesProperty);
        }

        /// <summary>
        /// Runs only when TryJoin is called with modify true and the significant properties
        /// matched; copies the other's summarization options, UnionBy and UseSelectedBoundaries
        /// onto this calculator.
        /// </summary>
        protected override void JoinImpl(CalculatorMeta other, DataJoin join)
        {
            base.JoinImpl(other, join);
            CloneHelper.CopyValue(other, this, SummarizationOptionsProperty);
            CloneHelper.CopyValue(other, this, UnionByProperty);
            CloneHelper.CopyValue(other, this, UseSelectedBoundariesProperty);
        }

        /// <summary>
        /// Exposes Boundaries as the details layer for IMappableCalculator.
        /// </summary>
        MetaProperty IMappableCalculator.DetailsLayerProperty
        {
            get
            {
                return BoundariesProperty;
            }
        }

        MetaProperty IMappableCalculator.UnionByProperty
        {
            get
            { return UnionByProperty; }
        }
    }


    /// <summary>
    /// Represents a template element that contains settings for running demographic calculations.
    /// </summary>
    [XmlElement("Demographic")]
    public sealed class DemographicMeta : TradeAreaCalculatorMeta, ICalculatedFields
    {
        #region Static

        // Properties of DemographicMeta
        public static readonly MetaProperty CalculatedFieldsProperty =
            MetaProperty.Register("CalculatedFields", typeof(DemographicMeta), typeof(FieldCollection),
                          new MetaProperty.Metadata
                          {
                              Order = 2,
                              Alias = "Calculated Fields",
                              Options = MetaPropertyOptions.EditorInvisible
                          });

        /// <summary>
        /// Marked MergeSignificant and, through GetMandatoryProperties, required for this
        /// calculator.
        /// </summary>
        public static readonly MetaProperty DataProperty =
            MetaProperty.Register("Data", typeof (DemographicMeta), typeof (IBdsReference),
                                  new MetaProperty.Metadata
                                  {
                                      Options = MetaPropertyOptions.MergeSignificant,
                                      Alias = "BDS"
                                  });

        /// <summary>
        /// Changes only the alias of Fields for this type; other calculators keep the base
        /// metadata.
        /// </summary>
        static DemographicMeta()
        {
            FieldsProperty.OverrideMetadata(typeof(DemographicMeta),
                new MetaProperty.Metadata
                {
                    Alias = "Demographic Variables"
                });
        }

        #endregion Static

        #region Instance

        /// <summary>
        /// Initializes a new instance of <see cref="DemographicMeta"/>.
        /// </summary>
        public DemographicMeta()
        {
            Init();
        }

        /// <summary>
        /// Called from the constructor and from Clone, so each instance owns its calculated-fields
        /// collection.
        /// </summary>
        private void Init()
        {
            CalculatedFields = new FieldCollection(this, CalculatedFieldsProperty);
        }

        /// <summary>
        /// Gets or sets the reference to the data source.
        /// </summary>
        /// <value>The reference to the data source.</value>
        public IBdsReference Data
        {
            get { return (IBdsReference)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// Gets the collection of calculated field.
        /// </summary>
        /// <value>The collection of calculated fields.</value>
        public FieldCollection CalculatedFields
        {
            get
            {
                return (FieldCollection) GetValue(CalculatedFieldsProperty);
            }
            private set
            {
                SetValue(CalculatedFieldsProperty, value);
            }
        }

        protected override void GetMandatoryProperties(IList<MetaProperty> properties)
        {
            base.GetMandatoryProperties(properties);
            properties.Add(DataProperty);
        }

        public override string TypeDisplayName
        {
            get { return res.localization.IDS_DEMOGRAPHIC_DISPLAYNAME; }
        }

        /// <summary>
        /// Runs after the CalculatorMeta and TradeAreaCalculatorMeta clone steps, so all three
        /// field groups of the clone are fresh copies.
        /// </summary>
        public override object Clone(IDictionary<string, Parameter> parameters)
        {
            var clone = (DemographicMeta)base.Clone(parameters);
            clone.Init();
            clone.CalculatedFields.CopyFrom(CalculatedFields, parameters);
            return clone;
        }

        /// <summary>
        /// Indexes current fields by MapTo (ToDictionary throws on duplicate or null keys). For
        /// each summarization from a valid BDS, it reuses the field with that MapTo or creates one
        /// whose name is unused both in the new collection and in every current group. It then
        /// overwrites alias, type, category and value type, and sets the optional bases only when
        /// the summarization supplies them. Fields that match no summarization go to the front:
        /// with existing X and Y and summarizations X and Z, the result is Y, X, Z.
        /// </summary>
        protected override FieldCollection GetAllSupportedFields(ReportEditorConnection connection)
        {
            var bds = connection.GetBdsService();
            var allFields = CreateFieldCollection();
            var existings = Fields.ToDictionary(f => f.MapTo);
            if (bds.IsValidBds(Data).Result)
            {
                foreach (var summ in bds.GetSummarizations(Data).Result)
                {
                    var id = summ.Name;
                    if (existings.TryGetValue(id, out var field) == false)
                    {
                        field = new FieldMeta
                        {
                            Name = FieldChecker.ValidateFieldName(id, name => allFields.Contains(name) == false && IsFreeFieldName(name)),
                            MapTo = id
                        };
                    }
                    else
                    {
                        existings.Remove(id);  // To leave only non-QA fields in 'existings' dictionary
                    }
                    field.Alias = summ.Alias;
                    field.Type = TypeConvert.GetDataType(summ.Type);
                    field.Category = summ.Category;
                    field.ValueType = summ.DefaultValueType;
                    if (string.IsNullOrEmpty(summ.DefaultPercentageSummName) == false)
                    {
                        field.PercentBase = summ.DefaultPercentageSummName;
                    }

                    if (string.IsNullOrEmpty(summ.DefaultPercentageSummAlias) == false)
                    {
                        field.PercentBaseAlias = summ.DefaultPercentageSummAlias;
                    }

                    if (string.IsNullOrEmpty(summ.DefaultAverageBaseName) == false)
                    {
                        field.AverageBase = summ.DefaultAverageBaseName;
                    }

                    if (string.IsNullOrEmpty(summ.DefaultAverageBaseAlias) == false)
                    {
                        field.AverageBaseAlias = summ.DefaultAverageBaseAlias;
                    }

                    // Only positive index bases are stored, as strings; zero or negative leaves
                    // the field's value unchanged.
                    if (summ.IndexBaseValue > 0)
                    {
                        field.IndexBaseValue = summ.IndexBaseValue.ToString();
                    }

                    allFields.Add(field);
                }
            }
            // Inserting at a rising index keeps the unmatched fields in dictionary enumeration
            // order ahead of the summarization fields.
            var count = 0;
            foreach (var field in existings.Values)
            {
                allFields.Insert(count, field);
                count++;
            }
            return allFields;
        }

        /// <summary>
        /// Marking uses MarkReferencedFields, which follows references only into this calculator's
        /// CalculatedFields; a plain lookup without marking uses the base search.
        /// </summary>
        public override bool FindReferencedFields(string fieldName, bool mark)
        {
            if (mark)
            {
                foreach (var group in FieldGroups)
                {
                    if (MarkReferencedFields(fieldName, group))
                    {
                        return true;
                    }
                }
                return false;
            }
            return base.FindReferencedFields(fieldName, mark);
        }

        /// <summary>
        /// Returns true whenever the name is in the given group, even if it was already flagged.
        /// Stopping at flagged fields ends cycles between calculated fields. References are looked
        /// up only in CalculatedFields, and the recursive result is ignored, so a reference not
        /// found there is skipped.
        /// </summary>
        private bool MarkReferencedFields(string fieldName, FieldCollection fields)
        {
            if (fields.TryGetValue(fieldName, out var field))
            {
                if (GetIsReferenced(field))
                {
                    return true;
                }

                SetIsReferenced(this, true);
                SetIsReferenced(field, true);
                if (field is IDependentMetaElement dep)
                {
                    foreach (var r in dep.References)
                    {
                        MarkReferencedFields(r, CalculatedFields);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every Fields collection in this type, including those from Init, ReloadSupportedFields
        /// and GetAllSupportedFields, is built with the extra true argument.
        /// </summary>
        protected override FieldCollection CreateFieldCollection()
        {
            return new FieldCollection(this, FieldsProperty, true);
        }

        #endregion Instance
    }
}
