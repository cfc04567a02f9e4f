/*
 * Declares a COM logging interface that .NET code calls through a runtime-callable wrapper, with
 * no managed bodies behind any member. Plain messages go to Notification, Warning or Error, and
 * typed entries with a facility go through Write. Enabled and LastMessages only read state, while
 * DebugWindowVisible can also be set. TypeIdentifier lets this embedded copy count as the same
 * type as a type with this GUID declared in another assembly.
 */
using System;



using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using ccTalkLib;
using IO_SPORT_LIB;
using IO_SPORT_TYPE;
using whCcTalkCommunication;

namespace GarmeVanRuntimeLib
{
	[ComImport]
	[TypeIdentifier]
	[Guid("499132BE-9C11-4BFA-AFF1-7020189416C1")]
	[TypeLibType(4160)]
	public interface ILogfile2 : ILogfile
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
			// The getter returns a raw IDispatch pointer as object, so callers must use its
			// members late-bound.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
			[DispId(8)]
			get;
		}
	}
}
