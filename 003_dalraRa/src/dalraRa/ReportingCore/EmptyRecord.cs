using System;
using System.Collections.Generic;
using System.Linq;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// A data row without columns; it stands in for the data of a report that has none, so that
    /// page headers and footers can still be rendered.
    /// </summary>
    class EmptyRecord : DataRecord
    {
        public override IEnumerable<ReportDataColumn> Columns
        {
            get { return Enumerable.Empty<ReportDataColumn>(); }
        }

        public override ReportDataColumn GetColumn(FieldReference field)
        {
            return null;
        }

        public override object GetValue(FieldReference field)
        {
            return null;
        }

        public override bool HasColumn(FieldReference field)
        {
            return false;
        }
    }
}
