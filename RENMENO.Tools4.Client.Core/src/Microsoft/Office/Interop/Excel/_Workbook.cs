/*
 * Declares the workbook calls used to close and save an open workbook.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    
    [ComImport,
    Guid("000208DA-0000-0000-C000-000000000046"),
    TypeIdentifier]
    public interface _Workbook
    {
        /// <summary>
        /// The three parameters take positions 0 to 2, so the locale identifier goes fourth. All
        /// three are optional VARIANTs.
        /// </summary>
        [DispId(0x115), LCIDConversion(3)]
        void Close([In][Optional][MarshalAs(UnmanagedType.Struct)]object SaveChanges,
                   [In][Optional][MarshalAs(UnmanagedType.Struct)]object Filename,
                   [In][Optional][MarshalAs(UnmanagedType.Struct)]object RouteWorkbook);
        [DispId(0x11b), LCIDConversion(0)]
        void Save();
    }
}
