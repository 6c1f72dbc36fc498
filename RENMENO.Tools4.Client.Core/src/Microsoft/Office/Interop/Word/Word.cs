/*
 * Word interop declarations for a bookmark (its name and range), the enumerable bookmark
 * collection, and a table cell (its range and column index). TypeIdentifier ties each interface to
 * its COM type by GUID. DefaultMember names the member that is read when the object itself is used
 * as a value.
 */
namespace Microsoft.Office.Interop.Word
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.InteropServices;

    [ComImport,
    Guid("00020968-0000-0000-C000-000000000046"),
    TypeIdentifier,
    DefaultMember("Name")]
    public interface Bookmark
    {
        string Name
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        Range Range
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }


    [ComImport,
    Guid("00020967-0000-0000-C000-000000000046"),
    TypeIdentifier,
    DefaultMember("Item")]
    public interface Bookmarks : IEnumerable
    {
        /// <summary>
        /// Dispatch id -4 is the standard new-enumerator member. The custom marshaler wraps the
        /// returned IEnumVARIANT as an IEnumerator, which lets foreach walk the bookmarks.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    [ComImport,
    Guid("0002094E-0000-0000-C000-000000000046"),
    TypeIdentifier,
    DefaultMember("Range")]
    public interface Cell
    {
        Range Range
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        int ColumnIndex
        {
            [DispId(5)]
            get;
        }
    }
}
