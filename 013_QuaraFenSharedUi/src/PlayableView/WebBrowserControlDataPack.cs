using System.Threading;
using System.Windows.Forms.Integration;
using Dralevio.Longinus.ConfigEditor;
using Form = System.Windows.Forms;

namespace QuaraFen.Shared.Ui.PlayableView
{
    /// <summary>
    /// A pooled browser of the web-browser views: the WPF host, the panel it holds, and the browser
    /// in the panel. Each pack gets its own index, which keeps hidden browsers apart off screen.
    /// </summary>
    public class WebBrowserControlDataPack
    {
        private static int count;

        public WebBrowserControlDataPack(WindowsFormsHost host, WebBrowserEx browserControl, Form.Panel panel)
        {
            Host = host;
            BrowserControl = browserControl;
            Panel = panel;
            browserControl.Dock = Form.DockStyle.Fill;
            panel.Controls.Add(browserControl);
            Index = Interlocked.Increment(ref count);
        }

        public WindowsFormsHost Host { get; private set; }

        public WebBrowserEx BrowserControl { get; private set; }

        public Form.Panel Panel { get; private set; }

        public int Index { get; private set; }
    }
}
