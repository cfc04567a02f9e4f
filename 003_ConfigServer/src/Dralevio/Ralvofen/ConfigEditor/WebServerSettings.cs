/*
 * Reads the web server's address, port and content folder from a configuration section, with
 * defaults of localhost and port 80. AppPath is resolved against the entry program's folder, and
 * IPAddress turns the address text into an address a listener can bind to.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Reflection;

namespace Dralevio.Ralvofen.ConfigEditor
{
	public class WebServerSettings : ConfigurationSection
	{
		public const string DefaultAddress = "localhost";

		public static readonly IPAddress DefaultIPAddress = IPAddress.Loopback;
		public const int DefaultPort = 80;

		static IPAddress ParseAddress(string address)
		{
			IPAddress addr;
			if (IPAddress.TryParse(address, out addr))
			{
				return addr;
			}

			// It's not an IP address, try to resolve a DNS name.
			IPHostEntry ipHostEntry = Dns.GetHostEntry(address);

			// DNS failures throw from GetHostEntry itself. This check covers a name that resolves
			// to no addresses, and when several come back the first is used.
			if (ipHostEntry.AddressList.Length == 0)
			{
				throw new ArgumentException(
					string.Format(
						"Could not determine IP address for DNS name '{0}'",
						address),
					"address");
			}

			return ipHostEntry.AddressList[0];
		}



		[ConfigurationProperty("appPath", IsRequired = true)]
		public string AppPath
		{
			get
			{
				// For example, appPath web with the program in folder D becomes D\web. An absolute
				// appPath is returned unchanged by Path.Combine.
				var lpstr_BaseDir     = Path.GetDirectoryName( Assembly.GetEntryAssembly().Location );
				var lpstr_SubFolder   = (string)this[ "appPath" ];
				return Path.Combine( lpstr_BaseDir, lpstr_SubFolder );
			}
			set
			{
				this[ "appPath" ] = value;
			}
		}


		[ConfigurationProperty("port", DefaultValue = DefaultPort)]
		public int Port
		{
			get
			{
				return (int)this["port"];
			}
			set
			{
				this["port"] = value;
			}
		}

		public bool AddressIsSet
		{
			get
			{
				return ! string.IsNullOrEmpty(Address) && Address != DefaultAddress;
			}
		}

		[ConfigurationProperty("address", DefaultValue = DefaultAddress)]
		public string Address
		{
			get
			{
				return (string)this["address"];
			}
			set
			{
				this["address"] = value;
			}
		}

		public IPAddress IPAddress
		{
			get
			{
				// Empty or * means all interfaces and localhost means loopback only. Anything else
				// is parsed as an IP address or looked up by name.
				if (string.IsNullOrEmpty(Address) || Address == "*")
				{
					// any ip address.
					return IPAddress.Any;
				}

				if (Address == DefaultAddress)
				{
					// just localhost.
					return IPAddress.Loopback;
				}


				return ParseAddress(Address);
			}
		}
	}
}
