/*
 * COM interop declaration for Excel's workbook collection. It is an enumerable interface whose
 * Open method returns a Workbook. TypeIdentifier matches this local interface by GUID to the same
 * COM type, so the object returned by the Workbooks property of _Application can be used through
 * it.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.InteropServices;



    [ComImport,
    Guid("000208DB-0000-0000-C000-000000000046"),
    TypeIdentifier,
    DefaultMember("_Default")]
    public interface Workbooks : IEnumerable
    {
        /// <summary>
        /// There are fifteen parameters at positions 0 to 14, so LCIDConversion(15) puts the locale
        /// identifier after CorruptLoad. Each optional argument travels as a VARIANT, and any
        /// argument left out in C# is passed as missing.
        /// </summary>
        [DispId(0x783), LCIDConversion(15)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Open([In][MarshalAs(UnmanagedType.BStr)] string Filename,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object UpdateLinks,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object ReadOnly,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object Format,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object Password,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object WriteResPassword,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object IgnoreReadOnlyRecommended,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object Origin,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object Delimiter,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object Editable,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object Notify,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object Converter,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object AddToMru,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object Local,
                      [In][Optional][MarshalAs(UnmanagedType.Struct)]object CorruptLoad);
    }
}
