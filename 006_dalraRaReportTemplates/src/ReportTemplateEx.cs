using System.Collections.Generic;
using System.Linq;
using dalraRa.ReportingCoreBase;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// A report template together with its metadata: report.xml and metadata.xml of one folder.
    /// The metadata is kept in the format it was read in: the DataCollection format, or the older
    /// ReportTemplateMetadata format with its calculated fields in calc_summs.bds.
    /// </summary>
    public class ReportTemplateEx : ReportTemplate
    {
        public const string CalcSummsFileName = "calc_summs.bds";

        public ReportTemplateEx()
        {
            Meta = new FusionReportMeta();
        }

        public FusionReportMeta Meta { get; set; }

        /// <summary>
        /// True when the metadata is saved in the older ReportTemplateMetadata format; Load sets it
        /// from the file it reads.
        /// </summary>
        public bool LegacyMetadata { get; set; }

        /// <summary>
        /// The template type of the metadata (see TemplateTypes).
        /// </summary>
        public string Type
        {
            get { return Meta.TemplateType; }
        }

        /// <summary>
        /// True when the template calculates demographic data; other templates are special ones.
        /// </summary>
        public bool IsDemographic
        {
            get { return Meta.Calculators.OfType<DemographicMeta>().Any(); }
        }

        public override void Load(FileContainer directory)
        {
            Load(directory, null);
        }

        /// <summary>
        /// Reads report.xml and metadata.xml; a folder without metadata gets empty metadata. The
        /// BDS service, when given, resolves the BDS of an older-format template.
        /// </summary>
        public void Load(FileContainer directory, IBdsService bdsService)
        {
            base.Load(directory);
            Meta = FusionReportMeta.Deserialize(directory, bdsService) ?? new FusionReportMeta();
            LegacyMetadata = MetadataReader.GetSourceFile(Meta) != null;
        }

        public override void Save(FileContainer directory)
        {
            Save(directory, null);
        }

        /// <summary>
        /// Writes report.xml and metadata.xml. In the older format the BDS service, when given,
        /// supplies the aliases of the demographic fields.
        /// </summary>
        public void Save(FileContainer directory, IBdsService bdsService)
        {
            base.Save(directory);
            if (!LegacyMetadata)
            {
                Meta.Serialize(directory);
                return;
            }

            using (var stream = directory.Create(FusionReportMeta.FileName))
            {
                new MetadataWriter(stream, bdsService).Write(this);
            }
            var calculated = Meta.Calculators.OfType<DemographicMeta>()
                .SelectMany(d => d.CalculatedFields.OfType<CalculatedField>()).ToArray();
            if (calculated.Length > 0)
            {
                using (var stream = directory.Create(CalcSummsFileName))
                using (var writer = new CalcSummsWriter(stream))
                {
                    foreach (var field in calculated)
                        writer.Write(field);
                }
            }
        }

        /// <summary>
        /// A new template of copies of the given sections, with the queries they use and the
        /// metadata purged to the fields and report variables they use. It is saved into the
        /// directory when one is given.
        /// </summary>
        public ReportTemplateEx ExtractSubset(Section[] sections, FileContainer directory, IBdsService bdsService)
        {
            var subset = new ReportTemplateEx
            {
                Version = Version,
                MainTable = MainTable,
                PageSetup = PageSetup.Clone(),
                LegacyMetadata = LegacyMetadata
            };
            foreach (var section in sections)
                subset.Sections.Add((Section)section.Clone());
            var queryNames = new HashSet<string>(subset.Sections.Select(s => s.Query));
            subset.Queries.AddRange(Queries.Where(q => queryNames.Contains(q.Name)).Select(q => q.Clone()));

            var fields = new HashSet<FieldReference>();
            var variables = new HashSet<string>();
            foreach (var element in TreeHelper.GetTree(subset))
            {
                foreach (var reference in new[] { element as IReferenceFields, element.Trigger as IReferenceFields }.Where(r => r != null))
                    fields.UnionWith(reference.Fields.Where(f => !f.IsEmpty));
                variables.UnionWith(element.Bindings.Select(b => b.Variable));
                if (element is ReportVariableReference)
                    variables.Add(((ReportVariableReference)element).VariableName);
                if (element is SwfObject)
                    variables.UnionWith(((SwfObject)element).Variables);
            }
            foreach (var query in subset.Queries)
            {
                fields.UnionWith(((IReferenceFields)query).Fields);
                foreach (var join in query.Joins)
                {
                    fields.UnionWith(join.To.Select(f => new FieldReference(query.Table, f)));
                    fields.UnionWith(join.Key.Select(f => new FieldReference(join.Table, f)));
                }
            }

            subset.Meta = Meta.Clone();
            subset.Meta.Purge(fields, variables);
            if (directory != null)
                subset.Save(directory, bdsService);
            return subset;
        }
    }
}
