using System.Windows.Forms;

namespace QuaraFen.ActiveX
{
    /// <summary>
    /// Hides the mouse cursor while it is over the control and shows it again; the system counts
    /// hides and shows, so each is passed on only once in turn.
    /// </summary>
    public static class MouseCursorHelper
    {
        private static bool hidden;

        public static void Hide()
        {
            if (!hidden)
            {
                Cursor.Hide();
                hidden = true;
            }
        }

        public static void Show()
        {
            if (hidden)
            {
                Cursor.Show();
                hidden = false;
            }
        }
    }
}
