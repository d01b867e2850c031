// Stand-in for the product's native dataset-configuration library (stubs/BALibraries, see README).
namespace BACommonInterfacesLib
{
	/// <summary>The settings of one task of a dataset (reports, segmentation, standard geography, ...).</summary>
	public interface IDSTask
	{
		string ID { get; }
		IDSSimpleProperties SimpleProperties { get; }
		IDSComplexProperties ComplexProperties { get; }
		IDSArrayProperties ArrayProperties { get; }
		IDSTasks SubTasks { get; }
	}
}
