using System;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// Builds the parts of a report meta that a template of the older ReportTemplateMetadata format
    /// implies: the standard parameters a report run fills in (boundary layer, its ID, description,
    /// store, ring, name and header fields, the selection flag and the data), and the "headers"
    /// and "demographics" calculators bound to them.
    /// </summary>
    public class Compatibility100Common
    {
        public const string Boundaries = "BOUNDARIES";
        public const string AreaIdField = "AREA_ID_FIELD";
        public const string AreaDescField = "AREA_DESC_FIELD";
        public const string StoreIdField = "STORE_ID_FIELD";
        public const string RingIdField = "RING_ID_FIELD";
        public const string StoreNameField = "STORE_NAME_FIELD";
        public const string Header1Field = "HEADER1_FIELD";
        public const string Header2Field = "HEADER2_FIELD";
        public const string UseSelectedFeatures = "USE_SELECTED_FEATURES";
        public const string Data = "DATA";

        public const string HeadersCalculator = "headers";
        public const string DemographicsCalculator = "demographics";

        /// <summary>
        /// Adds the standard parameters; Add throws if the meta already has one of them.
        /// </summary>
        public static void LoadParameters(FusionReportMeta meta)
        {
            var parameters = meta.Parameters;
            parameters.Add(new LayerParameter { Name = Boundaries, Alias = "Boundary Layer", LayerType = LayerType.Boundaries, ShapeType = ShapeType.Polygon });
            parameters.Add(CreateFieldsParameter(AreaIdField, "Area ID Field", FieldRole.AreaId, false));
            parameters.Add(CreateFieldsParameter(AreaDescField, "Area Description Field", FieldRole.AreaDesc, false));
            parameters.Add(CreateFieldsParameter(StoreIdField, "Store ID Field", FieldRole.StoreId, true));
            parameters.Add(CreateFieldsParameter(RingIdField, "Ring ID Field", FieldRole.RingId, true));
            parameters.Add(CreateFieldsParameter(StoreNameField, "Store Name Field", FieldRole.StoreName, true));
            parameters.Add(CreateFieldsParameter(Header1Field, "Header 1 Field", FieldRole.Header1, true));
            parameters.Add(CreateFieldsParameter(Header2Field, "Header 2 Field", FieldRole.Header2, true));
            parameters.Add(new UseSelectedParameter { Name = UseSelectedFeatures, Alias = "Use Selected Features", LayerParameter = Boundaries });
            parameters.Add(new BdsParameter { Name = Data, Alias = "Data" });
        }

        private static FieldsParameter CreateFieldsParameter(string name, string alias, FieldRole role, bool optional)
        {
            return new FieldsParameter { Name = name, Alias = alias, LayerParameter = Boundaries, FieldRole = role, IsOptional = optional };
        }

        /// <summary>
        /// Adds the "headers" calculator: the boundary key fields as raw fields mapped to the chosen
        /// fields, and the special header fields. Needs the parameters of LoadParameters.
        /// </summary>
        public static SpecialTradeAreaFieldsMeta LoadSpecialFields(FusionReportMeta meta)
        {
            var parameters = meta.Parameters;
            var headers = new SpecialTradeAreaFieldsMeta { Name = HeadersCalculator };
            meta.Calculators.Add(headers);
            BindToBoundaries(headers, parameters);
            AddKeyFields(headers.RawFields, parameters, true);

            headers.Fields.Add(CreateField(new SpecialField { Name = StandardFieldNames.STORE_ADDR, Alias = "Header1" }, parameters[Header1Field]));
            headers.Fields.Add(CreateField(new SpecialField { Name = StandardFieldNames.AREA_DESC2, Alias = "Header2" }, parameters[Header2Field]));
            headers.Fields.Add(new SpecialField { Name = StandardFieldNames.STORE_LAT, Alias = "Latitude" });
            headers.Fields.Add(new SpecialField { Name = StandardFieldNames.STORE_LONG, Alias = "Longitude" });
            headers.Fields.Add(new SpecialField { Name = StandardFieldNames.SITE_NAME, Alias = "SiteName" });
            return headers;
        }

        /// <summary>
        /// Adds the "demographics" calculator, whose data is the DATA parameter with the given BDS as
        /// its value. Its fields are left for the caller.
        /// </summary>
        public static DemographicMeta LoadDemographic(FusionReportMeta meta, IBdsReference bds)
        {
            var parameters = meta.Parameters;
            var data = parameters[Data];
            data.Value = bds;
            var demographic = new DemographicMeta { Name = DemographicsCalculator };
            meta.Calculators.Add(demographic);
            BindToBoundaries(demographic, parameters);
            demographic.SetParameterReference(DemographicMeta.DataProperty, data);
            AddKeyFields(demographic.RawFields, parameters, false);
            return demographic;
        }

        private static void BindToBoundaries(TradeAreaCalculatorMeta calculator, MetaCollection<Parameter> parameters)
        {
            calculator.SetParameterReference(TradeAreaCalculatorMeta.BoundariesProperty, parameters[Boundaries]);
            calculator.SetParameterReference(TradeAreaCalculatorMeta.UseSelectedBoundariesProperty, parameters[UseSelectedFeatures]);
        }

        /// <summary>
        /// The fields that identify a boundary row (area, store, ring); with descriptions also the
        /// area description and store name.
        /// </summary>
        private static void AddKeyFields(FieldCollection fields, MetaCollection<Parameter> parameters, bool descriptions)
        {
            fields.Add(CreateField(new FieldMeta { Name = StandardFieldNames.AREA_ID }, parameters[AreaIdField]));
            if (descriptions)
                fields.Add(CreateField(new FieldMeta { Name = StandardFieldNames.AREA_DESC }, parameters[AreaDescField]));
            fields.Add(CreateField(new FieldMeta { Name = StandardFieldNames.STORE_ID }, parameters[StoreIdField]));
            fields.Add(CreateField(new FieldMeta { Name = StandardFieldNames.RING_ID }, parameters[RingIdField]));
            if (descriptions)
                fields.Add(CreateField(new FieldMeta { Name = StandardFieldNames.STORE_NAME }, parameters[StoreNameField]));
        }

        /// <summary>
        /// Binds the field's MapTo to the name of the first field chosen in the fields parameter.
        /// </summary>
        private static FieldMeta CreateField(FieldMeta field, Parameter fieldsParameter)
        {
            field.SetParameterReference(FieldMeta.MapToProperty, new ParameterReference(fieldsParameter,
                new IndexPathElement(0, typeof(FieldParameterValue)),
                new SubpropertyPathElement(MetaElement.NameProperty)));
            return field;
        }
    }
}
