namespace Dralevio.Longinus.ConfigEditor.Common
{
    using System;
    using System.Globalization;

    /// <summary>
    /// A host and port, such as "proxy:8080".
    /// </summary>
    public class NetAddress
    {
        public string Host;
        public int Port;

        /// <summary>
        /// Reads "host:port" or "host" (port 0); false for an empty host or a port that is no
        /// number from 0 to 65535.
        /// </summary>
        public static bool TryParse(string text, out NetAddress address)
        {
            address = null;
            int colon = text.LastIndexOf(':');
            string host = (colon < 0 ? text : text.Substring(0, colon)).Trim();
            int port = 0;
            if (host.Length == 0 || colon >= 0 && !(Int32.TryParse(text.Substring(colon + 1), NumberStyles.None, CultureInfo.InvariantCulture, out port) && port <= 65535))
                return false;
            address = new NetAddress { Host = host, Port = port };
            return true;
        }

        public override string ToString()
        {
            return Port != 0 ? Host + ":" + Port : Host;
        }
    }
}
