/*
 * Six internal NativeCppClass value types, each with one SpecialName static method that takes two
 * pointers of its own type. Each method passes them, i then p, to its own Module1 method. None of
 * the structs holds fields or adds checks, so what each operation does to the pointed-to data is
 * decided entirely by that Module1 call.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace NativeInterop
{
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[NativeCppClass]
	internal struct NativeCopyOps
	{
		/// <summary>
		/// Neither pointer is checked before the call, so both must point to valid NativeCopyOps
		/// memory.
		/// </summary>
		[SpecialName]
		public unsafe static void CopyOperands(NativeCopyOps* i, NativeCopyOps* p)
		{
			Module1.ajb(i, p);
		}
	}
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[NativeCppClass]
	internal struct NativeMoveOps
	{
		[SpecialName]
		public unsafe static void MoveOperands(NativeMoveOps* i, NativeMoveOps* p)
		{
			Module1.ajm(i, p);
		}
	}
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[NativeCppClass]
	internal struct NativeAssignOps
	{
		[SpecialName]
		public unsafe static void AssignOperands(NativeAssignOps* i, NativeAssignOps* p)
		{
			Module1.ajn(i, p);
		}
	}
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct NativeSwapOps
	{
		[SpecialName]
		public unsafe static void SwapOperands(NativeSwapOps* i, NativeSwapOps* p)
		{
			Module1.axj(i, p);
		}
	}
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[NativeCppClass]
	internal struct NativeLinkOps
	{
		[SpecialName]
		public unsafe static void LinkOperands(NativeLinkOps* i, NativeLinkOps* p)
		{
			Module1.azk(i, p);
		}
	}
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct NativeBindOps
	{
		[SpecialName]
		public unsafe static void BindOperands(NativeBindOps* i, NativeBindOps* p)
		{
			Module1.azo(i, p);
		}
	}
}
