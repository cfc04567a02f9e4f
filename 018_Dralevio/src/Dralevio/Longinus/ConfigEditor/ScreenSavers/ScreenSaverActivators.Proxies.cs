/*
 * Gives callers a single interface over two kinds of activator objects, combining the
 * ActivatorBaseLib2 device and data interfaces and adding the class ID the object was created
 * from. One wrapper holds an ActivatorBaseLib2 device and the other an ActivatorBaseLib device.
 * Each forwards every call to its inner object and reaches the data members through a cast of that
 * same object. The class ID is kept by the proxy, so SaveAllToXml can write the clsid attribute
 * without asking the inner object.
 */
using System;
using ActivatorBaseLib2;

namespace Dralevio.Longinus.ConfigEditor.ScreenSavers
{
    public static partial class ScreenSaverActivators
    {
        /// <summary>
        /// Common proxy interface for all activator.
        /// </summary>
        public interface IActivatorDeviceProxy : IActivatorDevice, IActivatorDeviceData
        {
            /// <summary>
            /// Assigned only in the constructor; SaveAllToXml writes it as the clsid attribute that
            /// LoadAllFromXml reads back.
            /// </summary>
            Guid ClassId { get; }
        }

        /// <summary>
        /// Wrapper class for ordinary activators.
        /// </summary>
        public class DeviceActivatorProxy : IActivatorDeviceProxy
        {
            /// <summary>
            /// Never null once constructed, because the constructor rejects null.
            /// </summary>
            private IActivatorDevice inner;

            public DeviceActivatorProxy(IActivatorDevice inner, Guid classId)
            {
                if (inner == null)
                {
                    throw new ArgumentNullException("inner");
                }

                this.inner = inner;
                // Guid keeps the default Guid.ToString() text, while ClassId keeps the value. Only
                // Guid can be reassigned later, so the two can then differ.
                this.Guid = classId.ToString();
                this.ClassId = classId;
            }

            /// <summary>
            /// The cast happens on every access rather than at construction. An inner object
            /// lacking IActivatorDeviceData therefore surfaces only as InvalidCastException from
            /// Load, Save, LoadDefaultSettings or Enabled.
            /// </summary>
            private IActivatorDeviceData InnerData
            {
                get { return (IActivatorDeviceData)this.inner; }
            }

            #region IActivatorDevice Members

            /// <summary>
            /// Every member in this region forwards unchanged to the wrapped device, adding no
            /// checks or state.
            /// </summary>
            public void Init(object pLogfile, int hMainWnd)
            {
                this.inner.Init(pLogfile, hMainWnd);
            }

            public void Exit()
            {
                this.inner.Exit();
            }

            public void Activate()
            {
                this.inner.Activate();
            }

            public void Deactivate()
            {
                this.inner.Deactivate();
            }

            public void ShowConfigDialog(int hParentWnd)
            {
                this.inner.ShowConfigDialog(hParentWnd);
            }

            public void SetLCID(int iLCID)
            {
                this.inner.SetLCID(iLCID);
            }

            public string DeviceName
            {
                get { return this.inner.DeviceName; }
            }

            public bool IsActive
            {
                get { return this.inner.IsActive; }
            }

            public bool IsConfigurable
            {
                get { return this.inner.IsConfigurable; }
            }

            public int InactivityTime
            {
                get { return this.inner.InactivityTime; }
            }

            #endregion

            #region IActivatorDeviceData Members

            /// <summary>
            /// Stored on the proxy, so assigning it never reaches the wrapped object.
            /// </summary>
            public String Guid { get; set; }

            /// <summary>
            /// LoadFromXml passes the activator element of the parsed document here, before it sets
            /// Enabled.
            /// </summary>
            public void Load(object xmlDomNode)
            {
                this.InnerData.Load(xmlDomNode);
            }

            /// <summary>
            /// SaveAllToXml calls this once the element holds its name, clsid and enabled
            /// attributes and is attached to the root.
            /// </summary>
            public void Save(object xmlDomNode)
            {
                this.InnerData.Save(xmlDomNode);
            }

            public void LoadDefaultSettings()
            {
                this.InnerData.LoadDefaultSettings();
            }

            /// <summary>
            /// Backed by the wrapped object, so the value LoadFromXml assigns and SaveAllToXml
            /// writes lives there.
            /// </summary>
            public bool Enabled
            {
                get { return this.InnerData.Enabled; }
                set { this.InnerData.Enabled = value; }
            }

            #endregion

            #region IActivatorDeviceProxy Members

            public Guid ClassId { get; private set; }

            #endregion

            /// <summary>
            /// String conversion shows the wrapped device's own name.
            /// </summary>
            public override string ToString()
            {
                return this.DeviceName;
            }
        }

        /// <summary>
        /// Wrapper class for Motion Detector activator.
        /// </summary>
        public class MotionDetetectorActivatorProxy : IActivatorDeviceProxy
        {
            /// <summary>
            /// Device from the older ActivatorBaseLib library, adapted member for member to the
            /// ActivatorBaseLib2 interfaces that IActivatorDeviceProxy extends.
            /// </summary>
            private ActivatorBaseLib.IActivatorDevice inner;

            public MotionDetetectorActivatorProxy(ActivatorBaseLib.IActivatorDevice inner, Guid classId)
            {
                if (inner == null)
                {
                    throw new ArgumentNullException("inner");
                }

                this.inner = inner;
                this.Guid = classId.ToString();
                this.ClassId = classId;
            }

            /// <summary>
            /// Cast lazily as in DeviceActivatorProxy, here to the ActivatorBaseLib data interface,
            /// with the same InvalidCastException on first use.
            /// </summary>
            private ActivatorBaseLib.IActivatorDeviceData InnerData
            {
                get { return (ActivatorBaseLib.IActivatorDeviceData)this.inner; }
            }

            #region IActivatorDevice Members

            /// <summary>
            /// Pure forwarding to the older interface, whose signatures match the ActivatorBaseLib2
            /// ones.
            /// </summary>
            public void Init(object pLogfile, int hMainWnd)
            {
                this.inner.Init(pLogfile, hMainWnd);
            }

            public void Exit()
            {
                this.inner.Exit();
            }

            public void Activate()
            {
                this.inner.Activate();
            }

            public void Deactivate()
            {
                this.inner.Deactivate();
            }

            public void ShowConfigDialog(int hParentWnd)
            {
                this.inner.ShowConfigDialog(hParentWnd);
            }

            public void SetLCID(int iLCID)
            {
                this.inner.SetLCID(iLCID);
            }

            public string DeviceName
            {
                get { return this.inner.DeviceName; }
            }

            public bool IsActive
            {
                get { return this.inner.IsActive; }
            }

            public bool IsConfigurable
            {
                get { return this.inner.IsConfigurable; }
            }

            public int InactivityTime
            {
                get { return this.inner.InactivityTime; }
            }

            #endregion

            #region IActivatorDeviceData Members

            /// <summary>
            /// Proxy-side text of the class ID, not forwarded.
            /// </summary>
            public String Guid { get; set; }

            public void Load(object xmlDomNode)
            {
                this.InnerData.Load(xmlDomNode);
            }

            public void Save(object xmlDomNode)
            {
                this.InnerData.Save(xmlDomNode);
            }

            public void LoadDefaultSettings()
            {
                this.InnerData.LoadDefaultSettings();
            }

            /// <summary>
            /// Held by the wrapped object, as in DeviceActivatorProxy.
            /// </summary>
            public bool Enabled
            {
                get { return this.InnerData.Enabled; }
                set { this.InnerData.Enabled = value; }
            }

            #endregion

            #region IActivatorDeviceProxy Members

            public Guid ClassId { get; private set; }

            #endregion

            public override string ToString()
            {
                return this.DeviceName;
            }
        }
    }
}
