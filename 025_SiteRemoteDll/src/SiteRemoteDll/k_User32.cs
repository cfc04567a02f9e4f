namespace SiteRemoteDll
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Win32 structures the property page interfaces pass.
    /// </summary>
    public static class k_User32
    {
        /// <summary>
        /// Sequential layout keeps the fields in the order Win32 expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left, Top, Right, Bottom;

            /// <summary>
            /// Right and Bottom lie just outside the rectangle: Left 10 and Right 110 give a width
            /// of 100.
            /// </summary>
            public int Width { get { return Right - Left; } }
            public int Height { get { return Bottom - Top; } }
            public Size Size { get { return new Size(Width, Height); } }
            public Point Location { get { return new Point(Left, Top); } }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SIZE
        {
            public int cx, cy;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public IntPtr wParam, lParam;
            public int time;
            /// <summary>
            /// The point is split into two ints, which keeps the same layout as the Win32 POINT.
            /// </summary>
            public int pt_x, pt_y;
        }
    }
}
