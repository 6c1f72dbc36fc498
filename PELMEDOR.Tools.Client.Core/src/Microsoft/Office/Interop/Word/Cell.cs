/*
 * Declares Word's table Cell COM interface. Range, the default member at DispId 0, holds the cell
 * content, and ColumnIndex gives the column used to find the matching template-row cell.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Microsoft.Office.Interop.Word
{
	[TypeIdentifier, Guid("0002094E-0000-0000-C000-000000000046"), ComImport, DefaultMember("Range")]
	public interface Cell
	{
		[DispId(0)]
		Range Range { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] get; }

		[DispId(5)]
		int ColumnIndex { [DispId(5), MethodImpl(MethodImplOptions.InternalCall)] get; }
	}
}
