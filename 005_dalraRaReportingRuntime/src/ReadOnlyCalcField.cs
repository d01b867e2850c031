/*
 * Presents an existing summarization as a read-only calculated field: name, alias, type and used
 * fields all come from it, and ToSummarization() returns that same object. CalcType and the
 * variable-based ToSummarization both throw NotSupportedException.
 */
using System;
using dalraRa.ReportTemplates;
using dalraRa.Shared;
using BDSLib;

namespace dalraRa.ReportingRuntime
{
    public class ReadOnlyCalcField : CalculatedField
    {
        IBDSSummarization4 summ;
        public ReadOnlyCalcField(IBDSSummarization4 summ)
        {
            this.summ = summ;
            Name = summ.Name;
            Alias = summ.Alias;
            var type = ReportFrameworkUtilities.GetDataType(summ.Type);
            // A mapped type of NULL leaves the base class's default Type unchanged.
            if (type != ReportingCoreBase.DataType.NULL)
                Type = type;
        }
        public override CalcTypeEnum CalcType
        {
            get { throw new NotSupportedException(); }
        }
        public override string[] UsedFields
        {
            get { return Common.Utilities.SplitUsedFields(summ.UsedFields); }
        }
        public IBDSSummarization4 ToSummarization()
        {
            return summ;
        }
        public override void ToSummarization(IBDSVariable summ)
        {
            throw new NotSupportedException();
        }
    }
}
