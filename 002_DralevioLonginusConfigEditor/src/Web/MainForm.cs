using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Dralevio.Longinus.ConfigEditor.Web
{
	/// <summary>
	/// The editor window: a browser that shows the configuration site and hands its scripts the
	/// scripting root as window.external.
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// Lets the window close without asking the page.
		/// </summary>
		public bool forceClose;

		/// <summary>
		/// Sized to the largest size that the screen's working area holds, within the limits
		/// (an empty size sets no limit), and centred.
		/// </summary>
		public MainForm(Size minSize, Size maxSize, Icon icon, bool topMost)
		{
			WebBrowserControl = new WebBrowserEx { Dock = DockStyle.Fill, IsWebBrowserContextMenuEnabled = false, AllowWebBrowserDrop = false };
			WebBrowserControl.DocumentTitleChanged += (sender, e) => Text = WebBrowserControl.DocumentTitle;
			Controls.Add(WebBrowserControl);
			Text = Application.ProductName;
			Icon = icon;
			TopMost = topMost;
			MinimumSize = minSize;
			MaximumSize = maxSize;
			Rectangle area = Screen.PrimaryScreen.WorkingArea;
			Size = new Size(maxSize.Width > 0 ? Math.Min(maxSize.Width, area.Width) : area.Width,
			                maxSize.Height > 0 ? Math.Min(maxSize.Height, area.Height) : area.Height);
			StartPosition = FormStartPosition.CenterScreen;
			Cookies = new CookieContainer();
		}

		public WebBrowser WebBrowserControl { get; private set; }

		/// <summary>
		/// The object the page's scripts reach as window.external.
		/// </summary>
		public object ScriptingRoot
		{
			get { return WebBrowserControl.ObjectForScripting; }
			set { WebBrowserControl.ObjectForScripting = value; }
		}

		/// <summary>
		/// The cookies sent with the next navigation.
		/// </summary>
		public CookieContainer Cookies { get; private set; }

		/// <summary>
		/// The address of the last navigation.
		/// </summary>
		public Uri Url { get; private set; }

		/// <summary>
		/// The fragment (without '#') that the next navigation opens at.
		/// </summary>
		public string NavHashForNextNavigate { get; set; }

		public void SetCookie(string url, string name, string value)
		{
			Cookies.Add(new Uri(url), new Cookie(name, value));
		}

		/// <summary>
		/// The configuration site lets in only requests with the guid its server (ConfigServer)
		/// wrote to the registry, so the guid goes with the cookies.
		/// </summary>
		public void Navigate(Uri url)
		{
			if (!string.IsNullOrEmpty(NavHashForNextNavigate))
				url = new UriBuilder(url) { Fragment = NavHashForNextNavigate }.Uri;
			NavHashForNextNavigate = null;
			object guid = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\DRALEVIO\GarmeVan\WebConfig", "guid_dralevio_config_editor", null);
			if (guid != null && !url.IsFile)
				SetCookie(url.GetLeftPart(UriPartial.Authority) + "/", "guid", (string)guid);
			Url = url;
			string cookies = url.IsFile ? "" : Cookies.GetCookieHeader(url);
			WebBrowserControl.Navigate(url, null, null, cookies.Length > 0 ? "Cookie: " + cookies + "\r\n" : null);
		}

		public void SetContent(string html)
		{
			WebBrowserControl.DocumentText = html;
		}
	}
}
