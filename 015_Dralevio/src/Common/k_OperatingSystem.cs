using System;
using System.ComponentModel;

using Dralevio.Common.Win32Api;


namespace Dralevio.Common
{
	/// <summary>
	/// Represents the operating system on which the current process is
	/// executing.
	/// </summary>
	/// <remarks>
	/// Operating system version is represented with a pair of strings:
	/// <list type="bullet">
	/// <item>
	/// <see cref="E:Platform"/> - an enumeration item that specifies
	/// system type: FreeBSD, Macintosh, UNIX, Win32NT, Win32Windows,
	/// Win32S, WinCE or Xbox.
	/// </item>
	/// <item><see cref="E:Version"/> - an object containing major and
	/// minor versions of operating system, service pack number (if any),
	/// and build number.</item>
	/// </list>
	/// </remarks>
	public class k_OperatingSystem
	{
		readonly OperatingSystem    _operatingSystem;
		readonly e_WindowsVersion   _windowsVersion;
		readonly e_ProcessorArchitecture
									_architecture;
		readonly e_WindowsProductType
									_productType;


		/// <summary>
		/// Gets whether specified operating system is one of
		/// server versions.
		/// </summary>
		/// <param name="version">
		/// Operating system type.
		/// </param>
		/// <returns>
		/// <b>True</b> if specified Windows version is one of server
		/// ones, otherwise, <b>False</b>.
		/// </returns>
		public static bool IsServer(e_WindowsVersion version)
		{
			// Only these four values count as server versions; WinNT and Win2000 return false here
			// even for server installs.
			switch (version)
			{
			case e_WindowsVersion.Win2003:
			case e_WindowsVersion.Win2008:
			case e_WindowsVersion.Win7Server:
			case e_WindowsVersion.Win2012:
				return true;
			}

			return false;
		}


		/// <summary>
		/// Make Windows version from specified value and platform.
		/// </summary>
		/// <param name="platform">
		/// Operating system platform.
		/// </param>
		/// <param name="version">
		/// Operating system version.
		/// </param>
		/// <param name="isServer">
		/// Identifies whether the system is a server version.
		/// </param>
		/// <returns>
		/// Value that represents Windows version.
		/// </returns>
		public static e_WindowsVersion MakeWindowsVersion(
			PlatformID platform, Version version, bool isServer)
		{
			if (version == null)
				return e_WindowsVersion.Unknown;

			// Major 0 maps to All, which acts as a wildcard; majors 1 to 3 have no mapping and
			// give Unknown.
			switch (version.Major)
			{
			case 0:
				return e_WindowsVersion.All;
			case 1:
			case 2:
			case 3:
				return e_WindowsVersion.Unknown;
			case 4:
				// Version 4 is shared by NT 4.0 and the Win9x line, so the platform decides
				// between them before the minor number is read.
				if (platform == PlatformID.Win32NT)
					return e_WindowsVersion.WinNT;

				switch (version.Minor)
				{
				case 0:
					return e_WindowsVersion.Win95;
				case 10:
					return e_WindowsVersion.Win98;
				case 90:
					return e_WindowsVersion.WinME;
				default:
					return e_WindowsVersion.Unknown;
				};
			case 5:
				switch (version.Minor)
				{
				case 0:
					return e_WindowsVersion.Win2000;
				case 1:
					return e_WindowsVersion.WinXP;
				default:
					// Minor 2 and higher on major 5 give Win2003 for servers; desktops with that
					// number are treated as XP.
					return isServer ? e_WindowsVersion.Win2003 : e_WindowsVersion.WinXP;
				}
			case 6:
				switch (version.Minor)
				{
				case 0:
					return isServer ? e_WindowsVersion.Win2008 : e_WindowsVersion.WinVista;
				case 1:
					return isServer ? e_WindowsVersion.Win7Server : e_WindowsVersion.Win7;
				case 2:
					return isServer ? e_WindowsVersion.Win2012 : e_WindowsVersion.Win8;
				default:
					// Any 6.x minor above 2 falls back to Win7 or Win7Server instead of Unknown.
					return isServer ? e_WindowsVersion.Win7Server : e_WindowsVersion.Win7;
				}
			default:
				// Any major above 6 also falls back to Win7 or Win7Server, so newer systems are
				// not reported as Unknown.
				return isServer ? e_WindowsVersion.Win7Server : e_WindowsVersion.Win7;
			}
		}


		/// <summary>
		/// Detects Windows version by specified version string.
		/// </summary>
		/// <param name="osVersion">
		/// Operating system version in form like "5.1.2600.0", as
		/// supplied by <see cref="P:OperatingSystem.VersionString"/>.
		/// </param>
		/// <param name="isServer">
		/// Identifies whether the system is a server version.
		/// </param>
		public static e_WindowsVersion MakeWindowsVersion(string osVersion,
			bool isServer)
		{
			try
			{
				// The Version constructor throws on null or malformed text; the catch below turns
				// every such failure into Unknown.
				var version = new Version(osVersion);
				// Build 1381 is the one version-4 build taken as NT, so "4.0.1381" gives WinNT
				// while "4.0" gives Win95.
				var platform = (version.Major > 4) || (version.Build == 1381) ?
					PlatformID.Win32NT : PlatformID.Win32Windows;

				return MakeWindowsVersion(platform, version, isServer);
			}
			catch
			{
				return e_WindowsVersion.Unknown;
			}
		}


		/// <summary>
		/// Returns Version instance based on the specified version
		/// constant.
		/// </summary>
		/// <param name="windowsVersion">
		/// Value that represents Windows version.
		/// </param>
		/// <returns>
		/// Version instance based on the specified version constant.
		/// </returns>
		/// <remarks>
		/// Each <see cref="Version"/> instance is constructed special way
		/// to produce one-to-one correspondence with the values in
		/// <see cref="e_WindowsVersion"/> enumeration.
		/// </remarks>
		public static Version MakeVersion(e_WindowsVersion windowsVersion)
		{
			switch (windowsVersion)
			{
			case e_WindowsVersion.Win95:
				return new Version(4, 0);
			case e_WindowsVersion.Win98:
				return new Version(4, 10);
			case e_WindowsVersion.WinME:
				return new Version(4, 90);
			case e_WindowsVersion.WinNT:
				return new Version(4, 0, 1381);
			case e_WindowsVersion.Win2000:
				return new Version(5, 0);
			case e_WindowsVersion.WinXP:
				return new Version(5, 1);
			case e_WindowsVersion.Win2003:
				return new Version(5, 2);
			case e_WindowsVersion.WinVista:
				return new Version(6, 0);
			case e_WindowsVersion.Win2008:
				return new Version(6, 0);
			case e_WindowsVersion.Win7:
				return new Version(6, 1);
			case e_WindowsVersion.Win7Server:
				// Win7Server gives 6.0 instead of 6.1, so MakeWindowsVersion does not map this
				// result back to Win7Server.
				return new Version(6, 0);
			case e_WindowsVersion.Win8:
				return new Version(6, 2);
			case e_WindowsVersion.Win2012:
				return new Version(6, 2);
			case e_WindowsVersion.Unknown:
				// Unknown and any unlisted value give a version above every real one, so a check
				// of "at least this version" fails for them.
				return new Version(Int32.MaxValue, Int32.MaxValue);
			case e_WindowsVersion.All:
				// All gives 0.0, which is below every real version.
				return new Version();
			}

			return new Version(Int32.MaxValue, Int32.MaxValue);
		}


		/// <summary>
		/// Gets platform identifier for specifed Windmows version.
		/// </summary>
		/// <param name="version">
		/// Specifies Windows version.
		/// </param>
		/// <remarks>
		/// Any version prior to Windows 2000 belongs to
		/// <b>Win32Windows</b> platform, subsequent versions belongs
		/// to <b>Win32NT</b> platform.
		/// </remarks>
		public static PlatformID GetPlatformForVersion(Version version)
		{
			// Same rule as the string overload of MakeWindowsVersion: below 5 is Win32Windows
			// unless the build is 1381.
			return (version.Major < 5) && (version.Build != 1381) ?
				PlatformID.Win32Windows : PlatformID.Win32NT;
		}


		/// <summary>
		/// Gets platform identifier for specifed Windows version.
		/// </summary>
		/// <param name="windowsVersion">
		/// Specifies Windows version.
		/// </param>
		/// <remarks>
		/// Any version prior to Windows 2000 belongs to
		/// <b>Win32Windows</b> platform, subsequent versions belongs
		/// to <b>Win32NT</b> platform.
		/// </remarks>
		public static PlatformID GetPlatformForVersion(e_WindowsVersion windowsVersion)
		{
			// This relies on the enum order, where every value declared before WinNT counts as
			// Win9x.
			return (windowsVersion < e_WindowsVersion.WinNT) ?
				PlatformID.Win32Windows : PlatformID.Win32NT;
		}


		private static string GetBaseProductName(e_WindowsVersion windowsVersion)
		{
			switch (windowsVersion)
			{
			case e_WindowsVersion.Win95:     return "Microsoft Windows 95";
			case e_WindowsVersion.Win98:     return "Microsoft Windows 98";
			case e_WindowsVersion.WinME:     return "Microsoft Windows ME";
			case e_WindowsVersion.WinNT:     return "Microsoft Windows NT";
			case e_WindowsVersion.Win2000:
			case e_WindowsVersion.WinXP:     return "Microsoft Windows " +
				windowsVersion.ToString().Replace("Win", null);
			case e_WindowsVersion.Win2003:   return "Microsoft Windows Server 2003";
			case e_WindowsVersion.WinVista:  return "Microsoft Windows Vista";
			case e_WindowsVersion.Win2008:   return "Microsoft Windows Server 2008";
			case e_WindowsVersion.Win7:      return "Microsoft Windows 7";
			case e_WindowsVersion.Win7Server:return "Microsoft Windows Server 7";
			case e_WindowsVersion.Win8:      return "Microsoft Windows 8";
			case e_WindowsVersion.Win2012:   return "Microsoft Windows Server 2012";
			}

			// Unknown and All have no name; ProductName then returns null.
			return null;
		}


		private static string GetProductTypeName(e_WindowsVersion windowsVersion,
			e_WindowsProductType productType)
		{
			if (productType == e_WindowsProductType.Unknown)
				return String.Empty;

			// Enum names use underscores for spaces, so Enterprise_Server gives "Enterprise
			// Server".
			var productName = productType.ToString().Replace('_', ' ');
			if (IsServer(windowsVersion))
			{
				// For server versions, "Enterprise Server" is shown as "Enterprise Edition".
				productName = productName.Replace(" Server", " Edition");
			}

			return productName;
		}


		/// <summary>
		/// Parses CSD version for name for further use.
		/// </summary>
		/// <param name="csdVersion">
		/// <see cref="OperatingSystem.ServicePack"/> string.
		/// </param>
		public static Version ParseCSDVersion(string csdVersion)
		{
			if (String.IsNullOrEmpty(csdVersion))
				return new Version();

			int numberStart = -1;
			int numberEnd = -1;
			int i;

			for (i = 0; i != csdVersion.Length; i++)
			{
				if ((numberStart == -1) && Char.IsDigit(csdVersion[i]))
				{
					numberStart = i;
				}
				else
				if ((numberStart != -1) && (numberEnd == -1) &&
					!Char.IsDigit(csdVersion[i]) && (csdVersion[i] != '.'))
				{
					// Only the first non-digit, non-dot character after the number start ends the
					// number; later characters are ignored.
					numberEnd = i;
				}
			}

			if (numberStart == -1)
				return new Version();

			if (numberEnd == -1)
				numberEnd = csdVersion.Length;

			string number = csdVersion.Substring(
				numberStart, numberEnd - numberStart);
			if (number.IndexOf('.') == -1)
				number = number + ".0";

			// Text such as "1." or "1..2" still reaches the Version constructor, which throws on
			// it.
			return new Version(number);
		}


		/// <summary>
		/// Parses product name to return empirically-detected product
		/// type code.
		/// </summary>
		/// <param name="productName">
		/// Product name extracted using
		/// <see cref="M:k_RawRegistry.GetWindowsProductName"/> method.
		/// </param>
		/// <returns>
		/// Value that identifies Windows product type.
		/// </returns>
		/// <remarks>
		/// The code is written empirically, so don't expect it to work
		/// well in all cases.
		/// </remarks>
		public static e_WindowsProductType ParseProductTypeName(string productName)
		{
			if (productName == null)
				return e_WindowsProductType.Unknown;

			int position;
			var name = productName;
			var fixedName = name;
			if ((position = fixedName.IndexOf("Windows")) != -1)
				fixedName = fixedName.Substring(position + 7);

			var trademarks = new[] { '®', '™' };
			// Only the first trademark mark is removed. If a symbol is found, the "(R)" and "(TM)"
			// forms are not checked.
			if ((position = fixedName.IndexOfAny(trademarks)) != -1)
			{
				fixedName = fixedName.Remove(position, 1);
			}
			else
			if ((position = fixedName.IndexOf("(R)")) != -1)
			{
				fixedName = fixedName.Remove(position, 3);
			}
			else
			if ((position = fixedName.IndexOf("(TM)")) != -1)
			{
				fixedName = fixedName.Remove(position, 4);
			}

			bool isServer = false;
			if ((position = fixedName.IndexOf(" Server")) != -1)
			{
				isServer = true;
				fixedName = fixedName.Remove(position, 7);
			}

			if ((position = fixedName.IndexOf(" Edition")) != -1)
			{
				// "Edition" marks a server only when a year in the 2000s or 2010s is present; this
				// overrides the earlier " Server" result.
				isServer = fixedName.Contains(" 200") || fixedName.Contains(" 201");
				fixedName = fixedName.Remove(position, 8);
			}

			if (isServer)
			{
				if ((position = fixedName.IndexOf(" R2")) != -1)
					fixedName = fixedName.Remove(position, 3);

				if (((position = fixedName.IndexOf(" 2003")) != -1) ||
					((position = fixedName.IndexOf(" 2008")) != -1) ||
					((position = fixedName.IndexOf(" 2012")) != -1) ||
					((position = fixedName.IndexOf(" 2000")) != -1))
				{
					// Plus 5 removes the space and the four-digit year.
					fixedName = fixedName.Remove(position, 5);
				}

				// Standard Edition is the default Server product type name.
				if ((fixedName.Length != 0) && !fixedName.Contains(" Server"))
					fixedName += " Server";
			}
			else
			{
				if ((position = fixedName.IndexOf(" XP")) != -1)
				{
					fixedName = fixedName.Remove(position, 3);
				}
				else
				if ((position = fixedName.IndexOf(" Vista")) != -1)
				{
					fixedName = fixedName.Remove(position, 6);
				}
				else
				if ((position = fixedName.IndexOf(" 7 ")) != -1)
				{
					fixedName = fixedName.Remove(position, 3);
				}
				else
				if ((position = fixedName.IndexOf(" 8 ")) != -1)
				{
					fixedName = fixedName.Remove(position, 3);
				}
				else
				if ((position = fixedName.IndexOf(" 2000")) != -1)
				{
					fixedName = fixedName.Remove(position, 5);
				}
			}

			fixedName = fixedName.Trim();

			// position holds the last IndexOf result in this chain, so this depends on which
			// search ran last.
			if (position != -1)
			{
				// If we removed anything, remove double spaces, as Windows 2008 R2 
				// has an additional space. 
				fixedName = fixedName.Replace("  ", " ");
			}

			// Nothing is left when the name carried only a year, so the year in the original name
			// decides the default type.
			if (fixedName.Length == 0)
			{
				if (name.Contains("2000"))
				{
					return isServer ?
						e_WindowsProductType.Standard_Server :
						e_WindowsProductType.Professional;
				}

				if (name.Contains("2003") ||
					name.Contains("2008"))
				{
					//these versions are only shipped as Server versions
					return e_WindowsProductType.Standard_Server;
				}

				return e_WindowsProductType.Unknown;
			}

			fixedName = fixedName.Replace(' ', '_');
			// Enum.Parse throws ArgumentException when the leftover text is not an enum name; that
			// exception reaches the caller.
			return (e_WindowsProductType) Enum.Parse(typeof(e_WindowsProductType), fixedName);
		}


		/// <summary>
		/// Makes full version using 5-number version number and
		/// <see cref="OperatingSystem.ServicePack"/> string.
		/// </summary>
		/// <param name="version">
		/// 5-number version number.
		/// </param>
		/// <param name="csdVersion">
		/// <see cref="OperatingSystem.ServicePack"/> string.
		/// </param>
		public static Version MakeFullVesion(Version version,
			string csdVersion)
		{
			var csd = ParseCSDVersion(csdVersion);

			// With no service pack the version is returned as given; otherwise the revision holds
			// major in the high 16 bits and minor in the low. Example: SP2 gives 2 << 16 = 131072.
			if ((csd.Major <= 0) && (csd.Minor <= 0))
				return version;

			return new Version(
				version.Major,
				version.Minor,
				version.Build,
				(csd.Major << 16) | csd.Minor);
		}


		/// <summary>
		/// Converts product suite mask to product type code.
		/// </summary>
		/// <param name="suiteMask">
		/// Suite code extracted from OSVERSIONINFOEX structure.
		/// </param>
		/// <param name="isServer">
		/// Identifies whether the product is for server systems or for
		/// desktop ones.
		/// </param>
		/// <returns>
		/// Windows version identifier.
		/// </returns>
		static e_WindowsProductType SuiteMaskToPoduct(
			Kernel32Lib.e_SuiteTypes suiteMask, bool isServer)
		{
			if (!isServer)
			{
				// Workstation systems
				if ((suiteMask & Kernel32Lib.e_SuiteTypes.VER_SUITE_PERSONAL) != 0)
					return e_WindowsProductType.Home;
				if ((suiteMask & Kernel32Lib.e_SuiteTypes.VER_SUITE_ENTERPRISE) != 0)
					return e_WindowsProductType.Enterprise;

				return e_WindowsProductType.Professional;
			}
			else
			{
				// Server systems

				if ((suiteMask & Kernel32Lib.e_SuiteTypes.VER_SUITE_ENTERPRISE) != 0)
					return e_WindowsProductType.Enterprise_Server;
				if ((suiteMask & Kernel32Lib.e_SuiteTypes.VER_SUITE_DATACENTER) != 0)
					return e_WindowsProductType.Datacenter_Server;
				if ((suiteMask & Kernel32Lib.e_SuiteTypes.VER_SUITE_COMPUTE_SERVER) != 0)
					return e_WindowsProductType.Cluster_Server;
				if ((suiteMask & Kernel32Lib.e_SuiteTypes.VER_SUITE_STORAGE_SERVER) != 0)
					return e_WindowsProductType.Storage_Standard_Server;
				if ((suiteMask & Kernel32Lib.e_SuiteTypes.VER_SUITE_SMALLBUSINESS_RESTRICTED) != 0)
					return e_WindowsProductType.Small_Business_Server;

				return e_WindowsProductType.Standard_Server;
			}
		}


		/// <summary>
		/// Anything not in this desktop list, including types added later, counts as server.
		/// </summary>
		private static bool IsServer(e_WindowsProductType productType)
		{
			switch (productType)
			{
			case e_WindowsProductType.Unknown:
			case e_WindowsProductType.Professional:
			case e_WindowsProductType.Home:
			case e_WindowsProductType.Ultimate:
			case e_WindowsProductType.Ultimate_N:
			case e_WindowsProductType.Business:
			case e_WindowsProductType.Business_N:
			case e_WindowsProductType.Enterprise:
			case e_WindowsProductType.Enterprise_N:
			case e_WindowsProductType.Starter:
			case e_WindowsProductType.Home_Premium:
			case e_WindowsProductType.Home_Premium_N:
			case e_WindowsProductType.Home_Basic:
			case e_WindowsProductType.Home_Basic_N: return false;
			}


			return true;
		}


		/// <summary>
		/// Converts processor architecture code to x64-like string that
		/// is used in filesystem.
		/// </summary>
		/// <param name="architecture">
		/// Architecture code.
		/// </param>
		/// <returns>
		/// Architecture string (may be empty).
		/// </returns>
		public static string GetArchitectureName(e_ProcessorArchitecture architecture)
		{
			if (architecture == e_ProcessorArchitecture.Unknown)
				return String.Empty;

			if (architecture == e_ProcessorArchitecture.AMD64)
				return "x64";

			// Other architectures use their enum name as the folder name.
			return architecture.ToString();
		}


		/// <summary>
		/// Makes OperatingSystem instance for current system.
		/// </summary>
		public static k_OperatingSystem GetForCurrentSystem()
		{
			var os = new Kernel32Lib.OSVERSIONINFOEX();
			if (!Kernel32Lib.GetVersionEx(os))
				throw Kernel32Lib.ConvertException(new Win32Exception());

			// The revision is packed the same way as in MakeFullVesion, so ServicePackVersion can
			// read it back.
			var version = new Version((int) os.MajorVersion, (int) os.MinorVersion, (int) os.BuildNumber, (os.ServicePackMajor << 16) | os.ServicePackMinor);
			// The product type must be above VER_NT_WORKSTATION, so both domain controller and
			// server count as server.
			var isServer = os.ProductType > (byte) Kernel32Lib.e_ProductTypes.VER_NT_WORKSTATION;
			var windowsVersion = MakeWindowsVersion(os.PlatformId, version, isServer);

			UInt32 windowsProductType;

			// Before Vista there is no GetProductInfo, so the type comes from the suite mask; this
			// also depends on enum order.
			if (windowsVersion < e_WindowsVersion.WinVista)
			{
				// This cast and the one at the return keep only the low byte, so both code paths
				// share the e_WindowsProductType numbering.
				windowsProductType = (byte) SuiteMaskToPoduct(os.SuiteMask, isServer);
			}
			else
			{
				if (!Kernel32Lib.GetProductInfo(os.MajorVersion, os.MinorVersion, os.ServicePackMajor, os.ServicePackMinor, out windowsProductType))
					throw Kernel32Lib.ConvertException(new Win32Exception());
			}

			// This asks for the non-detailed form, which reads only the system info and skips the
			// registry.
			var architecure = k_ProcessorInfo.GetForCurrentSystem(false).Architecture;

			return new k_OperatingSystem(os.PlatformId, version, (e_WindowsProductType) (byte) windowsProductType, architecure);
		}


		/// <summary>
		/// Constructs OperatingSystem instance from base argument.
		/// </summary>
		/// <param name="operatingSystem">
		/// OperatingSystem instance for the system.
		/// </param>
		/// <param name="productType">
		/// Windows version identifier.
		/// </param>
		/// <param name="achitecture">
		/// Indicates whether the operating system type is x64.
		/// </param>
		/// <remarks>
		/// This constructor should be used when only
		/// <see cref="P:OperatingSystem.Version"/> and
		/// <see cref="P:OperatingSystem.Platform"/>
		/// values are available. These two are used to guess Windows
		/// version identifier.
		/// </remarks>
		public k_OperatingSystem(OperatingSystem operatingSystem,
			e_WindowsProductType productType, e_ProcessorArchitecture achitecture)
		{
			if (operatingSystem == null)
				throw new ArgumentNullException("operatingSystem");

			_operatingSystem = operatingSystem;
			// The server flag comes from the product type, so Unknown counts as a desktop.
			_windowsVersion = MakeWindowsVersion(
				operatingSystem.Platform, operatingSystem.Version,
				IsServer(productType));
			_architecture = achitecture;
			_productType = productType;
		}


		/// <summary>
		/// Constructs new OperatingSystem instance from base argument.
		/// </summary>
		/// <param name="operatingSystem">
		/// OperatingSystem instance for the system.
		/// </param>
		/// <param name="displayName">
		/// System display name for Windows version identification.
		/// </param>
		/// <param name="achitecture">
		/// Indicates whether the operating system type is x64.
		/// </param>
		/// <remarks>
		/// This constructor should be used when only
		/// <see cref="P:OperatingSystem.Version"/>,
		/// <see cref="P:OperatingSystem.Platform"/> and system
		/// display name are available. The constructor is supposed to
		/// be used with <see cref="M:k_RawRegistry.GetWindowsProductName"/>
		/// method.
		/// </remarks>
		public k_OperatingSystem(OperatingSystem operatingSystem,
			string displayName,
			e_ProcessorArchitecture achitecture)
			: this(operatingSystem, ParseProductTypeName(displayName),
				achitecture)
		{
		}


		/// <summary>
		/// Constructs new OperatingSystem instance from
		/// <see cref="OperatingSystem"/> instance and hints about the
		/// operating system.
		/// </summary>
		/// <param name="operatingSystem">
		/// OperatingSystem instance for the system.
		/// </param>
		/// <param name="isServer">
		/// Identifies whether the system is a server version.
		/// </param>
		/// <param name="achitecture">
		/// Indicates whether the operating system type is x64.
		/// </param>
		public k_OperatingSystem(OperatingSystem operatingSystem,
			bool isServer, e_ProcessorArchitecture achitecture)
			: this(operatingSystem, e_WindowsProductType.Unknown, achitecture)
		{
			_windowsVersion = MakeWindowsVersion(
				operatingSystem.Platform, operatingSystem.Version, isServer);
		}


		/// <summary>
		/// Constructs new OperatingSystem instance from internal
		/// components.
		/// </summary>
		/// <param name="platform">
		/// Operating system platform.
		/// </param>
		/// <param name="version">
		/// Version number.
		/// </param>
		/// <param name="productType">
		/// Windows version identifier.
		/// </param>
		/// <param name="achitecture">
		/// Indicates whether the operating system type is x64.
		/// </param>
		public k_OperatingSystem(PlatformID platform, Version version,
			e_WindowsProductType productType, e_ProcessorArchitecture achitecture)
			: this(new OperatingSystem(platform, version),
				productType, achitecture)
		{
		}


		/// <summary>
		/// Constructs new OperatingSystem instance from internal
		/// components.
		/// </summary>
		/// <param name="platform">
		/// Operating system platform.
		/// </param>
		/// <param name="version">
		/// Version number.
		/// </param>
		/// <param name="achitecture">
		/// Indicates whether the operating system type is x64.
		/// </param>
		/// <param name="displayName">
		/// System display name for Windows version identification.
		/// </param>
		/// <param name="csdVersion">
		/// <see cref="P:k_OperatingSystems.ServicePack"/> string.
		/// </param>
		public k_OperatingSystem(PlatformID platform, Version version,
			e_ProcessorArchitecture achitecture, string displayName,
			string csdVersion)
			: this(
				new OperatingSystem(platform, MakeFullVesion(version, csdVersion)),
				ParseProductTypeName(displayName), achitecture)
		{
		}


		/// <summary>
		/// Constructs new OperatingSystem instance from internal
		/// components.
		/// </summary>
		/// <param name="platform">
		/// Operating system platform.
		/// </param>
		/// <param name="version">
		/// Version number.
		/// </param>
		/// <param name="isServer">
		/// Indicates whether the operating system type is a server one.
		/// </param>
		/// <param name="achitecture">
		/// Indicates whether the operating system type is x64.
		/// </param>
		public k_OperatingSystem(PlatformID platform, Version version,
			bool isServer, e_ProcessorArchitecture achitecture)
			: this(platform, version, achitecture, null, null)
		{
			_windowsVersion = MakeWindowsVersion(platform, version, isServer);
		}


		/// <summary>
		/// Gets a friendly human-readable name of the product
		/// (Windows 2000, Windows XP etc).
		/// </summary>
		public string ProductName
		{
			get
			{
				// Unknown and All have no base name, so null is returned and no edition suffix is
				// added.
				var productName = GetBaseProductName(_windowsVersion);
				if (String.IsNullOrEmpty(productName))
					return productName;

				var suffix = GetProductTypeName(_windowsVersion, _productType);
				if (String.IsNullOrEmpty(suffix))
					return productName;

				return productName + ' ' + suffix;
			}
		}


		/// <summary>
		/// Gets the operating system platform.
		/// </summary>
		public PlatformID Platform
		{
			get { return _operatingSystem.Platform; }
		}


		/// <summary>
		/// Gets 5-number version number of the operating system.
		/// </summary>
		public Version Version
		{
			get { return _operatingSystem.Version; }
		}


		/// <summary>
		/// Gets major version number of the operating system (5.*.*.*).
		/// </summary>
		public int MajorVersion
		{
			get { return _operatingSystem.Version.Major; }
		}

		/// <summary>
		/// Gets minor version number of the operating system (*.1.*.*).
		/// </summary>
		public int MinorVersion
		{
			get { return _operatingSystem.Version.Minor; }
		}

		/// <summary>
		/// Gets the build number for the operating system (*.*.2600.*)
		/// </summary>
		public int BuildNumber
		{
			get { return _operatingSystem.Version.Build; }
		}

		/// <summary>
		/// Gets the revision number for the operating system (*.*.*.0)
		/// </summary>
		public int RevisionNumber
		{
			get { return _operatingSystem.Version.Revision; }
		}


		/// <summary>
		/// Operating system product type.
		/// </summary>
		public e_WindowsProductType ProductType
		{
			get { return _productType; }
		}


		/// <summary>
		/// Gets detected Windows version.
		/// </summary>
		public e_WindowsVersion Type
		{
			get { return _windowsVersion; }
		}


		/// <summary>
		/// Gets whether the operating system is at least Windows 95.
		/// </summary>
		public bool IsAtLeast95
		{
			get { return _windowsVersion >= e_WindowsVersion.Win95; }
		}


		/// <summary>
		/// Gets whether the operating system is at least Windows 98.
		/// </summary>
		public bool IsAtLeast98
		{
			get { return _windowsVersion >= e_WindowsVersion.Win98; }
		}


		/// <summary>
		/// Gets whether the operating system is at least Windows ME.
		/// </summary>
		public bool IsAtLeastME
		{
			get { return _windowsVersion >= e_WindowsVersion.WinME; }
		}


		/// <summary>
		/// Gets whether the operating system is at least Windows NT.
		/// </summary>
		public bool IsAtLeastNT
		{
			get { return _windowsVersion >= e_WindowsVersion.WinNT; }
		}


		/// <summary>
		/// Gets whether the operating system is at least Windows 2000.
		/// </summary>
		public bool IsAtLeast2000
		{
			get { return _windowsVersion >= e_WindowsVersion.Win2000; }
		}


		/// <summary>
		/// Gets whether the operating system is at least Windows XP.
		/// </summary>
		public bool IsAtLeastXP
		{
			get { return _windowsVersion >= e_WindowsVersion.WinXP; }
		}


		/// <summary>
		/// Gets whether the operating system is at least Windows 2003.
		/// </summary>
		public bool IsAtLeastWin2003
		{
			get { return _windowsVersion >= e_WindowsVersion.Win2003; }
		}


		/// <summary>
		/// Gets whether the operating system is at least Windows Vista.
		/// </summary>
		public bool IsAtLeastVista
		{
			get { return _windowsVersion >= e_WindowsVersion.WinVista; }
		}


		/// <summary>
		/// Gets operating system architecture.
		/// </summary>
		public e_ProcessorArchitecture Architecture
		{
			get { return _architecture; }
		}


		/// <summary>
		/// Gets whether process execution environment is 64-bit.
		/// </summary>
		public bool Is64BitArchitecture
		{
			get { return k_ProcessorInfo.Is64BitProcessor(_architecture); }
		}


		/// <summary>
		/// Gets service pack identifier.
		/// </summary>
		/// <remarks>
		/// If operating system service pack info is not available,
		/// empty string is returned.
		/// </remarks>
		public string ServicePack
		{
			get
			{
				var csdVersion = this.ServicePackVersion;
				// Without a service pack the text is empty; SP 2.0 shows "Service Pack 2" and SP
				// 2.1 shows "Service Pack 2.1".
				if ((csdVersion.Major <= 0) && (csdVersion.Minor <= 0))
					return String.Empty;

				if (csdVersion.Minor <= 0)
					return "Service Pack " + csdVersion.Major;

				return "Service Pack " + csdVersion;
			}
		}


		/// <summary>
		/// Gets <see cref="ServicePack"/> as <see cref="Version"/>.
		/// </summary>
		public Version ServicePackVersion
		{
			get
			{
				var systemVersion = _operatingSystem.Version;
				// MajorRevision and MinorRevision are the two 16-bit halves of the revision packed
				// in the constructors. A revision of -1 (not set) gives -1 here.
				var servicePackMajor = systemVersion.MajorRevision;
				if (servicePackMajor == -1)
					return new Version();

				var servicePackMinor = systemVersion.MinorRevision;
				if (servicePackMinor == -1)
					servicePackMinor = 0;

				return new Version(servicePackMajor, servicePackMinor);
			}
		}


		/// <summary>
		/// Gets string representation of the version.
		/// </summary>
		/// <remarks>
		/// This string should be used to check the system version
		/// (e.g. for compatibility checks).
		/// </remarks>
		public string VersionString
		{
			// Only major.minor.build is shown, since the revision holds the packed service pack
			// number.
			get { return _operatingSystem.Version.ToString(_operatingSystem.Version.Build == -1 ? 2 : 3); }
		}


		/// <summary>
		/// Returns display name and service pack text.
		/// </summary>
		public override string ToString()
		{
			var text = this.ProductName;
			var servicePack = this.ServicePack;

			if (!String.IsNullOrEmpty(servicePack))
				text = text + ' ' + servicePack;

			if (_architecture != e_ProcessorArchitecture.Unknown)
				text = text + ' ' + GetArchitectureName(_architecture);

			text = text + " (" + VersionString + ')';

			return text;
		}
	}
}
