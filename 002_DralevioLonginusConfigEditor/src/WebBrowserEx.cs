/*
 * WebBrowser subclass that, while it exists, clears the current user's GlobalUserOffline setting
 * if it was 1 and restores it on dispose. It can also swallow one key during keydown
 * preprocessing.
 */
using System;
using System.Windows.Forms;
using Dralevio.Client.Configuration.Common;
using Dralevio.Longinus.ConfigEditor.Common;
using Microsoft.Win32;

namespace Dralevio.Longinus.ConfigEditor
{
    public class WebBrowserEx : WebBrowser
    {
        /// <summary>
        /// True only when this instance changed the setting from 1 to 0, so Dispose restores only
        /// what it changed.
        /// </summary>
        private bool setBackOffline { get; set; }


        public WebBrowserEx()
        {
            SystemRegistry rreg = new SystemRegistry();
            // An absent value reads as 0 and is left alone.
            int value = (int)rreg.ReadValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Internet Settings", "GlobalUserOffline", 0, RegistryView.Default);
            if (value == 1)
            {
                setBackOffline = true;
                rreg.WriteValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Internet Settings", "GlobalUserOffline", 0, RegistryView.Default);
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (setBackOffline)
            {
                SystemRegistry wreg = new SystemRegistry();
                wreg.WriteValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Internet Settings", "GlobalUserOffline", 1, RegistryView.Default);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// While EnableF5 is false, a keydown whose wParam low byte is 116 is reported as handled,
        /// so the base browser never acts on it. Every other message passes through.
        /// </summary>
        public override bool PreProcessMessage(ref Message msg)
        {
            if (!EnableF5 && msg.Msg == 256) //WM_KEYDOWN
            {
                if ((Byte)msg.WParam.ToInt32() == 116) // refresh WebBrowser Control
                {
                    return true;
                }
            }

            return base.PreProcessMessage(ref msg);
        } 

        /// <summary>
        /// False by default, so the key is blocked unless a caller enables it.
        /// </summary>
        public bool EnableF5 { get; set; }
    }
}
