/*
 * Finds COM activator classes and moves their settings to and from an MSXML document, wrapping
 * each created object in a proxy chosen by the interface it implements. LoadAllFromSystem creates
 * one proxy per class ID that Ole32Helper reports for the activator category. LoadAllFromXml reads
 * each child of the root element and passes its clsid and enabled attributes, plus the node
 * itself, to LoadFromXml. SaveAllToXml writes the reverse and lets each device add its own
 * settings to its element. Both loaders are lazy iterators, so objects are created only as the
 * caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ActivatorBaseLib2;
using Dralevio.Common.Tools;
using MSXML2;

namespace Dralevio.Longinus.ConfigEditor.ScreenSavers
{
    public static partial class ScreenSaverActivators
    {
        /// <summary>
        /// Component category that LoadAllFromSystem enumerates.
        /// </summary>
        private static readonly Guid CATID_Activator = new Guid(0x870E6614, 0xB210, 0x4FFA, 0x98, 0xE8, 0x21, 0x3C, 0x11, 0x70, 0x97, 0xF0);

        /// <summary>
        /// Objects implementing the older ActivatorBaseLib interface get the motion detector proxy.
        /// Any other object is cast to the ActivatorBaseLib2 interface, so one implementing neither
        /// throws InvalidCastException. A null inner reaches the DeviceActivatorProxy constructor
        /// and throws ArgumentNullException.
        /// </summary>
        private static IActivatorDeviceProxy CreateProxy(object inner, Guid classId)
        {
            var motionDetectorActivator = inner as ActivatorBaseLib.IActivatorDevice;
            return motionDetectorActivator != null
                ? (IActivatorDeviceProxy)new MotionDetetectorActivatorProxy(motionDetectorActivator, classId)
                : (IActivatorDeviceProxy)new DeviceActivatorProxy((IActivatorDevice)inner, classId);
        }

        public static IEnumerable<IActivatorDevice> LoadAllFromSystem()
        {
            foreach (var clsId in Ole32Helper.GetClassIdsByCategory(CATID_Activator))
            {
                var type = Ole32Helper.GetTypeFromCLSID(clsId);
                // Unresolvable class IDs are skipped, but CreateInstance failures are not caught
                // here, unlike in LoadFromXml.
                if (type != null)
                {
                    yield return CreateProxy(Activator.CreateInstance(type), clsId);
                }
            }
        }

        public static IActivatorDevice LoadFromXml(Guid classId, bool enabled, object activatorXmlNode)
        {
            var typedClass = Ole32Helper.GetTypeFromCLSID(classId);
            // Off Windows a class that is not a registered managed one has no type.
            if (typedClass == null)
            {
                return null;
            }
            object instance;
            try
            {
                // False restricts creation to public constructors.
                instance = Activator.CreateInstance(typedClass, false);
            }
            catch (COMException)
            {
                return null;
            }
            if (instance == null)
            {
                return null;
            }

            var proxy = CreateProxy(instance, classId);
            // Enabled is assigned after Load, so the flag from the enabled attribute wins over
            // whatever Load leaves.
            proxy.Load(activatorXmlNode);
            proxy.Enabled = enabled;
            return proxy;
        }

        public static IEnumerable<IActivatorDevice> LoadAllFromXml(string xml)
        {
            var doc = new DOMDocumentClass();
            // External references in the incoming text are not fetched while parsing.
            doc.resolveExternals = false;
            doc.loadXML(xml);
            var childNode = doc.documentElement.firstChild;
            while (childNode != null)
            {
                // A child without a clsid attribute makes getNamedItem return null and this line
                // throw.
                var clsId = new Guid(childNode.attributes.getNamedItem("clsid").nodeValue.ToString());
                bool enabled;
                // TryParse ignores case, so "True" gives true, while text such as "yes" fails to
                // parse and leaves enabled false.
                bool.TryParse(childNode.attributes.getNamedItem("enabled").nodeValue as string, out enabled);

                var device = LoadFromXml(clsId, enabled, childNode);

                if (device != null)
                {
                    yield return device;
                }

                childNode = childNode.nextSibling;
            }
        }

        public static string SaveAllToXml(IEnumerable<IActivatorDevice> activators)
        {
            var doc = new DOMDocumentClass();
            var root = doc.createElement("screensaver-activators");
            root.setAttribute("loadonlyactive", "true");
            doc.appendChild(root);

            // Each element must be an IActivatorDeviceProxy, or this cast throws
            // InvalidCastException.
            foreach (IActivatorDeviceProxy device in activators)
            {
                var node = doc.createElement("activator");
                node.setAttribute("name", device.DeviceName);
                node.setAttribute("clsid", device.ClassId.ToString());
                // Lowercase "true" or "false" is what LoadAllFromXml parses back.
                node.setAttribute("enabled", device.Enabled.ToString().ToLower());
                root.appendChild(node);

                // Runs after the element is attached, so the device writes into the final tree.
                device.Save(node);
            }
            return doc.xml;
        }
    }
}
