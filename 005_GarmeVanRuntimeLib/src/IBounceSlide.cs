/*
 * Declares the dual COM interface behind the Start and Stop calls of BounceSlideClass. Its member
 * order and dispatch IDs form the COM contract and must match the class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GarmeVanRuntimeLib
{
    [Guid("D9BE3D19-A3C6-494C-8E61-3AE2F24842C1")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IBounceSlide
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610743819)]
        void Start();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610743820)]
        void Stop();
    }
}
