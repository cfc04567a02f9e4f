/*
 * Reads a web server's application path, bind address and port from a configuration section and
 * turns the address text into an IPAddress, using literal parsing first and a DNS lookup as the
 * fallback.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;

namespace Dralevio.Longinus.ConfigEditor.Configuration
{
	public class WebServerSettings: ConfigurationSection
	{
		public static readonly IPAddress DefaultIPAddress = IPAddress.Loopback;

		public const string DefaultAddress = "localhost";
		public const int DefaultPort = 80;

		/// <summary>
		/// Being required, a section without appPath fails to load with a configuration error.
		/// </summary>
		[ConfigurationProperty("appPath", IsRequired = true)]
		public string AppPath { get { return (string) this["appPath"]; } set { this["appPath"] = value; } }

		[ConfigurationProperty("address", DefaultValue = DefaultAddress)]
		public string Address { get { return (string) this["address"]; } set { this["address"] = value; } }

		[ConfigurationProperty("port", DefaultValue = DefaultPort)]
		public int Port { get { return (int) this["port"]; } set { this["port"] = value; } }

		/// <summary>
		/// True only for a real host or IP: empty and "localhost" both count as unset.
		/// </summary>
		public bool AddressIsSet
		{
			get { return (!string.IsNullOrEmpty(Address)) && (Address != DefaultAddress); }
		}

		public IPAddress IPAddress
		{
			get
			{
				if (string.IsNullOrEmpty(Address) || (Address == "*"))
					return IPAddress.Any;

				if (Address == DefaultAddress)
					return IPAddress.Loopback;

				return ParseAddress(Address);
			}
		}

		private static IPAddress ParseAddress(string address)
		{
			IPAddress result;
			if (IPAddress.TryParse(address, out result))
				return result;

			// Only names that are not IP literals reach DNS; an unknown name can make this call
			// throw.
			var hostEntry = Dns.GetHostEntry(address);
			if (hostEntry.AddressList.Length == 0)
				throw new ArgumentException(string.Format("Could not determine IP address for DNS name '{0}'", address), "address");

			// With several resolved addresses only the first is used.
			return hostEntry.AddressList[0];
		}
	}
}
