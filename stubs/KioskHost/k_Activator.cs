// Part of the kiosk host stand-in: a screen-saver activator of the kiosk (a device that tells the
// kiosk when someone is in front of it), registered in the activators' component category. No
// device stands behind it: it keeps the settings elements of its configuration element and writes
// them back, and has no settings dialog.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ActivatorBaseLib2;
using Microsoft.Win32;
using MSXML2;

namespace KioskHost
{
    [ComVisible(true), Guid("B6A2D5E4-2F0C-4C8E-9A57-6C3E0D1F8A21"), ClassInterface(ClassInterfaceType.None)]
    public class k_Activator : IActivatorDevice, IActivatorDeviceData
    {
        const string CategoryKey = @"\Implemented Categories\{870E6614-B210-4FFA-98E8-213C117097F0}";
        List<IXMLDOMNode> mk_Settings = new List<IXMLDOMNode>();

        [ComRegisterFunction]
        static void RegisterFunction(Type ak_Type)
        {
            Registry.ClassesRoot.CreateSubKey(@"CLSID\" + ak_Type.GUID.ToString("B").ToUpperInvariant() + CategoryKey).Close();
        }

        [ComUnregisterFunction]
        static void UnregisterFunction(Type ak_Type)
        {
            Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + ak_Type.GUID.ToString("B").ToUpperInvariant() + CategoryKey, false);
        }

        public void Init(object pLogfile, int hMainWnd) { }
        public void Exit() { IsActive = false; }
        public void Activate() { IsActive = true; }
        public void Deactivate() { IsActive = false; }
        public void ShowConfigDialog(int hParentWnd) { }
        public void SetLCID(int iLCID) { }
        public string DeviceName { get { return "Kiosk activator"; } }
        public bool IsActive { get; private set; }
        public bool IsConfigurable { get { return false; } }
        public int InactivityTime { get { return 0; } }
        public bool Enabled { get; set; }

        public void Load(object xmlDomNode)
        {
            mk_Settings.Clear();
            for (IXMLDOMNode lk_Node = ((IXMLDOMNode)xmlDomNode).firstChild; lk_Node != null; lk_Node = lk_Node.nextSibling)
                if (lk_Node.nodeType == DOMNodeType.NODE_ELEMENT)
                    mk_Settings.Add(lk_Node.cloneNode(true));
        }

        public void Save(object xmlDomNode)
        {
            IXMLDOMNode lk_Parent = (IXMLDOMNode)xmlDomNode;
            foreach (IXMLDOMNode lk_Node in mk_Settings)
                lk_Parent.appendChild(lk_Node.cloneNode(true));
        }

        public void LoadDefaultSettings()
        {
            mk_Settings.Clear();
            Enabled = false;
        }
    }
}
