namespace Dralevio.Longinus.ConfigEditor.Common
{
    using System;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// An event sink: this object is advised to one connection point of a COM object.
    /// </summary>
    public abstract class ComEventSincBase : IDisposable
    {
        private IConnectionPoint _connectionPoint;
        private int _cookie;

        /// <summary>
        /// Connects this object to the container's connection point of the event interface.
        /// </summary>
        protected void Advise(IConnectionPointContainer container, Type eventInterface)
        {
            Unadvise();
            Guid iid = eventInterface.GUID;
            IConnectionPoint connectionPoint;
            container.FindConnectionPoint(ref iid, out connectionPoint);
            connectionPoint.Advise(this, out _cookie);
            _connectionPoint = connectionPoint;
        }

        protected void Unadvise()
        {
            IConnectionPoint connectionPoint = _connectionPoint;
            _connectionPoint = null;
            if (connectionPoint != null)
                connectionPoint.Unadvise(_cookie);
        }

        public void Dispose()
        {
            Unadvise();
        }
    }
}
