/*
 * Immutable description of an SSL binding: endpoint address and port, application id, certificate
 * hash and store name, all set only through constructors.
 */
using System;
using System.Net;

namespace Dralevio.Common.Tools
{
    public class SslCertificateInfo
    {
        public IPAddress Address { get; private set; }

        public UInt16 Port { get; private set; }

        public Guid AppId { get; private set; }

        public byte[] CertificateHash { get; private set; }

        public string CertificateStoreName { get; private set; }

        /// <summary>
        /// Leaves every property at its default: null address, hash and store name, port 0 and
        /// Guid.Empty.
        /// </summary>
        public SslCertificateInfo()
        {
        }

        /// <summary>
        /// Endpoint-only form: hash stays null and AppId Guid.Empty, while the store name is empty
        /// rather than null. A null address throws ArgumentNullException.
        /// </summary>
        public SslCertificateInfo(IPAddress address, UInt16 port)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }
            Port = port;
            Address = address;
            CertificateStoreName = string.Empty;
        }

        /// <summary>
        /// Only address is checked; a null hash or store name is stored as given.
        /// </summary>
        public SslCertificateInfo(IPAddress address, UInt16 port, byte[] certificateHash,
            string certificateStoreName, Guid appId)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }
            Port = port;
            Address = address;
            CertificateStoreName = certificateStoreName;
            AppId = appId;
            CertificateHash = certificateHash;
        }
    }
}
