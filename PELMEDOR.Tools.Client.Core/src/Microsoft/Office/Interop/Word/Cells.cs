/*
 * Declares Word's Cells collection. Enumeration goes through the DispId -4 enumerator wrapped by
 * the custom marshaler, and the DispId 0 indexer fetches one Cell by number, as the print-form
 * helper does with a ColumnIndex read from another row.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections;

namespace Microsoft.Office.Interop.Word
{
	[Guid("0002094A-0000-0000-C000-000000000046"), ComImport, TypeIdentifier]
	public interface Cells : IEnumerable
	{
		[DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		[DispId(0)]
		Cell this[[In] int Index] { [DispId(0), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

	}
}
