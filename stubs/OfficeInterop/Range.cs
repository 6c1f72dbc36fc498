// Stand-in for Excel's COM interop assembly (Microsoft.Office.Interop.Excel): Range and its Font, Interior and
// Borders, written onto a ClosedXML worksheet. Only the members the desk calls.
using System;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Range
    {
        readonly Worksheet _sheet;
        internal readonly int Row1, Column1, Row2, Column2;

        internal Range(Worksheet sheet, int row1, int column1, int row2, int column2)
        {
            _sheet = sheet;
            Row1 = row1;
            Column1 = column1;
            Row2 = row2;
            Column2 = column2;
        }

        IXLWorksheet Sheet => _sheet.Sheet;

        internal IXLRange Cells => Sheet.Range(Row1, Column1, Row2, Column2);

        /// <summary>The whole sheet's style for Worksheet.Cells, else the cells' style.</summary>
        internal IXLStyle Style => Row1 == 1 && Column1 == 1 && Row2 == XLHelper.MaxRowNumber && Column2 == XLHelper.MaxColumnNumber ? Sheet.Style : Cells.Style;

        /// <summary>Every cell of the range takes the value (text, number, date, bool; null clears).</summary>
        public object Value
        {
            set { Cells.Value = XLCellValue.FromObject(value); }
        }

        /// <summary>The block around the range bounded by empty rows and columns (diagonal neighbours count).</summary>
        public Range CurrentRegion
        {
            get
            {
                int r1 = Row1, c1 = Column1, r2 = Row2, c2 = Column2;
                for (var grown = true; grown;)
                {
                    grown = false;
                    int left = Math.Max(1, c1 - 1), right = Math.Min(XLHelper.MaxColumnNumber, c2 + 1);
                    if (r1 > 1 && Used(r1 - 1, left, r1 - 1, right)) { r1--; grown = true; }
                    if (r2 < XLHelper.MaxRowNumber && Used(r2 + 1, left, r2 + 1, right)) { r2++; grown = true; }
                    int top = Math.Max(1, r1 - 1), bottom = Math.Min(XLHelper.MaxRowNumber, r2 + 1);
                    if (c1 > 1 && Used(top, c1 - 1, bottom, c1 - 1)) { c1--; grown = true; }
                    if (c2 < XLHelper.MaxColumnNumber && Used(top, c2 + 1, bottom, c2 + 1)) { c2++; grown = true; }
                }
                return new Range(_sheet, r1, c1, r2, c2);
            }
        }

        bool Used(int row1, int column1, int row2, int column2) =>
            Sheet.Range(row1, column1, row2, column2).CellsUsed(XLCellsUsedOptions.Contents).Any();

        public Range EntireColumn => new Range(_sheet, 1, Column1, XLHelper.MaxRowNumber, Column2);

        /// <summary>Fits the width of the range's columns to their contents.</summary>
        public void AutoFit()
        {
            Sheet.Columns(Column1, Column2).AdjustToContents();
        }

        public object ColumnWidth
        {
            set { Sheet.Columns(Column1, Column2).Width = Convert.ToDouble(value); }
        }

        /// <summary>Merges the range into one cell; a single cell stays as it is.</summary>
        public void Merge(object Across = null)
        {
            if (Row1 != Row2 || Column1 != Column2)
                Cells.Merge();
        }

        public object HorizontalAlignment
        {
            set { Style.Alignment.Horizontal = (XlHAlign)value == XlHAlign.xlHAlignCenter ? XLAlignmentHorizontalValues.Center : XLAlignmentHorizontalValues.General; }
        }

        public object VerticalAlignment
        {
            set { Style.Alignment.Vertical = (XlVAlign)value == XlVAlign.xlVAlignCenter ? XLAlignmentVerticalValues.Center : XLAlignmentVerticalValues.Bottom; }
        }

        public Font Font => new Font(this);

        public Interior Interior => new Interior(this);

        public Borders Borders => new Borders(this);

        internal Range Part(int row1, int column1, int row2, int column2) => new Range(_sheet, row1, column1, row2, column2);
    }

    public class Font
    {
        readonly Range _range;

        internal Font(Range range)
        {
            _range = range;
        }

        public object Bold
        {
            set { _range.Style.Font.Bold = Convert.ToBoolean(value); }
        }

        public object Size
        {
            set { _range.Style.Font.FontSize = Convert.ToDouble(value); }
        }
    }

    public class Interior
    {
        readonly Range _range;

        internal Interior(Range range)
        {
            _range = range;
        }

        /// <summary>A colour of Excel's default 56-colour palette; ColorIndex n is the file's indexed colour n + 7.</summary>
        public object ColorIndex
        {
            set { _range.Style.Fill.BackgroundColor = XLColor.FromIndex(Convert.ToInt32(value) + 7); }
        }
    }

    public class Borders
    {
        readonly Range _range;

        internal Borders(Range range)
        {
            _range = range;
        }

        /// <summary>A line style for every edge of every cell of the range (inside lines included).</summary>
        public object LineStyle
        {
            set
            {
                var style = (XlLineStyle)value == XlLineStyle.xlContinuous ? XLBorderStyleValues.Thin : XLBorderStyleValues.None;
                _range.Style.Border.OutsideBorder = style;
                _range.Style.Border.InsideBorder = style;
            }
        }

        public Border this[XlBordersIndex Index] => new Border(_range, Index);
    }

    /// <summary>One outer edge of a range.</summary>
    public class Border
    {
        readonly Range _range;
        readonly XlBordersIndex _index;

        internal Border(Range range, XlBordersIndex index)
        {
            _range = range;
            _index = index;
        }

        public object Weight
        {
            set
            {
                var style = (XlBorderWeight)value == XlBorderWeight.xlMedium ? XLBorderStyleValues.Medium : XLBorderStyleValues.Thin;
                var r = _range;
                switch (_index)
                {
                    case XlBordersIndex.xlEdgeLeft: r.Part(r.Row1, r.Column1, r.Row2, r.Column1).Style.Border.LeftBorder = style; break;
                    case XlBordersIndex.xlEdgeRight: r.Part(r.Row1, r.Column2, r.Row2, r.Column2).Style.Border.RightBorder = style; break;
                    case XlBordersIndex.xlEdgeTop: r.Part(r.Row1, r.Column1, r.Row1, r.Column2).Style.Border.TopBorder = style; break;
                    case XlBordersIndex.xlEdgeBottom: r.Part(r.Row2, r.Column1, r.Row2, r.Column2).Style.Border.BottomBorder = style; break;
                }
            }
        }
    }
}
