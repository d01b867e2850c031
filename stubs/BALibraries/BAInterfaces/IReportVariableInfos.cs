// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	public interface IReportVariableInfos
	{
		int Count { get; }
		IReportVariableInfo this[int index] { get; }
		/// <summary>The variable of the name given, or null.</summary>
		IReportVariableInfo GetByName(string name);
	}
}
