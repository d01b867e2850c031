namespace Interop.TerritoryDesign
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of TDFieldDescriptorsClass: it carries the IID of the default interface
    /// ITDFieldDescriptors, and CoClass names the class that creates the native object.
    /// </summary>
    [ComImport, Guid("289B83C0-0F72-4B63-A410-4598DD2CD1C9"), CoClass(typeof(TDFieldDescriptorsClass))]
    public interface TDFieldDescriptors : ITDFieldDescriptors
    {
    }
}
