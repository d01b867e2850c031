namespace Interop.TerritoryDesign
{
    /// <summary>
    /// Coclass interface of TDFieldDescriptorClass, over its default interface ITDFieldDescriptor.
    /// The code gives no IID for that interface, so this one has none either.
    /// </summary>
    public interface TDFieldDescriptor : ITDFieldDescriptor
    {
    }
}
