namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A plain table (General, also called Normal, Simple or Columnar), or a multi-ring table whose
	/// dynamic columns repeat once per data record.
	/// </summary>
	public enum TableType
	{
		General = 0,
		Normal = 0,
		Simple = 0,
		Columnar = 0,
		MultiRing = 1,
	}
}
