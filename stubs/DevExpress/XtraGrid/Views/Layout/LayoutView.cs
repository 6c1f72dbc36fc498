// Stand-in for DevExpress.XtraGrid.Views.Layout (DevExpress WinForms), written from the callers:
// a card view shown one card per row; a card's fields (the template card's items, in their
// top-to-bottom, left-to-right order) are the row's cells.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Layout.Events;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using DevExpress.XtraLayout;

namespace DevExpress.XtraGrid.Views.Layout
{
    public enum LayoutViewMode { SingleRecord, Row, Column, MultiRow, MultiColumn, Carousel }
    public enum LayoutCardArrangeRule { ShowWholeCards, AllowPartialCards, AllowPartialRightColumn }

    /// <summary>The place of a column's value inside the template card.</summary>
    public class LayoutViewField : LayoutControlItem
    {
        public LayoutViewColumn Column { get; internal set; }
        public int EditorPreferredWidth { get; set; }
        public int ImageToTextDistance { get; set; }
        public string FieldName => Column?.FieldName;
    }

    /// <summary>The card every row is shown through.</summary>
    public class LayoutViewCard : LayoutControlGroup
    {
        public GroupElementLocation HeaderButtonsLocation { get; set; }
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
    }

    public class LayoutViewOptionsBehavior
    {
        public bool AllowExpandCollapse { get; set; } = true;
        public bool AllowRuntimeCustomization { get; set; } = true;
        public bool AutoPopulateColumns { get; set; } = true;
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool UseTabKey { get; set; } = true;
        public ScrollVisibility ScrollVisibility { get; set; } = ScrollVisibility.Auto;
    }

    public class LayoutViewOptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool ShowGroupCardCaptions { get; set; } = true;
        public bool ShowGroupCardIndents { get; set; } = true;
        public bool ShowGroupCards { get; set; } = true;
        public bool ShowGroupFields { get; set; } = true;
        public bool ShowGroupHiddenItems { get; set; } = true;
        public bool ShowGroupLayout { get; set; } = true;
        public bool ShowGroupLayoutTreeView { get; set; } = true;
        public bool ShowGroupView { get; set; } = true;
        public bool ShowResetShrinkButtons { get; set; } = true;
        public bool ShowSaveLoadLayoutButtons { get; set; } = true;
    }

    public class LayoutViewOptionsFilter
    {
        public bool AllowColumnMRUFilterList { get; set; } = true;
        public bool AllowFilterEditor { get; set; } = true;
        public bool AllowMRUFilterList { get; set; } = true;
    }

    public class LayoutViewOptionsItemText
    {
        public int TextToControlDistance { get; set; } = 5;
    }

    public class LayoutViewOptionsRecordMode
    {
        public bool StretchCardToViewWidth { get; set; }
    }

    public class LayoutViewOptionsView
    {
        public bool AllowHotTrackFields { get; set; } = true;
        public LayoutCardArrangeRule CardArrangeRule { get; set; }
        public bool ShowCardCaption { get; set; } = true;
        public bool ShowCardExpandButton { get; set; } = true;
        public bool ShowCardLines { get; set; } = true;
        public bool ShowFieldHints { get; set; } = true;
        public bool ShowHeaderPanel { get; set; } = true;
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public LayoutViewMode ViewMode { get; set; } = LayoutViewMode.SingleRecord;
    }

    public class LayoutView : ColumnView
    {
        LayoutViewCard templateCard;

        public LayoutView() : this(null) { }
        public LayoutView(GridControl grid) : base(grid) { }

        protected override string ViewName => "LayoutView";
        protected override GridColumnCollection CreateColumnCollection() => new LayoutViewColumnCollection(this);
        protected internal override GridColumn CreateColumnCore() => new LayoutViewColumn();

        public new LayoutViewColumnCollection Columns => (LayoutViewColumnCollection)base.Columns;
        public LayoutViewOptionsBehavior OptionsBehavior { get; } = new LayoutViewOptionsBehavior();
        public LayoutViewOptionsCustomization OptionsCustomization { get; } = new LayoutViewOptionsCustomization();
        public LayoutViewOptionsFilter OptionsFilter { get; } = new LayoutViewOptionsFilter();
        public LayoutViewOptionsItemText OptionsItemText { get; } = new LayoutViewOptionsItemText();
        public LayoutViewOptionsRecordMode OptionsMultiRecordMode { get; } = new LayoutViewOptionsRecordMode();
        public LayoutViewOptionsRecordMode OptionsSingleRecordMode { get; } = new LayoutViewOptionsRecordMode();
        public LayoutViewOptionsView OptionsView { get; } = new LayoutViewOptionsView();
        public LayoutViewCard TemplateCard { get => templateCard; set { templateCard = value; OnColumnChanged(null, false); } }
        public List<BaseLayoutItem> HiddenItems { get; } = new List<BaseLayoutItem>();
        public int CardHorzInterval { get; set; }
        public int CardVertInterval { get; set; }
        public Size CardMinSize { get; set; } = new Size(200, 20);
        public string FieldCaptionFormat { get; set; } = "{0}:";

        /// <summary>The first card shown (the row scrolled to the top).</summary>
        public int VisibleRecordIndex
        {
            get => GridControl?.Display.FirstDisplayedScrollingRowIndex ?? 0;
            set { var d = GridControl?.Display; if (d != null && value >= 0 && value < d.RowCount) d.FirstDisplayedScrollingRowIndex = value; }
        }

        public event LayoutViewFieldValueStyleEventHandler CustomFieldValueStyle;
        /// <summary>
        /// Nothing in this stub raises CustomFieldCaptionStyle, and only this class could raise it.
        /// In DevExpress it fires so that handlers can style each field's caption.
        /// </summary>
        public event LayoutViewFieldCaptionStyleEventHandler CustomFieldCaptionStyle;
        public event LayoutViewCustomRowCellEditEventHandler CustomRowCellEdit;

        protected override bool AutoPopulateColumns => OptionsBehavior.AutoPopulateColumns;
        internal override bool IsEditableCore => OptionsBehavior.Editable && !OptionsBehavior.ReadOnly;
        internal override bool ShowColumnHeadersCore => false;
        internal override bool ColumnAutoWidthCore => OptionsMultiRecordMode.StretchCardToViewWidth || OptionsSingleRecordMode.StretchCardToViewWidth;
        internal override bool WrapTextCore => true;
        internal override int RowHeightCore => Math.Max(CardMinSize.Height, CardHeight()) + CardVertInterval;

        // A field keeps its width, or grows with the stretched card up to its maximum; fields of free width (no maximum) share the rest equally.
        internal override int GetColumnWidth(GridColumn column)
        {
            var f = (column as LayoutViewColumn)?.LayoutViewField;
            return f == null ? column.Width : ColumnFillsCore(column) ? 100 : ColumnAutoWidthCore ? Math.Max(f.Size.Width, f.MaxSize.Width) : f.Size.Width;
        }
        internal override bool ColumnFillsCore(GridColumn column) => base.ColumnFillsCore(column) && ((column as LayoutViewColumn)?.LayoutViewField?.MaxSize.Width ?? 0) == 0;

        int CardHeight()
        {
            var fields = ShownColumns().Select(c => c.LayoutViewField).Where(f => f != null).ToList();
            return fields.Count == 0 ? 0 : fields.Max(f => f.Location.Y + f.Size.Height);
        }

        IEnumerable<LayoutViewColumn> ShownColumns()
            => base.Columns.Cast<GridColumn>().OfType<LayoutViewColumn>()
                .Where(c => c.Visible && (c.LayoutViewField == null || (c.LayoutViewField.Visible && !HiddenItems.Contains(c.LayoutViewField) && (templateCard == null || templateCard.Items.Contains(c.LayoutViewField)))));

        /// <summary>The fields of the card in reading order: top to bottom, then left to right.</summary>
        internal override List<GridColumn> GetVisibleColumnsCore()
        {
            return ShownColumns()
                .OrderBy(c => c.LayoutViewField?.Location.Y ?? int.MaxValue)
                .ThenBy(c => c.LayoutViewField?.Location.X ?? int.MaxValue)
                .ThenBy(c => base.Columns.IndexOf(c))
                .Cast<GridColumn>().ToList();
        }

        internal override AppearanceObject GetCellAppearance(int rowHandle, GridColumn column)
        {
            var app = new AppearanceObject();
            Merge(app, column.AppearanceCell);
            CustomFieldValueStyle?.Invoke(this, new LayoutViewFieldValueStyleEventArgs(rowHandle, column, app));
            return app;
        }

        internal override RepositoryItem GetCellEdit(int rowHandle, GridColumn column)
        {
            var e = new LayoutViewCustomRowCellEditEventArgs(rowHandle, column, column.ColumnEdit);
            CustomRowCellEdit?.Invoke(this, e);
            return e.RepositoryItem;
        }

        protected override BaseViewInfo CreateViewInfo() => new LayoutViewInfo(this);

        public LayoutViewHitInfo CalcHitInfo(Point pt) => CalcHitInfo(pt.X, pt.Y);
        public LayoutViewHitInfo CalcHitInfo(int x, int y)
        {
            var hi = new LayoutViewHitInfo { View = this };
            var d = GridControl?.Display;
            if (d == null) return hi;
            var t = d.HitTest(x - d.Left, y - d.Top);
            // Only a hit on a cell gives a result here, as FieldValue. Every other point keeps
            // HitTest at None, so InCard is false there. DevExpress also reports Card, CardCaption
            // and FieldCaption hits.
            if (t.Type == System.Windows.Forms.DataGridViewHitTestType.Cell)
            {
                hi.RowHandle = t.RowIndex;
                hi.Column = d.ColumnAt(t.ColumnIndex);
                hi.HitTest = LayoutViewHitTest.FieldValue;
            }
            return hi;
        }
    }

    public class LayoutViewColumnCollection : GridColumnCollection
    {
        internal LayoutViewColumnCollection(ColumnView view) : base(view) { }
        public new LayoutViewColumn this[int index] => (LayoutViewColumn)base[index];
        public new LayoutViewColumn this[string fieldName] => (LayoutViewColumn)base[fieldName];
        public new LayoutViewColumn Add() => (LayoutViewColumn)base.Add();
        public new LayoutViewColumn ColumnByFieldName(string fieldName) => (LayoutViewColumn)base.ColumnByFieldName(fieldName);
    }
}

namespace DevExpress.XtraGrid.Views.Layout.ViewInfo
{
    public enum LayoutViewHitTest { None, Card, CardCaption, Field, FieldCaption, FieldValue, FieldPopupActionArea }

    public class LayoutViewHitInfo
    {
        public BaseView View { get; internal set; }
        public LayoutViewHitTest HitTest { get; internal set; }
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; internal set; }
        public bool InCard => HitTest != LayoutViewHitTest.None;
        public bool InField => HitTest == LayoutViewHitTest.Field || HitTest == LayoutViewHitTest.FieldValue || HitTest == LayoutViewHitTest.FieldCaption;
    }

    /// <summary>The cards on screen (the rows the display shows).</summary>
    public class LayoutViewInfo : BaseViewInfo
    {
        public LayoutViewInfo(LayoutView view) : base(view) { }
        public new LayoutView View => (LayoutView)base.View;

        public List<LayoutViewCard> VisibleCards
        {
            get
            {
                var cards = new List<LayoutViewCard>();
                var d = View.GridControl?.Display;
                if (d == null || d.RowCount == 0) return cards;
                int first = Math.Max(0, d.FirstDisplayedScrollingRowIndex);
                int count = d.DisplayedRowCount(true);
                // Each read builds new cards that carry only a RowHandle, with no items and no
                // bounds. DevExpress's visible cards hold the laid-out fields of the cards on
                // screen.
                for (int i = first; i < first + count && i < d.RowCount; i++) cards.Add(new LayoutViewCard { RowHandle = i });
                return cards;
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Layout.Events
{
    public class LayoutViewFieldValueStyleEventArgs : EventArgs
    {
        public LayoutViewFieldValueStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance) { RowHandle = rowHandle; Column = column; Appearance = appearance; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }
    public delegate void LayoutViewFieldValueStyleEventHandler(object sender, LayoutViewFieldValueStyleEventArgs e);

    public class LayoutViewFieldCaptionStyleEventArgs : EventArgs
    {
        public LayoutViewFieldCaptionStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance) { RowHandle = rowHandle; Column = column; Appearance = appearance; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }
    public delegate void LayoutViewFieldCaptionStyleEventHandler(object sender, LayoutViewFieldCaptionStyleEventArgs e);

    public class LayoutViewCustomRowCellEditEventArgs : EventArgs
    {
        public LayoutViewCustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem) { RowHandle = rowHandle; Column = column; RepositoryItem = repositoryItem; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }
    public delegate void LayoutViewCustomRowCellEditEventHandler(object sender, LayoutViewCustomRowCellEditEventArgs e);
}
