/*
 * Abstract base for report content elements; each subclass reports its kind through ContentType.
 */
namespace dalraRa.ReportingCoreBase
{
	public abstract class Content : ReportElement
	{
		protected Content()
		{
		}

		public abstract ContentType ContentType
		{
			get;
		}
	}
}
