/*
 * Bridges a COM connection point to .NET events. Each handler added to OnStickInsert or
 * OnStickRemove gets its own sink helper, which is advised on the source's connection point.
 * Removing that handler unadvises the helper by its stored cookie. The connection point is looked
 * up lazily through Init on the first add, using the container given to the constructor. When the
 * last helper is removed, the connection point is released and both fields are cleared, so a later
 * add calls Init again.
 */
namespace SKSharedObjectsLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    internal sealed partial class _IRegistrationFunctionsEvents_EventProvider
        : _IRegistrationFunctionsEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Set once by the constructor, and queried by Init each time the connection point has to
        /// be found.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per added handler, shared by both events. It is null until Init
        /// runs and again after the last removal.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// A null value tells the add accessors that Init must run before Advise.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;

            System.Guid tmp;
            // These 16 bytes form the interface ID that the container is asked for a connection
            // point.
            byte[] tmpBytes = new byte[]
            {
                0x0b, 0xdb, 0xb6, 0xac, 0x11, 0x82, 0x4d, 0x4d, 0xa6, 0x08, 0x38, 0xb3, 0x86, 0x66, 0x16, 0x16
            };
            tmp = new System.Guid(tmpBytes);
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pCP);
            m_ConnectionPoint = (IConnectionPoint)pCP;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        event _IRegistrationFunctionsEvents_OnStickInsertEventHandler _IRegistrationFunctionsEvents_Event.OnStickInsert { add
        {
            _IRegistrationFunctionsEvents_SinkHelper helper;
            int cookie;
            lock (this)
            {
                if (null == m_ConnectionPoint)
                    Init();
                helper = new _IRegistrationFunctionsEvents_SinkHelper();
                cookie = 0;
                // Advise hands the helper to the COM source and returns the cookie that Unadvise
                // later needs. The list entry is added only after Advise returns, so a failing
                // Advise leaves the list unchanged.
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnStickInsertDelegate = value;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        
        remove
        {
            lock (this)
            {
                if (null != m_aEventSinkHelpers)
                {
                    _IRegistrationFunctionsEvents_SinkHelper helper;
                    // Count is read before RemoveAt, so a value of 1 means the matched helper was
                    // the last one. For example, with two helpers, removing the first leaves the
                    // connection point open, and removing the second releases it.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        helper = (_IRegistrationFunctionsEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Helpers registered for the other event have a null delegate here and are
                        // skipped. Only the first equal match is removed.
                        if ((helper.m_OnStickInsertDelegate != null) && (helper.m_OnStickInsertDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        } }
        
        event _IRegistrationFunctionsEvents_OnStickRemoveEventHandler _IRegistrationFunctionsEvents_Event.OnStickRemove { add
        {
            _IRegistrationFunctionsEvents_SinkHelper helper;
            int cookie;
            lock (this)
            {
                if (null == m_ConnectionPoint)
                    Init();
                helper = new _IRegistrationFunctionsEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnStickRemoveDelegate = value;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        
        remove
        {
            lock (this)
            {
                // When nothing was added, or everything is already removed, the list is null and
                // removal does nothing.
                if (null != m_aEventSinkHelpers)
                {
                    _IRegistrationFunctionsEvents_SinkHelper helper;
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        helper = (_IRegistrationFunctionsEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Same matching rule as OnStickInsert, so an OnStickInsert helper is never
                        // removed by this accessor.
                        if ((helper.m_OnStickRemoveDelegate != null) && (helper.m_OnStickRemoveDelegate.Equals(value)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        } }

        public _IRegistrationFunctionsEvents_EventProvider(System.Object container)
        {
            // The cast throws if the object lacks IConnectionPointContainer. No connection point
            // lookup happens until the first add.
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        }
        
        /// <summary>
        /// Releases nothing itself; connection point release happens in the remove accessors when
        /// the last handler goes.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }
    }
}
