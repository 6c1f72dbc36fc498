/*
 * Declares Excel's Application COM interface for type equivalence by GUID, giving the Workbooks
 * collection and the string default member read through DispId 0.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Microsoft.Office.Interop.Excel
{
	[ComImport, DefaultMember("_Default"), TypeIdentifier, Guid("000208D5-0000-0000-C000-000000000046")]
	public interface _Application
	{
		[DispId(0x23c)]
		Workbooks Workbooks { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x23c)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(0)]
		string _Default { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
	}
}
