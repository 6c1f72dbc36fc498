/*
 * Declares Excel's Workbook COM interface with Close and Save. LCIDConversion puts the locale ID
 * after the declared arguments: at index 3 for Close's three parameters and at index 0 for Save.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Microsoft.Office.Interop.Excel
{
	[TypeIdentifier, ComImport, Guid("000208DA-0000-0000-C000-000000000046")]
	public interface _Workbook
	{
		[LCIDConversion(3), DispId(0x115), MethodImpl(MethodImplOptions.InternalCall)]
		void Close([In, Optional, MarshalAs(UnmanagedType.Struct)] object SaveChanges, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object RouteWorkbook);

		[DispId(0x11b), MethodImpl(MethodImplOptions.InternalCall), LCIDConversion(0)]
		void Save();

	}
}
