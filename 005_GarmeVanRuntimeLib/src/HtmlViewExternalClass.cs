/*
 * Wraps a creatable COM object, marked FCanCreate, with a single runtime-forwarded method,
 * InitScriptInterface, reached through dispatch ID 1.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GarmeVanRuntimeLib
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("7FB1361D-24CD-4FBD-96BC-39FE551E2F05")]
    [ClassInterface(ClassInterfaceType.None)]
    public class HtmlViewExternalClass : IHtmlViewExternal, HtmlViewExternal
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1)]
        public extern virtual void InitScriptInterface();
    }
}
