// Stand-in for DevExpress.XtraEditors popup editors (DevExpress WinForms), written from the callers:
// a button edit whose drop-down (a PopupBaseForm hosted in a WinForms ToolStripDropDown) shows a
// list, a calendar or a container panel.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Popup
{
    /// <summary>The content of an editor's drop-down.</summary>
    public class PopupBaseForm : Control
    {
        /// <summary>
        /// This stub makes the drop-down content a plain Control laid in a ToolStripDropDown,
        /// whereas DevExpress PopupBaseForm is a top-level form of its own.
        /// </summary>
        public PopupBaseForm(PopupBaseEdit ownerEdit)
        {
            OwnerEdit = ownerEdit;
            BackColor = SystemColors.Window;
            Font = ownerEdit?.Font;
        }
        public PopupBaseEdit OwnerEdit { get; }
        /// <summary>The value the drop-down offers when it closes.</summary>
        public virtual object ResultValue => OwnerEdit?.EditValue;
        /// <summary>Prepares the content before the drop-down opens.</summary>
        public virtual void ShowPopupForm() { }
        /// <summary>Called once the drop-down is on screen.</summary>
        public virtual void OnPopupShown() { }
        /// <summary>The size the content wants.</summary>
        public virtual Size CalcFormSize() => new Size(OwnerEdit?.Width ?? 150, 150);
        /// <summary>Keys typed in the editor while the drop-down is open.</summary>
        public virtual void ProcessKeyDown(KeyEventArgs e) { }
    }

    /// <summary>The drop-down of a combo box: a list of its items.</summary>
    public class PopupListBoxForm : PopupBaseForm
    {
        public PopupListBoxForm(ComboBoxEdit ownerEdit) : base(ownerEdit)
        {
            ListBox = CreateListBox();
            ListBox.Dock = DockStyle.Fill;
            ListBox.BorderStyle = BorderStyles.NoBorder;
            Controls.Add(ListBox);
        }
        public new ComboBoxEdit OwnerEdit => (ComboBoxEdit)base.OwnerEdit;
        public PopupListBox ListBox { get; }
        protected virtual PopupListBox CreateListBox() => new PopupListBox(this);

        public override object ResultValue => ListBox.SelectedIndex >= 0 ? OwnerEdit.Properties.Items[ListBox.SelectedIndex] : OwnerEdit.EditValue;
        public override void ShowPopupForm()
        {
            ListBox.Font = OwnerEdit.Properties.AppearanceDropDown.Options.UseFont ? OwnerEdit.Properties.AppearanceDropDown.Font : OwnerEdit.Font;
            ListBox.RefreshItems();
            ListBox.SelectedIndex = OwnerEdit.SelectedIndex;
        }
        public override Size CalcFormSize()
        {
            int rows = Math.Max(1, Math.Min(OwnerEdit.Properties.Items.Count, OwnerEdit.Properties.DropDownRows));
            return new Size(OwnerEdit.Width, rows * ListBox.ItemHeight + 2);
        }
        public override void ProcessKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down && ListBox.SelectedIndex < ListBox.ItemCount - 1) { ListBox.SelectedIndex++; e.Handled = true; }
            else if (e.KeyCode == Keys.Up && ListBox.SelectedIndex > 0) { ListBox.SelectedIndex--; e.Handled = true; }
        }
    }

    /// <summary>The list of a combo box drop-down; a click picks the item and closes it.</summary>
    public class PopupListBox : BaseListBoxControl
    {
        public PopupListBox(PopupListBoxForm ownerForm) { OwnerForm = ownerForm; SetStyle(ControlStyles.Selectable, false); }
        public PopupListBoxForm OwnerForm { get; }
        public override int ItemCount => OwnerForm?.OwnerEdit.Properties.Items.Count ?? 0;
        public override object GetItem(int index) => OwnerForm.OwnerEdit.Properties.Items[index];
        public override string GetItemText(int index) => OwnerForm.OwnerEdit.Properties.GetDisplayText(GetItem(index));
        internal void RefreshItems() => OnItemsChanged();
        protected override BaseStyleControlViewInfo CreateViewInfo() => new PopupListBoxViewInfo(this);
        protected override void OnItemClick(int index, MouseEventArgs e) => OwnerForm.OwnerEdit.ClosePopup();
    }

    /// <summary>The drop-down of a date editor: a month calendar.</summary>
    public class PopupDateEditForm : PopupBaseForm
    {
        /// <summary>
        /// The drop-down here is a WinForms MonthCalendar with one date per pick, unlike DevExpress
        /// DateEdit, which shows its own calendar control.
        /// </summary>
        readonly MonthCalendar calendar = new MonthCalendar { MaxSelectionCount = 1 };
        public PopupDateEditForm(DateEdit ownerEdit) : base(ownerEdit)
        {
            calendar.Location = Point.Empty;
            calendar.DateSelected += (s, e) => OwnerEdit.ClosePopup();
            Controls.Add(calendar);
        }
        public new DateEdit OwnerEdit => (DateEdit)base.OwnerEdit;
        public override object ResultValue => calendar.SelectionStart.Date + (OwnerEdit.EditValue is DateTime d ? d.TimeOfDay : TimeSpan.Zero);
        public override void ShowPopupForm()
        {
            var p = OwnerEdit.Properties;
            if (p.MinValue != DateTime.MinValue) calendar.MinDate = p.MinValue;
            if (p.MaxValue != DateTime.MinValue && p.MaxValue > p.MinValue) calendar.MaxDate = p.MaxValue;
            var d = OwnerEdit.EditValue is DateTime v ? v : DateTime.Today;
            if (d >= calendar.MinDate && d <= calendar.MaxDate) calendar.SetDate(d);
        }
        public override Size CalcFormSize() => calendar.Size;
    }

    /// <summary>The drop-down of a popup container edit: its PopupControl panel.</summary>
    public class PopupContainerForm : PopupBaseForm
    {
        public PopupContainerForm(PopupContainerEdit ownerEdit) : base(ownerEdit) { }
        public new PopupContainerEdit OwnerEdit => (PopupContainerEdit)base.OwnerEdit;
        public override void ShowPopupForm()
        {
            var panel = OwnerEdit.Properties.PopupControl;
            if (panel == null || panel.Parent == this) return;
            panel.Parent?.Controls.Remove(panel);
            panel.Dock = DockStyle.Fill;
            panel.Visible = true;
            Controls.Add(panel);
        }
        public override Size CalcFormSize() => OwnerEdit.Properties.PopupControl?.Size ?? base.CalcFormSize();
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class PopupListBoxViewInfo : BaseListBoxViewInfo
    {
        public PopupListBoxViewInfo(PopupListBox owner) : base(owner) { }
        public new PopupListBox OwnerControl => (PopupListBox)base.OwnerControl;
    }

    public class ComboBoxViewInfo : BaseStyleControlViewInfo
    {
        public ComboBoxViewInfo(BaseStyleControl owner) : base(owner) { }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>Painter kind a registered editor names (the editors draw themselves here).</summary>
    public class BaseEditPainter { }
    public class TextEditPainter : BaseEditPainter { }
    public class ButtonEditPainter : TextEditPainter { }
}

namespace DevExpress.XtraEditors
{
    /// <summary>A button edit with a drop-down.</summary>
    public class PopupBaseEdit : ButtonEdit
    {
        ToolStripDropDown dropDown;
        PopupBaseForm popupForm;
        bool closing;

        public override string EditorTypeName => "PopupBaseEdit";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemPopupBase Properties => (RepositoryItemPopupBase)base.Properties;

        public event CloseUpEventHandler CloseUp { add => Properties.CloseUp += value; remove => Properties.CloseUp -= value; }
        public event CancelEventHandler QueryPopUp { add => Properties.QueryPopUp += value; remove => Properties.QueryPopUp -= value; }
        public event EventHandler Popup { add => Properties.Popup += value; remove => Properties.Popup -= value; }

        public bool IsPopupOpen => dropDown != null && dropDown.Visible;
        protected virtual PopupBaseForm CreatePopupForm() => null;
        public PopupBaseForm PopupForm => popupForm;

        /// <summary>Opens the drop-down unless QueryPopUp cancels it.</summary>
        public virtual void ShowPopup()
        {
            if (IsPopupOpen || Properties.ReadOnly || !Enabled) return;
            var query = new CancelEventArgs();
            Properties.RaiseQueryPopUp(this, query);
            if (query.Cancel) return;
            if (popupForm == null) popupForm = CreatePopupForm();
            if (popupForm == null) return;
            popupForm.ShowPopupForm();
            var size = Properties.PopupFormSize;
            var wanted = popupForm.CalcFormSize();
            if (size.Width <= 0) size.Width = Math.Max(Width, wanted.Width);
            if (size.Height <= 0) size.Height = wanted.Height;
            popupForm.Size = size;
            if (dropDown == null)
            {
                dropDown = new ToolStripDropDown { AutoSize = false, Padding = Padding.Empty, Margin = Padding.Empty, DropShadowEnabled = false };
                dropDown.Closed += DropDown_Closed;
            }
            dropDown.Items.Clear();
            var host = new ToolStripControlHost(popupForm) { AutoSize = false, Padding = Padding.Empty, Margin = Padding.Empty, Size = size };
            dropDown.Items.Add(host);
            dropDown.Size = new Size(size.Width + 2, size.Height + 2);
            dropDown.Show(this, new Point(0, Height));
            popupForm.OnPopupShown();
            Properties.RaisePopup(this);
        }

        /// <summary>Closes the drop-down, taking its value.</summary>
        public void ClosePopup() => Close(PopupCloseMode.Normal, true);
        /// <summary>Closes the drop-down, keeping the value.</summary>
        public void CancelPopup() => Close(PopupCloseMode.Cancel, false);

        void Close(PopupCloseMode mode, bool accept)
        {
            if (!IsPopupOpen) return;
            closing = true;
            try { dropDown.Close(); } finally { closing = false; }
            OnPopupClosed(mode, accept);
        }

        void DropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (!closing) OnPopupClosed(PopupCloseMode.Normal, e.CloseReason != ToolStripDropDownCloseReason.Keyboard);
        }

        /// <summary>Raises CloseUp; an accepted value becomes the editor's value.</summary>
        protected virtual void OnPopupClosed(PopupCloseMode mode, bool accept)
        {
            var e = new CloseUpEventArgs(popupForm?.ResultValue ?? EditValue, accept, mode);
            Properties.RaiseCloseUp(this, e);
            if (e.AcceptValue && AcceptsPopupValue) SetEditValue(e.Value, true);
            if (TextBox.CanFocus) TextBox.Focus();
        }
        protected virtual bool AcceptsPopupValue => true;

        protected override void OnButtonClick(EditorButton button)
        {
            base.OnButtonClick(button);
            if (button.Kind == ButtonPredefines.Combo || button.Kind == ButtonPredefines.DropDown || button.Kind == ButtonPredefines.Down && button.Index == 0)
            {
                if (IsPopupOpen) ClosePopup(); else ShowPopup();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            if (IsPopupOpen)
            {
                if (e.KeyCode == Keys.Enter) { ClosePopup(); e.Handled = true; }
                else if (e.KeyCode == Keys.Escape) { CancelPopup(); e.Handled = true; }
                else popupForm?.ProcessKeyDown(e);
            }
            else if (e.KeyCode == Keys.F4 || e.Alt && e.KeyCode == Keys.Down) { ShowPopup(); e.Handled = true; }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (Properties.TextEditStyle == TextEditStyles.DisableTextEditor && !IsPopupOpen) ShowPopup();
        }
    }

    /// <summary>A combo box: a text with a drop-down list of Properties.Items; the value is the chosen item.</summary>
    public class ComboBoxEdit : PopupBaseEdit
    {
        int selectedIndex = -1;
        public override string EditorTypeName => "ComboBoxEdit";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;
        public event EventHandler SelectedIndexChanged { add => Properties.SelectedIndexChanged += value; remove => Properties.SelectedIndexChanged -= value; }
        public event EventHandler SelectedValueChanged { add => Properties.SelectedValueChanged += value; remove => Properties.SelectedValueChanged -= value; }

        protected override PopupBaseForm CreatePopupForm() => new PopupListBoxForm(this);

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (value < -1 || value >= Properties.Items.Count) value = -1;
                EditValue = value >= 0 ? Properties.Items[value] : null;
            }
        }
        public object SelectedItem
        {
            get => selectedIndex >= 0 ? Properties.Items[selectedIndex] : null;
            set => EditValue = value;
        }

        protected override void OnEditValueChanged()
        {
            int index = FindIndex(EditValue);
            bool changed = index != selectedIndex;
            selectedIndex = index;
            base.OnEditValueChanged();
            if (changed) Properties.RaiseSelectedIndexChanged(this);
        }

        int FindIndex(object value)
        {
            var items = Properties.Items;
            for (int i = 0; i < items.Count; i++) if (Equals(items[i], value)) return i;
            if (value is string s) for (int i = 0; i < items.Count; i++) if (Properties.GetDisplayText(items[i]) == s) return i;
            return -1;
        }

        /// <summary>Typed text picks the item it names, else stays text.</summary>
        protected override void OnTextEdited(string text)
        {
            var items = Properties.Items;
            for (int i = 0; i < items.Count; i++) if (Properties.GetDisplayText(items[i]) == text) { SetEditValue(items[i], true, true); return; }
            SetEditValue(text, true, true);
        }

        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            int index = FindIndex(EditValue);
            if (index != selectedIndex) { selectedIndex = index; Properties.RaiseSelectedIndexChanged(this); }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || IsPopupOpen || Properties.ReadOnly) return;
            if (e.KeyCode == Keys.Down && selectedIndex < Properties.Items.Count - 1) { SetEditValue(Properties.Items[selectedIndex + 1], true); e.Handled = true; }
            else if (e.KeyCode == Keys.Up && selectedIndex > 0) { SetEditValue(Properties.Items[selectedIndex - 1], true); e.Handled = true; }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (Properties.CycleOnDblClick && Properties.TextEditStyle != TextEditStyles.Standard && Properties.Items.Count > 0 && !Properties.ReadOnly)
                SetEditValue(Properties.Items[(selectedIndex + 1) % Properties.Items.Count], true);
        }
    }

    /// <summary>A date editor: the value is a DateTime (or null); the drop-down is a month calendar.</summary>
    public class DateEdit : PopupBaseEdit
    {
        public override string EditorTypeName => "DateEdit";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemDateEdit Properties => (RepositoryItemDateEdit)base.Properties;
        public event EventHandler DateTimeChanged { add => Properties.DateTimeChanged += value; remove => Properties.DateTimeChanged -= value; }

        protected override PopupBaseForm CreatePopupForm() => new PopupDateEditForm(this);

        public DateTime DateTime
        {
            get => EditValue is DateTime d ? d : DateTime.MinValue;
            set => EditValue = value;
        }

        protected override object ConvertEditValue(object value)
        {
            if (value == null || value is DBNull) return null;
            if (value is DateTime d) return d == Properties.NullDate && d == DateTime.MinValue ? (object)null : d;
            if (value is string s) return DateTime.TryParse(s, out var parsed) ? (object)parsed : null;
            try { return Convert.ToDateTime(value); } catch { return null; }
        }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            Properties.RaiseDateTimeChanged(this);
        }

        /// <summary>Typed text becomes a date when the editor is left.</summary>
        protected override void OnTextEdited(string text) { }
        protected override void OnLeave(EventArgs e)
        {
            var text = TextBox.Text;
            if (string.IsNullOrWhiteSpace(text)) SetEditValue(null, true);
            else if (DateTime.TryParse(text, out var d)) SetEditValue(d, true);
            UpdateInnerFromValue();
            base.OnLeave(e);
        }
    }

    /// <summary>An editor whose drop-down is a PopupContainerControl.</summary>
    public class PopupContainerEdit : PopupBaseEdit
    {
        public override string EditorTypeName => "PopupContainerEdit";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemPopupContainerEdit Properties => (RepositoryItemPopupContainerEdit)base.Properties;
        protected override PopupBaseForm CreatePopupForm()
        {
            if (Properties.PopupControl != null) Properties.PopupControl.OwnerEdit = this;
            return new PopupContainerForm(this);
        }
        protected override bool AcceptsPopupValue => false;
    }
}
