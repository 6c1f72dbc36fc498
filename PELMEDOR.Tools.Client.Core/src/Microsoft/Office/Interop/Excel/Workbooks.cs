/*
 * Declares the subset of Excel's Workbooks COM interface used here, linked to Excel's own type by
 * GUID through TypeIdentifier type equivalence. The collection is enumerable, and each call
 * reaches Excel by its DispId.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
	[TypeIdentifier, DefaultMember("_Default"), Guid("000208DB-0000-0000-C000-000000000046"), ComImport]
	public interface Workbooks : IEnumerable
	{
		/// <summary>
		/// Opens a workbook file, and every parameter after Filename is an optional VARIANT.
		/// LCIDConversion(15) adds the locale ID as the unmanaged argument at index 15, just after
		/// the fifteen declared parameters (Filename plus fourteen optionals).
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), LCIDConversion(15), DispId(0x783)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Workbook Open([In, MarshalAs(UnmanagedType.BStr)] string Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object UpdateLinks, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnly, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Format, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password, [In, Optional, MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In, Optional, MarshalAs(UnmanagedType.Struct)] object IgnoreReadOnlyRecommended, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Origin, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Delimiter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Editable, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Notify, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Converter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object AddToMru, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Local, [In, Optional, MarshalAs(UnmanagedType.Struct)] object CorruptLoad);
	}
}
