// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	/// <summary>Groups the map images of a report by the value of a field.</summary>
	public interface IReportMapGroupInfo
	{
		bool Insert { get; set; }
		string FieldName { get; set; }
	}
}
