/*
 * Adds columns to one GridView through a set of Add overloads that all end in the five-argument
 * Add, which creates the column, sets its caption, field name, name, visible index and editor, and
 * returns it. Overloads without a column name reuse the field name, and those without a visible
 * index pass -1. The format overloads set the display format after the column is created.
 */
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;

namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    public class GridColumnsHelper
    {
        private GridView _gv;
        public GridColumnsHelper(GridView gv)
        {
            _gv = gv;
        }

        /// <summary>
        /// An empty caption falls back to the column name, while a null caption throws on the
        /// Length check. A visibleIndex of -1, as the shorter overloads pass, leaves the column
        /// hidden in DevExpress grids.
        /// </summary>
        public GridColumn Add(string columnName, string fieldName, string caption, int visibleIndex, RepositoryItem edt)
        {            
            GridColumn column = _gv.Columns.Add();
            column.Caption = (caption.Length > 0) ? caption : columnName;
            column.FieldName = fieldName;
            column.Name = columnName;
            column.VisibleIndex = visibleIndex;
            column.ColumnEdit = edt;
            return column;
        }

        public GridColumn Add(string columnName, string fieldName, string caption, int visibleIndex)
        {
            return Add(columnName, fieldName, caption, visibleIndex, null);
        }

        public GridColumn Add(string fieldName, string caption, int visibleIndex)
        {
            return Add(fieldName, fieldName, caption, visibleIndex, null);
        }

        public GridColumn Add(string fieldName, string caption, int visibleIndex, RepositoryItem edt)
        {
            return Add(fieldName, fieldName, caption, visibleIndex, edt);
        }

        public GridColumn Add(string fieldName)
        {
            // The field name also serves as column name and caption.
            return Add(fieldName, fieldName, fieldName, -1);
        }

        public GridColumn Add(string fieldName, string caption)
        {
            return Add(fieldName, fieldName, caption, -1);
        }

        public GridColumn Add(string columnName, string fieldName, string caption)
        {
            return Add(columnName, fieldName, caption, -1);
        }

        /// <summary>
        /// The column is created first and only then gets its DisplayFormat type and string, so the
        /// format holds whether or not the column is shown.
        /// </summary>
        public GridColumn Add(string columnName, string fieldName, string caption, FormatType formatType, string formatString, int visibleIndex)
        {
            var column = Add(columnName, fieldName, caption, visibleIndex);
            column.DisplayFormat.FormatType = formatType;
            column.DisplayFormat.FormatString = formatString;
            return column;
        }

        public GridColumn Add(string fieldName, string caption, FormatType formatType, string formatString, int visibleIndex)
        {
            var column = Add(fieldName, fieldName, caption, visibleIndex);
            column.DisplayFormat.FormatType = formatType;
            column.DisplayFormat.FormatString = formatString;
            return column;
        }

        public GridColumn Add(string columnName, string fieldName, string caption, FormatType formatType, string formatString)
        {
            return Add(columnName, fieldName, caption, formatType, formatString, -1);
        }

        public GridColumn Add(string fieldName, string caption, FormatType formatType, string formatString)
        {
            return Add(fieldName, fieldName, caption, formatType, formatString, -1);
        }
    }
}
