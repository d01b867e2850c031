namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// Display text of an enumerated value: its name.
    /// </summary>
    public static class EnumString
    {
        public static string GetString(object value)
        {
            return value == null ? null : value.ToString();
        }
    }
}
