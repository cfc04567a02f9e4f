/*
 * Extends the logging interface with a read-only FileName. Members one to eight are declared again
 * in the same order and with the same DispIds as in ILogfile2. .NET interface inheritance does not
 * carry COM slots, so the runtime lays out the vtable only from what this interface lists itself.
 * Moving or dropping one of these members would make calls reach the wrong native slot.
 */
using System;



using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using ccTalkLib;
using IO_SPORT_LIB;
using GarmeVanRuntimeLib;

namespace GarmeVanRuntimeLib
{
	[ComImport]
	[TypeLibType(4160)]
	[TypeIdentifier]
	[Guid("BFAC3457-0C59-4832-BEDE-DF2D63C45084")]
	public interface ILogfile3 : ILogfile2, ILogfile
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		void Notification([In][MarshalAs(UnmanagedType.BStr)] string abs_Message);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		void Warning([In][MarshalAs(UnmanagedType.BStr)] string abs_Message);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		void Error([In][MarshalAs(UnmanagedType.BStr)] string abs_Message);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		void Email([In][MarshalAs(UnmanagedType.BStr)] string abs_Recipient);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		void Write([In] short aw_Type, [In] short aw_Level, [In][MarshalAs(UnmanagedType.BStr)] string abs_Facility, [In][MarshalAs(UnmanagedType.BStr)] string abs_Text, [In][MarshalAs(UnmanagedType.Struct)][Optional][DefaultParameterValue("")] ref object ak_Parameters_);

		[DispId(6)]
		bool Enabled
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(6)]
			get;
		}

		[DispId(7)]
		bool DebugWindowVisible
		{
			// DebugWindowVisible is the only property here with a setter, so it takes two slots,
			// the getter first and then the setter.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(7)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(7)]
			[param: In]
			set;
		}

		[DispId(8)]
		object LastMessages
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
			[DispId(8)]
			get;
		}

		/// <summary>
		/// FileName comes after every earlier member and takes the next slot, so any new member
		/// must go after it, never in between.
		/// </summary>
		[DispId(9)]
		string FileName
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(9)]
			get;
		}
	}
}
