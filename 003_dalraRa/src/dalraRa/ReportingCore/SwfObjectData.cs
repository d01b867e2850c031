using System;
using System.Collections.Generic;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// The data a rendered movie object shows: its report variables with their values, its
    /// fields and the data rows of the section it was rendered in.
    /// </summary>
    public class SwfObjectData
    {
        private readonly IDictionary<string, string> variables;

        public SwfObjectData(IDictionary<string, string> variables, IEnumerable<FieldReference> fields, DataRecord[] dataRows)
        {
            this.variables = variables;
            this.Fields = fields;
            this.DataRows = dataRows;
        }

        public IEnumerable<string> Variables
        {
            get { return variables.Keys; }
        }

        public IEnumerable<FieldReference> Fields { get; private set; }

        public DataRecord[] DataRows { get; private set; }

        public object GetVariableValue(string name)
        {
            string value;
            return variables.TryGetValue(name, out value) ? value : null;
        }
    }
}
