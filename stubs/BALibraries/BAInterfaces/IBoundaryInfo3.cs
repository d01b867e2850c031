// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
namespace BAInterfaces
{
	public interface IBoundaryInfo3 : IBoundaryInfo
	{
		string AddressField { get; set; }
		string AreaDesc2Field { get; set; }
		string AreaDesc3Field { get; set; }
		string LatitudeField { get; set; }
		string LongitudeField { get; set; }
		string Header1Field { get; set; }
		string Header2Field { get; set; }
	}
}
