/*
 * Declares Excel's application interface with just the Workbooks getter, which leads from the
 * running application to its workbook collection.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.InteropServices;

    [ComImport,
    Guid("000208D5-0000-0000-C000-000000000046"),
    TypeIdentifier,
    DefaultMember("_Default")]
    public interface _Application
    {
        Workbooks Workbooks
        {
            [DispId(0x23c)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
