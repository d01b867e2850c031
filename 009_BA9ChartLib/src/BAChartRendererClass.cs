/*
 * Creates the renderer COM object from its class Guid and forwards Start and set_Center to it
 * without any managed body.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BA9ChartLib
{
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("f27c2a0a-48c7-4ce0-82d0-cab73fc244a5"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class BAChartRendererClass : IBAChartRenderer, BAChartRenderer
    {
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Start();
        /// <summary>
        /// SpecialName marks this as a setter accessor, but with two parameters C# can only call it
        /// as a method.
        /// </summary>
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void set_Center([In] double dX, [In] double dY);
    }
}
