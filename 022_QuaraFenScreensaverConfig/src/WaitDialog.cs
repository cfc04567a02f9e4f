using System.Windows;
using System.Windows.Controls;

namespace QuaraFen.ScreensaverConfig
{
    /// <summary>
    /// The modeless dialog that IndependentWaitDialog shows while its action runs: the message
    /// under the title, no buttons. Its size is fixed, as IndependentWaitDialog centres it by it.
    /// </summary>
    public class WaitDialog : Window
    {
        public WaitDialog(string message, string title)
        {
            Title = title;
            Width = 320;
            Height = 120;
            WindowStyle = WindowStyle.ToolWindow;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Content = new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(16), VerticalAlignment = VerticalAlignment.Center };
        }
    }
}
