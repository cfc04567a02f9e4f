using System;
using System.Windows.Forms;         // needed for IWin32Window

namespace SiteCashPlugin
{
    /// <summary>
    /// Provide an IWin32Window that wraps a window handle.
    /// 
    /// This is needed for the WebBrowser, which need an IWin32Window to be
    /// be displayed as a modal dialog when using the ShowDialog() method.
    /// </summary>
    class k_HandleWrapper : IWin32Window
    {
        /// <summary>
        /// The handle is stored as a 32-bit int and widened to IntPtr on every read.
        /// </summary>
        public k_HandleWrapper(int ai_Handle)
        {
            mi_Handle = ai_Handle;
        }

        public IntPtr Handle
        {
            get
            {
                // A new IntPtr is created on each call; no native resource is owned or released
                // here.
                return new IntPtr(mi_Handle);
            }
        }

        int mi_Handle;
    }
}
