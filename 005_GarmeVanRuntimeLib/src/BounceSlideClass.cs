/*
 * Wraps a COM object whose Start and Stop calls the runtime forwards to COM, since neither has a
 * managed body. Its events arrive through the _IBounceSlideEvents source interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GarmeVanRuntimeLib
{
    [Guid("2A7FEEC6-7F31-4FC7-880A-AA4040879D75")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("GarmeVanRuntimeLib._IBounceSlideEvents\0\0")]
    [ComImport]
    public class BounceSlideClass : IBounceSlide, BounceSlide, _IBounceSlideEvents_Event
    {
        /// <summary>
        /// These dispatch IDs must equal the ones in IBounceSlide so both routes reach the same
        /// member.
        /// </summary>
        [DispId(1610743819)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void Start();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610743820)]
        public extern virtual void Stop();
    }
}
