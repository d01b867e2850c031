using dalraRa.ReportingCoreBase;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// Maps between the variable types of a BDS and the data types of report fields.
    /// </summary>
    public static class TypeConvert
    {
        public static DataType GetDataType(this BDSVariableType type)
        {
            switch (type)
            {
                case BDSVariableType.String:
                    return DataType.String;
                case BDSVariableType.Int32:
                    return DataType.Integer;
                default:
                    return DataType.Double;
            }
        }

        /// <summary>
        /// Text becomes String, whole numbers Int32, and every other type Double.
        /// </summary>
        public static BDSVariableType GetBDSType(DataType type)
        {
            switch (type)
            {
                case DataType.String:
                    return BDSVariableType.String;
                case DataType.Integer:
                    return BDSVariableType.Int32;
                default:
                    return BDSVariableType.Double;
            }
        }
    }
}
