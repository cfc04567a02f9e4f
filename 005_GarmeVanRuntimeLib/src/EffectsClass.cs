/*
 * Wraps a COM factory object whose two methods each return a new IDispatch object, which callers
 * cast to the slide interface they use.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GarmeVanRuntimeLib
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("39306855-DDDD-4DF5-ABBD-03B6460620C4")]
    [ComImport]
    public class EffectsClass : IEffects, Effects
    {
        /// <summary>
        /// The object is returned untyped, and a failing COM result surfaces as an exception rather
        /// than a null.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1)]
        public extern virtual object CreateSmoothSlide();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(2)]
        public extern virtual object CreateBounceSlide();
    }
}
