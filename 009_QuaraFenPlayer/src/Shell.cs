using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace QuaraFen.Player
{
    /// <summary>The player's window: full screen, black, no cursor; it shows the "MainRegion" view.</summary>
    public class Shell : Window
    {
        public Shell()
        {
            Title = "QuaraFen";
            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Maximized;
            Background = Brushes.Black;
            Cursor = Cursors.None;
        }
    }
}
