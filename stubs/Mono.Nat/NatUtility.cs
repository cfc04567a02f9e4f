// Stand-in for the Mono.Nat library (UPnP/NAT-PMP gateways): the members that
// Dralevio.Longinus.Common.Networking.k_NatHelper calls. There is no gateway device here, so
// discovery finds none and no DeviceFound event is raised.
using System;
using System.Net;

namespace Mono.Nat
{
    public enum Protocol
    {
        Tcp,
        Udp
    }

    /// <summary>
    /// A port forwarded by a gateway; a lifetime of 0 means permanent.
    /// </summary>
    public class Mapping
    {
        public Protocol Protocol { get; set; }
        public int PrivatePort { get; set; }
        public int PublicPort { get; set; }
        public int Lifetime { get; set; }

        public override string ToString()
        {
            return Protocol + " " + PublicPort + " -> " + PrivatePort;
        }
    }

    public interface INatDevice
    {
        void CreatePortMap(Mapping mapping);
        void DeletePortMap(Mapping mapping);
        Mapping GetSpecificMapping(Protocol protocol, int port);
        IPAddress GetExternalIP();
    }

    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs(INatDevice device)
        {
            Device = device;
        }

        public INatDevice Device { get; private set; }
    }

    public class MappingException : Exception
    {
        public MappingException(int errorCode, string errorText) : base("Error " + errorCode + ": " + errorText)
        {
            ErrorText = errorText;
        }

        public string ErrorText { get; private set; }
    }

    public static class NatUtility
    {
        public static event EventHandler<DeviceEventArgs> DeviceFound;
        public static event EventHandler<UnhandledExceptionEventArgs> UnhandledException;

        public static bool IsSearching { get; private set; }

        /// <summary>
        /// Starts looking for gateways; none can be reached here, so none is ever found.
        /// </summary>
        public static void StartDiscovery()
        {
            IsSearching = true;
        }
    }
}
