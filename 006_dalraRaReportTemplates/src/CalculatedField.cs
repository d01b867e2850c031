/*
 * Base for computed fields, which report their calculation kind and input field names and fill a
 * summarization variable.
 */
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    public abstract class CalculatedField : FieldMeta
    {
        public abstract CalcTypeEnum CalcType { get; }

        public abstract string[] UsedFields { get; }

        public abstract void ToSummarization(IBDSVariable summ);
    }
}
