// Stand-in for DevExpress.XtraEditors.GridLookUpEdit (DevExpress WinForms), written from the callers:
// a popup editor whose drop-down is a grid (Properties.View over Properties.DataSource); picking a
// row makes its ValueMember value (or the row itself) the editor's value.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemGridLookUpEdit : RepositoryItemPopupBase
    {
        GridView view;
        GridControl grid;
        object dataSource;
        string displayMember = string.Empty, valueMember = string.Empty;

        public override string EditorTypeName => "GridLookUpEdit";

        /// <summary>The grid view shown in the drop-down (it lives in its own grid control).</summary>
        public GridView View
        {
            get { if (view == null) View = new GridView(); return view; }
            set
            {
                view = value;
                if (view == null) return;
                if (grid == null) grid = new GridControl { Dock = DockStyle.Fill };
                grid.MainView = view;
                grid.DataSource = dataSource;
            }
        }
        internal GridControl Grid { get { var v = View; return grid; } }
        public object DataSource { get => dataSource; set { dataSource = value; if (grid != null) grid.DataSource = value; OnPropertiesChanged(); } }
        public string DisplayMember { get => displayMember; set { displayMember = value ?? string.Empty; OnPropertiesChanged(); } }
        public string ValueMember { get => valueMember; set { valueMember = value ?? string.Empty; OnPropertiesChanged(); } }
        /// <summary>
        /// ShowFooter and ImmediatePopup are only stored, and nothing in this stub reads them. In
        /// DevExpress, ShowFooter shows the drop-down's footer and ImmediatePopup opens the
        /// drop-down as soon as a character is typed.
        /// </summary>
        public bool ShowFooter { get; set; } = true;
        public bool ImmediatePopup { get; set; }

        /// <summary>The list the rows come from.</summary>
        internal IList List => dataSource as IList ?? (dataSource as IListSource)?.GetList();

        internal static object GetMember(object row, string member)
        {
            if (row == null || string.IsNullOrEmpty(member)) return row;
            var pd = TypeDescriptor.GetProperties(row).Find(member, true);
            return pd != null ? pd.GetValue(row) : null;
        }

        /// <summary>The row whose value is the given one.</summary>
        public object GetRowByKeyValue(object value)
        {
            if (value == null) return null;
            var list = List;
            if (list == null) return string.IsNullOrEmpty(valueMember) ? value : null;
            foreach (var row in list) if (Equals(GetMember(row, valueMember), value) || Equals(row, value)) return row;
            return string.IsNullOrEmpty(valueMember) ? value : null;
        }

        public override string GetDisplayText(DevExpress.Utils.FormatInfo format, object editValue)
        {
            var row = GetRowByKeyValue(editValue);
            string text = row == null ? NullText : Convert.ToString(string.IsNullOrEmpty(displayMember) ? row : GetMember(row, displayMember));
            return RaiseCustomDisplayText(editValue, text);
        }
    }
}

namespace DevExpress.XtraEditors.Popup
{
    /// <summary>The drop-down of a grid look-up: its grid; a click on a row picks it.</summary>
    public class PopupGridLookUpEditForm : PopupBaseForm
    {
        public PopupGridLookUpEditForm(GridLookUpEdit ownerEdit) : base(ownerEdit) { }
        public new GridLookUpEdit OwnerEdit => (GridLookUpEdit)base.OwnerEdit;
        GridView View => OwnerEdit.Properties.View;

        public override void ShowPopupForm()
        {
            var grid = OwnerEdit.Properties.Grid;
            if (grid.Parent != this)
            {
                grid.Parent?.Controls.Remove(grid);
                grid.Dock = DockStyle.Fill;
                Controls.Add(grid);
                View.Click += (s, e) => OwnerEdit.ClosePopup();
            }
            if (grid.DataSource != OwnerEdit.Properties.DataSource) grid.DataSource = OwnerEdit.Properties.DataSource;
            FocusValueRow();
        }
        public override void OnPopupShown() => FocusValueRow();

        void FocusValueRow()
        {
            var row = OwnerEdit.GetSelectedDataRow();
            for (int i = 0; i < View.RowCount; i++) if (Equals(View.GetRow(i), row)) { View.FocusedRowHandle = i; break; }
        }

        public override object ResultValue
        {
            get
            {
                var row = View.GetFocusedRow();
                return row == null ? OwnerEdit.EditValue : RepositoryItemGridLookUpEdit.GetMember(row, OwnerEdit.Properties.ValueMember);
            }
        }
        /// <summary>
        /// The drop-down is always as wide as the editor and 200 pixels high. DevExpress sizes it
        /// from the repository item's popup size settings, such as PopupFormSize.
        /// </summary>
        public override Size CalcFormSize() => new Size(OwnerEdit.Width, 200);
        public override void ProcessKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down && View.FocusedRowHandle < View.RowCount - 1) { View.FocusedRowHandle++; e.Handled = true; }
            else if (e.KeyCode == Keys.Up && View.FocusedRowHandle > 0) { View.FocusedRowHandle--; e.Handled = true; }
        }
    }
}

namespace DevExpress.XtraEditors
{
    public class GridLookUpEdit : PopupBaseEdit
    {
        public GridLookUpEdit() { Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor; }
        public override string EditorTypeName => "GridLookUpEdit";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemGridLookUpEdit Properties => (RepositoryItemGridLookUpEdit)base.Properties;
        protected override PopupBaseForm CreatePopupForm() => new PopupGridLookUpEditForm(this);
        /// <summary>The data row of the current value.</summary>
        public object GetSelectedDataRow() => Properties.GetRowByKeyValue(EditValue);
    }
}
