/*
 * Wraps a raw window handle in an IWin32Window whose Handle property returns the value given to
 * the constructor.
 */
using System;

namespace cct900
{
	/// <summary>
	/// Summary description for HandleWrapper.
	/// </summary>
	internal class k_HandleWrapper : System.Windows.Forms.IWin32Window
	{
		private IntPtr mh_Handle;

		public k_HandleWrapper(
			IntPtr ah_Handle
		)
		{
			this.mh_Handle = ah_Handle;
		}

		public IntPtr Handle
		{
			get
			{
				return this.mh_Handle;
			}
		}
	}
}
