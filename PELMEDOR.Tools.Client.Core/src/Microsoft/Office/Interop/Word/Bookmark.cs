/*
 * Declares Word's Bookmark COM interface. Name is the default member at DispId 0, and Range gives
 * the marked content, where the print-form helper looks for template tables.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Microsoft.Office.Interop.Word
{
	[DefaultMember("Name"), Guid("00020968-0000-0000-C000-000000000046"), TypeIdentifier, ComImport]
	public interface Bookmark
	{
		[DispId(0)]
		string Name { [DispId(0), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

		[DispId(1)]
		Range Range { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }
	}
}
