/*
 * Declares Word's Bookmarks collection for foreach use. GetEnumerator at DispId -4 returns the COM
 * enumerator, which EnumeratorToEnumVariantMarshaler wraps as a .NET IEnumerator, and new hides
 * the inherited IEnumerable method.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections;

namespace Microsoft.Office.Interop.Word
{
	[DefaultMember("Item"), TypeIdentifier, Guid("00020967-0000-0000-C000-000000000046"), ComImport]
	public interface Bookmarks : IEnumerable
	{
		[DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

	}
}
