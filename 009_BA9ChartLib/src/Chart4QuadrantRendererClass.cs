/*
 * Creates the four-quadrant renderer COM object from its Guid and forwards Start and set_Center to
 * it, with no managed code in either.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BA9ChartLib
{
    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("59fe0a7f-dbf0-4f6b-8b25-3b4a0c89dee2"), ClassInterface(ClassInterfaceType.None)]
    public class Chart4QuadrantRendererClass : IChart4QuadrantRenderer, Chart4QuadrantRenderer
    {
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Start();
        /// <summary>
        /// SpecialName marks a setter accessor, but C# has no property syntax for two values, so
        /// callers invoke set_Center directly.
        /// </summary>
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void set_Center([In] double dX, [In] double dY);
    }
}
