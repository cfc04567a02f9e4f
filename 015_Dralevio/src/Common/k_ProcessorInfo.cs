using System;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using Dralevio.Common;
using Dralevio.Common.Win32Api;
using Dralevio.Configuration;


namespace Dralevio.Common
{
	/// <summary>
	/// Contains information about system processor(s).
	/// </summary>
	public class k_ProcessorInfo
	{
		readonly string                       _name;
		readonly string                       _identifier;
		readonly string                       _manufacturer;
		readonly int                          _maxClockSpeed;
		readonly e_ProcessorType              _coreType;
		readonly e_ProcessorArchitecture _architecture;
		readonly ushort                       _level;
		readonly ushort                       _revision;
		readonly int                          _unitCount;
		readonly int                          _coreCount;


		/// <summary>
		/// Returns flag that indicates whether the architecture is 64 bit.
		/// </summary>
		/// <returns><b>True</b> if the architecture is 64-bit.</returns>
		public static bool Is64BitProcessor(e_ProcessorArchitecture architecture)
		{
			// All other architectures, including Unknown, count as 32-bit.
			return (architecture == e_ProcessorArchitecture.AMD64) ||
				(architecture == e_ProcessorArchitecture.IA64) ||
				(architecture == e_ProcessorArchitecture.Alpha64);
		}


		/// <summary>
		/// Construct an instance with detailed information about current system
		/// processors.
		/// </summary>
		public static k_ProcessorInfo GetForCurrentSystem()
		{
			return GetForCurrentSystem(true);
		}


		/// <summary>
		/// Construct an instance with or without detailed information about
		/// current system processors.
		/// </summary>
		/// <param name="detailedInfo">
		/// Obtain processor descriptions. On non-x86 architectures (MIPS, Alpha,
		/// PowerPC), this information is obtained from registry and may return
		/// a little information than x86-specific one (it won't return
		/// ClockSpeed and CoreCount).
		/// </param>
		public static k_ProcessorInfo GetForCurrentSystem(bool detailedInfo)
		{
			Kernel32Lib.SYSTEM_INFO systemInfo = new Kernel32Lib.SYSTEM_INFO()
			{
				wProcessorArchitecture = unchecked((ushort) -1),
				dwProcessorType = unchecked((uint) -1),
				wProcessorLevel = unchecked((ushort) -1),
				wProcessorRevision = unchecked((ushort) -1)
			};

			try
			{
				Kernel32Lib.GetNativeSystemInfo(ref systemInfo);
			}
			catch
			{
				// Windows NT 4.0 doesn't have GetNativeSystemInfo() function,
				// so we should use GetSystemInfo() unconditionally.
				Kernel32Lib.GetSystemInfo(ref systemInfo);
			}

			if (!detailedInfo)
				return new k_ProcessorInfo(ref systemInfo, (int) systemInfo.dwNumberOfProcessors, -1, null, null, null);

			string name = null;
			string identifier = null;
			string manufacturer = null;
			int clockSpeed = -1;

			// Any failure in this block, including a missing value, drops to the
			// environment-variable fallback, which leaves name and clock speed unset.
			try
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0"))
				{
					if (key == null)
						throw new InvalidOperationException("Central processor key doesn't exist");

					name = (string) key.GetValue("ProcessorNameString");
					name = name.Trim();
					identifier = (string) key.GetValue("Identifier");
					manufacturer = (string) key.GetValue("VendorIdentifier");

					// Unboxing throws if ~MHz is missing or is not a DWORD; the catch then
					// applies.
					clockSpeed = (int) key.GetValue("~MHz");
				}
			}
			catch
			{
				string environment = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
				if (environment != null)
				{
					var fragments = environment.Split(',');
					// The fallback is used only when the value has exactly one comma.
					if (fragments.Length == 2)
					{
						identifier = fragments[0];
						manufacturer = fragments[1];
					}
				}
			}

			Version version = Environment.OSVersion.Version;
			int coreCount = (int) systemInfo.dwNumberOfProcessors;

			// Count cores on Windows XP and higher.
			if ((version.Major > 5) || ((version.Major == 5) && (version.Minor >= 2)))
			{
				GCHandle handle = new GCHandle();
				try
				{
					uint size = 0;
					// The first call with a null buffer only reports the size needed.
					Kernel32Lib.GetLogicalProcessorInformation(IntPtr.Zero, ref size);
					if (size != 0)
					{
						Kernel32Lib.SYSTEM_LOGICAL_PROCESSOR_INFORMATION[] information = new Kernel32Lib.SYSTEM_LOGICAL_PROCESSOR_INFORMATION[size / System.Runtime.InteropServices.Marshal.SizeOf(typeof (Kernel32Lib.SYSTEM_LOGICAL_PROCESSOR_INFORMATION))];
						// The array is pinned so the native call can write into it through a
						// stable address.
						handle = GCHandle.Alloc(information, GCHandleType.Pinned);
						if (!Kernel32Lib.GetLogicalProcessorInformation(System.Runtime.InteropServices.Marshal.UnsafeAddrOfPinnedArrayElement(information, 0), ref size))
							throw new System.ComponentModel.Win32Exception();

						int cores = 0;
						for (int i = 0; i < information.Length; i++)
						{
							if (information[i].Relationship == Kernel32Lib.e_LOGICAL_PROCESSOR_RELATIONSHIP.RelationProcessorCore)
								cores++;
						}

						// If no core entries are returned, the processor count from the system
						// info is kept.
						if (cores != 0)
							coreCount = cores;
					}
				}
				catch (EntryPointNotFoundException)
				{
				}
				finally
				{
					if (handle.IsAllocated)
						handle.Free();
				}
			}

			return new k_ProcessorInfo(ref systemInfo, coreCount, clockSpeed, name, identifier, manufacturer);
		}


		/// <summary>
		/// Name description.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}


		/// <summary>
		/// Processor identifier string containing information about processor
		/// stepping.
		/// </summary>
		public string Identifier
		{
			get { return _identifier; }
		}


		/// <summary>
		/// Processor manufacturer.
		/// </summary>
		public string Manufacturer
		{
			get { return _manufacturer; }
		}


		/// <summary>
		/// CPU clock speed in MHz.
		/// </summary>
		public int MaxClockSpeed
		{
			get { return _maxClockSpeed; }
		}


		/// <summary>
		/// Processor core type or lowest common denominator for multiple
		/// processor systems.
		/// </summary>
		public e_ProcessorType CoreType
		{
			get { return _coreType; }
		}


		/// <summary>
		/// Processor architecture or lowest common denominator for multiple
		/// processor systems.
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
			get { return Is64BitProcessor(_architecture); }
		}


		/// <summary>
		/// Processor architecture-dependent level or lowest common denominator
		/// for multiple processor systems.
		/// </summary>
		public ushort Level
		{
			get { return _level; }
		}


		/// <summary>
		/// Processor architecture-dependent revision or lowest common denominator
		/// for multiple processor systems.
		/// </summary>
		public ushort Revision
		{
			get { return _revision; }
		}


		/// <summary>
		/// Returns processor model bits from <see cref="P:k_ProcessorInfo.Revision"/>.
		/// </summary>
		public byte Model
		{
			// The high byte of the revision is the model and the low byte the stepping. For
			// example, 0x0F0A gives model 15, stepping 10.
			get { return unchecked((byte) (_revision >> 8)); }
		}


		/// <summary>
		/// Returns processor stepping bits from <see cref="P:k_ProcessorInfo.Revision"/>
		/// on Intel processors.
		/// </summary>
		public byte Stepping
		{
			get { return unchecked((byte) (_revision & 0xFF)); }
		}


		/// <summary>
		/// Gets the number of processor units installed in computer.
		/// </summary>
		/// <remarks>
		/// On typical single-core, single-CPU systems, this count is equal to 1.
		/// This value should not be used for licensing issues.
		/// </remarks>
		public int UnitCount
		{
			get { return _unitCount; }
		}


		/// <summary>
		/// Gets the number of logical processor cores installed on host computer.
		/// </summary>
		public int CoreCount
		{
			get { return _coreCount; }
		}


		k_ProcessorInfo(ref Kernel32Lib.SYSTEM_INFO systemInfo, int coreCount, int maxClockSpeed, string name, string identifier, string manufacturer)
		{
			_architecture = (e_ProcessorArchitecture) systemInfo.wProcessorArchitecture;
			_coreType = (e_ProcessorType) systemInfo.dwProcessorType;
			_revision = systemInfo.wProcessorRevision;
			_level = systemInfo.wProcessorLevel;
			_unitCount = (int) systemInfo.dwNumberOfProcessors;
			_coreCount = coreCount;
			_maxClockSpeed = maxClockSpeed;
			_name = name;
			_identifier = identifier;
			_manufacturer = manufacturer;
		}


		/// <summary>
		/// Returns either name or identifier of the system processor.
		/// </summary>
		public override string ToString()
		{
			// May be null when neither the registry nor the environment supplied a value.
			return _name ?? _identifier;
		}
	}
}
