/*
 * Exports a DevExpress grid view to an .xls file, then reopens the file with Syncfusion XlsIO to
 * merge vertical runs of equal cells. ExportData writes the sheet with the grid's cell merging
 * off, so each row carries its own value. MergeExcelFile counts the header rows (one column header
 * row plus band rows for a BandedGridViewEx) and passes the data row range and mergeable columns
 * to _MergeExcelFile. Merging reads the exported values, so the export must run first on the same
 * file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using Syncfusion.XlsIO;
using DevExpress.XtraGrid.Views.Base;
using PELMEDOR.Tools.Client.CoreForms.Controls;
using DevExpress.XtraGrid.Views.BandedGrid;
using System.Drawing;

namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    public class ExcelHelpers
    {
        /// <summary>
        /// Border colour for each merged block when no colour is passed.
        /// </summary>
        public static readonly Color DefaultExcelBorderColor = Color.FromArgb(169, 169, 169); //DarkGray

        public static void ExportData(GridView gv, string filename)
        {
            _ExportData(gv, filename);
        }

        private static void _ExportData(GridView gv, string filename)
        {
            try
            {
                // BeginUpdate/EndUpdate keep the view from redrawing between switching merging off
                // and back on, and the finally block restores both even if the export throws.
                gv.BeginUpdate();
                gv.OptionsView.AllowCellMerge = false;
                gv.ExportToXls(filename, new XlsExportOptions(TextExportMode.Value, true));
            }
            finally
            {
                gv.OptionsView.AllowCellMerge = true;
                gv.EndUpdate();
            }
        }

        public static void MergeExcelFile(GridView gv, string filename)
        {
            // Collects the visible index of each visible column whose merge setting is not
            // explicitly False, so Default counts as mergeable.
            var columnsForMerging = new List<int>();
            foreach (DevExpress.XtraGrid.Columns.GridColumn column in gv.VisibleColumns)
            {
                if (column.OptionsColumn.AllowMerge != DevExpress.Utils.DefaultBoolean.False)
                {
                    columnsForMerging.Add(column.VisibleIndex);
                }
            }
            var excelHeaderRowCount = 1;
            var bandedGridView = gv as BandedGridViewEx;
            if (bandedGridView != null)
            {
                excelHeaderRowCount += _GetBandLevelCount(null, bandedGridView.Bands);
            }
            // Data starts on the row after the headers: 3 header rows and 10 grid rows give data
            // rows 4 through 13.
            _MergeExcelFile(filename, excelHeaderRowCount + 1, gv.RowCount + excelHeaderRowCount, gv.VisibleColumns.Count, columnsForMerging);
        }        

        private static int _GetBandLevelCount(GridBandCollection bands)
        {
            if (bands.Count == 0) return 0;
            var level = 0;
            foreach (GridBand band in bands)
            {
                level = Math.Max(level, _GetBandLevelCount(band, band.Children));
            }
            return level+1;
        }

        /// <summary>
        /// Returns one more than the BandLevel of the deepest leaf band, which is the number of
        /// band header rows. Top bands with one layer of child bands give a leaf level of 1 and a
        /// result of 2, and an empty collection under a null parent gives 0.
        /// </summary>
        private static int _GetBandLevelCount(GridBand parentBand, GridBandCollection bands)
        {
            if (bands.Count == 0) return (parentBand != null) ? (parentBand.BandLevel + 1) : 0;
            var level = 0;
            foreach (GridBand band in bands)
            {
                level = Math.Max(level, _GetBandLevelCount(band, band.Children));
            }
            return level;
        }

        private static void _MergeExcelFile(string filename, int startRowNumber, int maxRowNumber, int columnCount, List<int> columnsForMerging, Color? borderColor = null)
        {
            using (ExcelEngine excelEngine = new ExcelEngine()) 						
            {
                IWorkbook workbook = null;
                try
                {
                    workbook = excelEngine.Excel.Workbooks.Open(filename);
                    IWorksheet worksheet = workbook.Worksheets[0];
                    for (var j = 1; j <= columnCount; j++)
                    {
                        // Excel columns are 1-based while visible indexes are 0-based, hence j-1.
                        if (columnsForMerging.Contains(j-1))
                        {
                            string prevValue = worksheet.Range[startRowNumber, j].Value;
                            int firstRow = startRowNumber;
                            int valCount = 1;
                            // Each cell is compared with the current run's value, and a run is
                            // merged when a different value ends it. At the last row an equal
                            // value extends the run instead of continuing, so the run is still
                            // merged. For example, A, A, B in rows 4-6 merges rows 4-5 and leaves
                            // row 6 alone.
                            for (var i = startRowNumber+1; i <= maxRowNumber; i++)
                            {
                                string val = worksheet.Range[i, j].Value;
                                if (prevValue == val)
                                {
                                    valCount++;
                                    if (i < maxRowNumber) continue;
                                }
                                if (valCount > 1)
                                {
                                    _MergeRange(worksheet, firstRow, firstRow + valCount - 1, j, borderColor);
                                }
                                prevValue = val;
                                firstRow = i;
                                valCount = 1;
                            }
                        }
                    }
                }
                finally
                {
                    // The workbook is saved even if merging stopped partway, and the not-saved
                    // check on disposal is turned off.
                    if (workbook != null)
                    {
                        workbook.Save();
                    }
                    excelEngine.ThrowNotSavedOnDestroy = false;
                }
            }            
        }

        private static void _MergeRange(IWorksheet ws, int firstRow, int rowNumber, int columnNumber, Color? borderColor)
        {
            // Builds a one-column block from firstRow to rowNumber, centres its text vertically
            // and draws a thin outline around it.
            IRange range = ws.Range[firstRow, columnNumber, rowNumber, columnNumber];
            range.Merge(true);
            range.CellStyle.VerticalAlignment = ExcelVAlign.VAlignCenter;
            range.BorderAround(ExcelLineStyle.Thin, borderColor.HasValue ? borderColor.Value : DefaultExcelBorderColor);            
        }        
    }
}
