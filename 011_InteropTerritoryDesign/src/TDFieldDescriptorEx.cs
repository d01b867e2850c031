namespace Interop.TerritoryDesign
{
    /// <summary>
    /// Coclass interface of TDFieldDescriptorExClass, over its default interface
    /// ITDFieldDescriptor. The code gives no IID for that interface, so this one has none either.
    /// </summary>
    public interface TDFieldDescriptorEx : ITDFieldDescriptor
    {
    }
}
