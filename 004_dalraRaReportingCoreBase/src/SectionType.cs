namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The role of a section. Group sections are the report and group headers and footers; which
	/// one a section is follows from its position and level. Data and Detail are other names of
	/// Details, Header and Footer of Group.
	/// </summary>
	/// <remarks>
	/// The names are declared in an order for which ToString, which the template writer uses,
	/// gives Details and Group.
	/// </remarks>
	public enum SectionType
	{
		Data = 0,
		Details = 0,
		Detail = 0,
		Header = 1,
		Group = 1,
		Footer = 1,
		PageHeader = 2,
		PageFooter = 3,
		DetailsHeader = 4,
	}
}
