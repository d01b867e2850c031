namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Shared boxed booleans, so storing a flag as a property value allocates nothing.
	/// </summary>
	public static class Boxes
	{
		public static readonly object True = true;
		public static readonly object False = false;

		public static object Box(this bool value)
		{
			return value ? True : False;
		}
	}
}
