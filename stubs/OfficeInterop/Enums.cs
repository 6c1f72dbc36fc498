// Stand-in for Excel's COM interop assembly (Microsoft.Office.Interop.Excel): the Xl* constants the desk
// names, with Excel's values.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat
    {
        xlWorkbookNormal = -4143
    }

    public enum XlSaveAsAccessMode
    {
        xlExclusive = 3
    }

    public enum XlHAlign
    {
        xlHAlignCenter = -4108
    }

    public enum XlVAlign
    {
        xlVAlignCenter = -4108
    }

    public enum XlLineStyle
    {
        xlContinuous = 1
    }

    public enum XlBorderWeight
    {
        xlMedium = -4138
    }

    public enum XlBordersIndex
    {
        xlEdgeLeft = 7,
        xlEdgeTop = 8,
        xlEdgeBottom = 9,
        xlEdgeRight = 10
    }
}
