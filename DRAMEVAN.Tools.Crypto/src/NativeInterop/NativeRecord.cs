/*
 * NativeRecord reserves a fixed 28-byte sequential layout with no managed fields; copying and
 * releasing one are delegated to Module1.bdp and Module1.bdq through raw pointers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace NativeInterop
{
	[StructLayout(LayoutKind.Sequential, Size = 28)]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[NativeCppClass]
	[UnsafeValueType]
	internal struct NativeRecord
	{
		[SpecialName]
		public unsafe static void CopyValue(NativeRecord* i, NativeRecord* p)
		{
			Module1.bdp(i, p);
		}

		[SpecialName]
		public unsafe static void ReleaseValue(NativeRecord* i)
		{
			Module1.bdq(i);
		}
	}
}
