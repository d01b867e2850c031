namespace Interop.TerritoryDesign
{
    /// <summary>
    /// Interface of the seed point options of territory creation. The code uses it only as a type
    /// or in the interface list of a coclass that declares no members for it, so neither its
    /// members nor its IID are known here.
    /// </summary>
    public interface ITDCreateTerritoriesSPOptions
    {
    }
}
