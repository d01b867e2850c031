/*
 * Describes a data-collections calculator in report metadata. Its fields come from standard
 * variables and from a list of custom data collections, both loaded through a data-collections
 * service. GetAllSupportedFields matches each variable's full name against the existing fields: it
 * reuses a field when one matches and otherwise creates a new field with a unique name. The custom
 * collection list is a plain field rather than a meta property. It is set by SetCustomDCs, rebuilt
 * from portal field mappings on merge, or inferred from those mappings when it is empty.
 * Calculated fields live in their own collection and are cloned with the element.
 */
using dalraRa.ReportingCoreBase;
using dalraRa.ReportTemplates.res;
using dalraRa.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace dalraRa.ReportTemplates
{
    [XmlElement("DataCollections")]
    public sealed class DataCollectionsMeta : TradeAreaCalculatorMeta, ICalculatedFields
    {
        public static readonly MetaProperty CalculatedFieldsProperty;
        public static readonly MetaProperty AddDerivativeVariablesProperty;

        /// <summary>
        /// Runs once per type; the override on FieldsProperty changes only the alias shown for this
        /// owner.
        /// </summary>
        static DataCollectionsMeta()
        {
            var owner = typeof(DataCollectionsMeta);
            CalculatedFieldsProperty = MetaProperty.Register("CalculatedFields", owner, typeof(FieldCollection), new MetaProperty.Metadata { Order = 2, Alias = "Calculated Fields", Options = MetaPropertyOptions.EditorInvisible });
            AddDerivativeVariablesProperty = MetaProperty.Register("AddDerivativeVariables", owner, typeof(string), new MetaProperty.Metadata(null));
            CalculatorMeta.FieldsProperty.OverrideMetadata(owner, new MetaProperty.Metadata { Alias = localization.IDS_DCFIELDS_ALIAS });
        }

        /// <summary>
        /// Custom data collection names whose variables are loaded; set only by SetCustomDCs,
        /// MergeWith and the inference in GetAllSupportedFields.
        /// </summary>
        List<string> _customDCs = new List<string>();

        public DataCollectionsMeta()
        {
            Init();
        }

        private void Init()
        {
            CalculatedFields = new FieldCollection(this, CalculatedFieldsProperty);
        }

        public FieldCollection CalculatedFields
        {
            get { return (FieldCollection)GetValue(CalculatedFieldsProperty); }
            private set { SetValue(CalculatedFieldsProperty, value); }
        }

        public override string TypeDisplayName
        {
            get { return localization.IDS_DATACOLLECTIONS_DISPLAYNAME; }
        }

        public override object Clone(IDictionary<string, Parameter> parameters)
        {
            var clone = (DataCollectionsMeta)base.Clone(parameters);
            // Init gives the clone a new, empty collection, which the next line fills with clones
            // of this instance's calculated fields.
            clone.Init();
            CloneHelper.CopyFrom(clone.CalculatedFields, CalculatedFields, parameters);
            return clone;
        }

        protected override FieldCollection GetAllSupportedFields(ReportEditorConnection connection)
        {
            var dcService = connection.GetDataCollectionsService();

            IEnumerable<IDataCollectionVariable> customVariables;

            // With no custom collections chosen, they are inferred from portal fields as the text
            // before the first dot of each MapTo, with duplicates dropped. For example, a MapTo of
            // A.B gives A.
            if (!CustomDataCollections.Any())
            {
                var deprecatedDcNames = new HashSet<string>(
                    Fields.OfType<PortalFieldMeta>()
                        .Select(portalField => portalField.MapTo.Split('.')[0]));

                _customDCs = deprecatedDcNames.ToList();
            }

            var fieldCollection = CreateFieldCollection();
            // Both service calls block on Result until their variables arrive.
            customVariables = dcService.GetCustomVariablesFlattenedAsync(CustomDataCollections).Result;
            var standardVariables = dcService.GetStandardVariablesAsync().Result;

            // Existing fields are keyed by MapTo, ignoring case; ToDictionary throws if two fields
            // share a MapTo that differs only in case.
            var currentVariables = Fields.ToDictionary(f => f.MapTo, StringComparer.OrdinalIgnoreCase);

            foreach (var variable in standardVariables.Concat(customVariables))
            {
                var mapTo = variable.GetFullName();
                FieldMeta fieldMeta;

                // A matching field is reused with its other settings intact, and it is removed
                // from the lookup so a later variable cannot match it again.
                if (!currentVariables.TryGetValue(mapTo, out fieldMeta))
                {
                    string name;

                    // Variables from non-simple collections become portal fields named
                    // collection.variable; other variables are named by the variable name alone.
                    if (variable.DataCollection != null && variable.DataCollection.Type != DataCollectionType.Simple)
                    {
                        fieldMeta = new PortalFieldMeta();
                        name = $"{variable.DataCollection.Name}.{variable.Name}";
                    }
                    else
                    {
                        fieldMeta = new FieldMeta();
                        name = variable.Name;
                    }

                    // The predicate accepts a candidate name only if the new collection lacks it
                    // and IsFreeFieldName allows it.
                    fieldMeta.Name = FieldChecker.ValidateFieldName(name,
                        x => !fieldCollection.Contains(x) && IsFreeFieldName(x)
                        );
                }
                else
                {
                    currentVariables.Remove(mapTo);
                }

                // Here we add Portal Variable data for portal fields. 
                // Some properties below are specific for Portal Fields as well.
                if (fieldMeta is PortalFieldMeta)
                    (fieldMeta as PortalFieldMeta).DCVariable = variable;

                // These properties are refreshed from the variable on both reused and new fields.
                fieldMeta.Alias = variable.Alias;
                fieldMeta.Category = variable.Category;
                fieldMeta.MapTo = mapTo;
                fieldMeta.Type = variable.Type.GetDataType();
                fieldMeta.Derivative = variable.Derivative;
                fieldCollection.Add(fieldMeta);
            }

            return fieldCollection;
        }

        protected override FieldCollection CreateFieldCollection()
        {
            // Field names here compare ignoring case, like the MapTo lookup in
            // GetAllSupportedFields.
            return new FieldCollection(this, FieldsProperty, true, StringComparer.OrdinalIgnoreCase);
        }

        public string AddDerivativeVariables
        {
            get { return (string)GetValue(AddDerivativeVariablesProperty); }
            set { SetValue(AddDerivativeVariablesProperty, value); }
        }

        protected override DataJoin CreateDataJoin()
        {
            // The join is built from this element's Name and the keys of RawFields.
            return DataJoin.CreateDataJoin(Name, RawFields.Keys);
        }

        public void SetCustomDCs(IEnumerable<string> dataCollections, ReportEditorConnection connection)
        {
            // Replaces the custom collection list, then reloads the supported fields at once with
            // the given connection.
            _customDCs = dataCollections.ToList();

            ReloadSupportedFields(connection);
        }

        public IReadOnlyList<string> CustomDataCollections
        {
            get { return _customDCs; }
        }

        private IList<string> GetCustomDCsFromFields()
        {
            return new HashSet<string>(
                 Fields.OfType<PortalFieldMeta>()
                        .Select(portalField => portalField.MapTo.Split('.')[0])
                    )
                    .ToList();
        }

        public override MergeResult MergeWith(MetaElement other)
        {
            var otherDC = (DataCollectionsMeta)other;

            // Union of the portal-field collection names on both sides, with duplicates removed.
            var customDCs = GetCustomDCsFromFields().Union(otherDC.GetCustomDCsFromFields());

            _customDCs = customDCs.ToList();

            // supportedFieldsLoadded is reset after the custom collection list changes and before
            // the base merge runs.
            supportedFieldsLoadded = false;

            return base.MergeWith(other);
        }
    }
}
