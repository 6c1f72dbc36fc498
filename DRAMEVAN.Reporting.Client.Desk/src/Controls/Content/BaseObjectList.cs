/*
 * Shows XPO objects as a single column of read-only cards inside a captioned group box, and serves
 * as a base that derived lists specialise by overriding the caption, field names, filter format,
 * per-object image, GUID and tooltip hooks. A derived class binds data by calling one of the
 * InitList overloads, which map the designer's columns to the overridable field names and then set
 * the grid's data source. After that, SetFilter narrows the visible cards, the row-count handler
 * keeps the found and total counts in the group caption current, and the view's focus and
 * double-click events are passed on as this control's own events. The focused card is painted with
 * static highlight colours assigned in OnLoad, while card icons and tooltips are pulled from the
 * derived class whenever the grid asks for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Repository;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DRAMEVAN.Reporting.Client.DataSource;
using log4net;
using DevExpress.XtraGrid.Views.BandedGrid;
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.XtraBars;
using DRAMEVAN.Tools.Client.Data;
using DRAMEVAN.Tools.Data.Client;
using PELMEDOR.Tools.Client.DataSource;
using DevExpress.Utils;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.iCalendar;
using ICalendar = DevExpress.XtraScheduler.iCalendar.ICalendar;
using DRAMEVAN.Tools.Common.Properties;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using DevExpress.XtraLayout;
using DevExpress.LookAndFeel;
using DevExpress.XtraGrid.Views.Layout.Events;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// Base for card lists of XPO objects. Derived classes must override ListCaption,
    /// SuperTipImage, FilterStringFormat, GetObjectGuid, GetObjectImage and
    /// CreateObjectToolTipInfo, because the base versions throw NotImplementedException.
    /// </summary>
    internal class BaseObjectList : XtraUserControl
    {
        /// <summary>
        /// Background for every value and caption of the focused card, read by both custom style
        /// handlers and assigned in OnLoad.
        /// </summary>
        private static Color _focusedBackColor;
        /// <summary>
        /// Text colour given only to the name value of the focused card.
        /// </summary>
        private static Color _focusedForeColor;

        /// <summary>
        /// Owns the tooltip controller and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.GroupControl m_group;
        private DevExpress.Utils.ToolTipController m_toolTip;
        private DevExpress.XtraGrid.GridControl m_gd;
        /// <summary>
        /// Protected so derived lists can query or adjust the card view. Every handler in this
        /// class reads row handles and focus from it.
        /// </summary>
        protected DevExpress.XtraGrid.Views.Layout.LayoutView m_gv;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_colDisplayName;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_colDisplayState;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_colDisplayDescription;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_colDisplayRegulationType;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_colDisplayServer;
        /// <summary>
        /// Unbound column whose values come from CustomUnboundColumnData rather than from the data
        /// source.
        /// </summary>
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_colImage;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit m_edtImage;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_colDisplayEndDate;
        /// <summary>
        /// Layout fields that position the columns on the template card. Each column is tied to
        /// exactly one of them in InitializeComponent.
        /// </summary>
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item2;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item3;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item4;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_layoutViewColumn1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item5;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField item1_1;
        /// <summary>
        /// Template card from which every record in the view is drawn.
        /// </summary>
        private DevExpress.XtraGrid.Views.Layout.LayoutViewCard layoutViewCard1;

        /// <summary>
        /// Builds only the designer layout. Nothing is bound until a derived class calls InitList.
        /// </summary>
        public BaseObjectList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Text placed before the counts that the row-count handler writes into the group header.
        /// </summary>
        protected virtual string ListCaption
        {
            get { throw new NotImplementedException(CommonResources.ErrorMethodNotRealized); }
        }

        /// <summary>
        /// Image shown in the body of tooltips built by CreateSuperTip.
        /// </summary>
        protected virtual Image SuperTipImage
        {
            get { throw new NotImplementedException(CommonResources.ErrorMethodNotRealized); }
        }

        /// <summary>
        /// Read by the collection overload of InitList only.
        /// </summary>
        protected virtual bool IsDisplayStateFieldVisible
        {
            get { return true; }
        }

        /// <summary>
        /// Composite format with a {0} placeholder that SetFilter fills once per entry, so its
        /// result must be a filter string the view accepts.
        /// </summary>
        protected virtual string FilterStringFormat
        {
            get { throw new NotImplementedException(CommonResources.ErrorMethodNotRealized); }
        }

        /// <summary>
        /// The field-name properties are read only inside InitList, so an override affects binding
        /// only when InitList runs after it.
        /// </summary>
        protected virtual string DisplayNameFieldName
        {
            get { return "DisplayName"; }
        }

        protected virtual string DisplayStateFieldName
        {
            get { return "DisplayState"; }
        }

        protected virtual string DisplayDescriptionFieldName
        {
            get { return "DisplayDescription"; }
        }

        protected virtual string DisplayRegulationTypeFieldName
        {
            get { return "DisplayRegulationType"; }
        }

        /// <summary>
        /// Becomes the server column's field name. The designer sets a different default for that
        /// column, and this value replaces it once InitList has run.
        /// </summary>
        protected virtual string DisplayServerName
        {
            get { return "DisplayServerName"; }
        }

        protected virtual string DisplayEndDate
        {
            get { return "DisplayEndDate"; }
        }

        protected virtual string DisplayORGInnKpp
        {
            get { return "DisplayORGInnKpp"; }
        }

        /// <summary>
        /// Called by FocusedObjectGuid with the focused row cast to XPCustomObject, so an override
        /// has to cope with null.
        /// </summary>
        protected virtual string GetObjectGuid(XPCustomObject obj)
        {
            throw new NotImplementedException(CommonResources.ErrorMethodNotRealized);
        }

        /// <summary>
        /// Called from CustomUnboundColumnData each time the image column needs a value, which may
        /// be for a null object.
        /// </summary>
        protected virtual Image GetObjectImage(XPCustomObject obj)
        {
            throw new NotImplementedException(CommonResources.ErrorMethodNotRealized);
        }

        /// <summary>
        /// Called by the tooltip handler for the name and image fields. The info returned is
        /// assigned as the controller's active tooltip.
        /// </summary>
        protected virtual DevExpress.Utils.ToolTipControlInfo CreateObjectToolTipInfo(XPCustomObject obj)
        {
            throw new NotImplementedException(CommonResources.ErrorMethodNotRealized);
        }

        /// <summary>
        /// Column field names are taken from the overridable properties before the data source is
        /// set, so binding uses the derived names. Doing both inside one update batch avoids an
        /// intermediate refresh. A null collection throws ArgumentException.
        /// </summary>
        protected void InitList(XPBaseCollection coll)
        {
            // The check comes before BeginUpdate, so a null collection leaves the grid and its
            // current binding untouched.
            if (coll == null) throw new ArgumentException("Не указаны данные списка.");

            try
            {
                m_gd.BeginUpdate();

                m_colDisplayState.Visible = IsDisplayStateFieldVisible;

                m_colDisplayName.FieldName = DisplayNameFieldName;
                m_colDisplayDescription.FieldName = DisplayDescriptionFieldName;
                m_colDisplayState.FieldName = DisplayStateFieldName;
                m_colDisplayRegulationType.FieldName = DisplayRegulationTypeFieldName;
                m_colDisplayServer.FieldName = DisplayServerName;
                m_colDisplayEndDate.FieldName = DisplayEndDate;
                m_gd.DataSource = coll;
            }
            finally
            {
                m_gd.EndUpdate();
            }
        }

        /// <summary>
        /// The list overload always shows the state column, whatever IsDisplayStateFieldVisible
        /// returns.
        /// </summary>
        protected void InitList<T>(List<T> coll) where T : XPCustomObject
        {
            if (coll == null) throw new ArgumentException("Не указаны данные списка.");

            try
            {
                m_gd.BeginUpdate();

                m_colDisplayState.Visible = true;

                m_colDisplayName.FieldName = DisplayNameFieldName;
                m_colDisplayDescription.FieldName = DisplayDescriptionFieldName;
                m_colDisplayState.FieldName = DisplayStateFieldName;
                m_colDisplayRegulationType.FieldName = DisplayRegulationTypeFieldName;
                m_colDisplayServer.FieldName = DisplayServerName;
                m_colDisplayEndDate.FieldName = DisplayEndDate;
                m_gd.DataSource = coll;
            }
            finally
            {
                m_gd.EndUpdate();
            }
        }

        /// <summary>
        /// When no row is focused, or the row is not an XPCustomObject, GetObjectGuid receives
        /// null.
        /// </summary>
        internal string FocusedObjectGuid
        {
            get { return GetObjectGuid(m_gv.GetFocusedRow() as XPCustomObject); }
        }

        internal int FocusedRowHandle
        {
            // Returns the view's handle as it is, with no validity check on read.
            get { return m_gv.FocusedRowHandle; }
            // Handles that are not valid rows are ignored, and focus stays where it was.
            set { if (m_gv.IsValidRowHandle(value)) m_gv.FocusedRowHandle = value; }
        }

        internal int FirstVisibleRowHandle
        {
            get
            {
                // The cast holds because the grid's main view is the LayoutView m_gv.
                var vi = (LayoutViewInfo)m_gv.GetViewInfo();

                // int.MinValue means no card is currently on screen, for example an empty or fully
                // filtered list.
                if (vi.VisibleCards.Count > 0)
                    return vi.VisibleCards[0].RowHandle;
                else
                    return int.MinValue;
            }

            // Scrolls so the given row becomes the first visible card. Invalid handles are
            // ignored.
            set { if (m_gv.IsValidRowHandle(value)) m_gv.VisibleRecordIndex = m_gv.GetVisibleIndex(value); }
        }

        /// <summary>
        /// Raised through _OnFocusedRowChanged. Subscribers receive this control as the sender, not
        /// the grid view.
        /// </summary>
        public event EventHandler FocusedRowChanged;

        private void _OnFocusedRowChanged()
        {
            // Raised for every focused-row change in the view, including changes made through
            // FocusedRowHandle.
            if (FocusedRowChanged != null) FocusedRowChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised only when a double-click lands on the card that is already focused, as decided in
        /// m_gv_DoubleClick.
        /// </summary>
        public event EventHandler FocusedRowDoubleClick;

        private void _OnFocusedRowDoubleClick()
        {
            if (FocusedRowDoubleClick != null) FocusedRowDoubleClick(this, EventArgs.Empty);
        }

        /// <summary>
        /// The filter works only on the view, and the data source still holds every object. This is
        /// what lets the row-count handler compare found and total counts.
        /// </summary>
        internal void SetFilter(List<string> filter)
        {
            try
            {
                // Batching the filter change inside BeginUpdate/EndUpdate keeps the grid to a
                // single refresh. The finally block ends the batch even if formatting throws.
                m_gd.BeginUpdate();

                // FilterStringFormat is read only when there is at least one entry, so a derived
                // class that does not override it fails only when a non-empty list is passed.
                if (filter.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();

                    foreach (string f in filter)
                    {
                        if (sb.Length > 0) sb.Append(" and ");

                        // Each entry is put into FilterStringFormat at {0}, and the parts are
                        // joined with " and ". For example, the entries a and b give "fmt(a) and
                        // fmt(b)", so every condition must hold. An empty list clears the filter.
                        // A null list is not accepted.
                        sb.AppendFormat(FilterStringFormat, f);
                    }

                    m_gv.ActiveFilterString = sb.ToString();
                }
                else
                {
                    m_gv.ActiveFilterString = string.Empty;
                }
            }
            finally
            {
                m_gd.EndUpdate();
            }
        }

        /// <summary>
        /// Virtual so that derived lists can change how the focused card is styled. The colours
        /// used here are the static ones set in OnLoad.
        /// </summary>
        internal virtual void m_gv_CustomFieldValueStyle(object sender, LayoutViewFieldValueStyleEventArgs e)
        {
            // Every field of the focused card gets the highlight background. Only the name field
            // also gets the highlight text colour.
            if (e.RowHandle == m_gv.FocusedRowHandle)
            {
                if (e.Column == m_colDisplayName) e.Appearance.ForeColor = _focusedForeColor;
                e.Appearance.BackColor = _focusedBackColor;
            }
        }

        /// <summary>
        /// Captions of the focused card get the same background as its values, so the whole card
        /// shows one colour block.
        /// </summary>
        internal virtual void m_gv_CustomFieldCaptionStyle(object sender, LayoutViewFieldCaptionStyleEventArgs e)
        {
            if (e.RowHandle == m_gv.FocusedRowHandle)
            {
                e.Appearance.BackColor = _focusedBackColor;
            }
        }

        private void m_gv_KeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down without modifiers step one record back or forward. Arrow keys with
            // modifiers are left to the view.
            if (e.Modifiers == Keys.None)
            {
                if (e.KeyCode == Keys.Down)
                {
                    // These moves change the focused row, so FocusedRowChanged follows in the same
                    // way as with mouse focus.
                    m_gv.MoveNext();
                }
                else if (e.KeyCode == Keys.Up)
                {
                    m_gv.MovePrev();
                }
            }
        }

        private void m_gv_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            // The image column is unbound, so each card's icon comes from GetObjectImage. The
            // list-source index is turned into a row handle before the row is fetched. Rows that
            // are not XPCustomObject reach GetObjectImage as null.
            if (e.Column == m_colImage && e.IsGetData)
                e.Value = GetObjectImage(m_gv.GetRow(m_gv.GetRowHandle(e.ListSourceRowIndex)) as XPCustomObject);
        }

        /// <summary>
        /// Rewrites the group caption from the view's RowCount, which counts rows left after
        /// filtering, and the Count of the bound source.
        /// </summary>
        private void m_gv_RowCountChanged(object sender, EventArgs e)
        {
            // Before InitList the data source is null, and the caption keeps the text set in
            // InitializeComponent.
            if (m_gd.DataSource != null)
            {
                // XPBaseCollection and each list type expose Count separately, so each source
                // needs its own cast. All three branches format the caption the same way.
                XPBaseCollection coll1 = m_gd.DataSource as XPBaseCollection;
                if (coll1 != null)
                {
                    // When a filter hides rows, the caption shows visible and total counts. For
                    // example, 12 of 40 rows visible gives "Caption (найдено 12 из 40)". With
                    // nothing hidden it shows "Caption (40)".
                    if (m_gv.RowCount < coll1.Count)
                    {
                        m_group.Text = string.Format("{0} (найдено {1:d} из {2:d})", ListCaption, m_gv.RowCount, coll1.Count);
                    }
                    else
                    {
                        m_group.Text = string.Format("{0} ({1:d})", ListCaption, coll1.Count);
                    }
                }
                else
                {
                    // Apart from an XPBaseCollection, only List<Request> and List<Participant> are
                    // recognised as data sources for the counter.
                    List<Request> list1 = m_gd.DataSource as List<Request>;
                    // Checked before List<Participant>. A source matching neither the collection
                    // nor this list goes on to the last branch.
                    if (list1 != null)
                    {
                        if (m_gv.RowCount < list1.Count)
                        {
                            m_group.Text = string.Format("{0} (найдено {1:d} из {2:d})", ListCaption, m_gv.RowCount, list1.Count);
                        }
                        else
                        {
                            m_group.Text = string.Format("{0} ({1:d})", ListCaption, list1.Count);
                        }
                    }
                    else
                    {
                        List<Participant> list = m_gd.DataSource as List<Participant>;
                        if (m_gv.RowCount < list.Count)
                        {
                            m_group.Text = string.Format("{0} (найдено {1:d} из {2:d})", ListCaption, m_gv.RowCount, list.Count);
                        }
                        else
                        {
                            m_group.Text = string.Format("{0} ({1:d})", ListCaption, list.Count);
                        }
                    }
                }
            }
        }

        private void m_gv_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            _OnFocusedRowChanged();
        }

        private void m_gv_DoubleClick(object sender, EventArgs e)
        {
            // Cursor.Position is in screen coordinates, so it is converted to grid client
            // coordinates before the hit test.
            DevExpress.XtraGrid.Views.Layout.ViewInfo.LayoutViewHitInfo hi = m_gv.CalcHitInfo(m_gd.PointToClient(Cursor.Position));

            // A double-click raises the event only when it lands on a card that is already
            // focused. A click on empty space or another card does nothing here.
            if (hi.InCard && hi.RowHandle == m_gv.FocusedRowHandle)
            {
                _OnFocusedRowDoubleClick();
            }
        }

        /// <summary>
        /// Runs whenever the controller asks what to show under the mouse. Returning without
        /// setting e.Info leaves the tooltip empty.
        /// </summary>
        private void m_toolTip_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Tooltips are built only for this grid's own view, and only over the name or image
            // field.
            if (e.SelectedControl != m_gd) return;
            if (m_gd.GetViewAt(e.ControlMousePosition) != m_gv) return;

            // The controller already supplies a position relative to the control, so this hit test
            // needs no conversion, unlike the one in the double-click handler.
            DevExpress.XtraGrid.Views.Layout.ViewInfo.LayoutViewHitInfo hi = m_gv.CalcHitInfo(e.ControlMousePosition);

            if (hi.InField)
            {
                if (hi.Column == m_colDisplayName || hi.Column == m_colImage)
                {
                    // Derived classes supply the tooltip. The object passed in is null if the row
                    // is not an XPCustomObject.
                    e.Info = CreateObjectToolTipInfo(m_gv.GetRow(hi.RowHandle) as XPCustomObject);
                }
            }
        }

        /// <summary>
        /// This relies on SuperTipImage, so a derived class must override that property before
        /// calling it.
        /// </summary>
        protected SuperToolTip CreateSuperTip(string title, string text)
        {
            SuperToolTip sp = new SuperToolTip();
            // Derived classes can call this to build the tooltip they return from
            // CreateObjectToolTipInfo. The title, the image and the text all go into one setup
            // object that Setup applies.
            SuperToolTipSetupArgs args = new SuperToolTipSetupArgs();
            args.Title.Text = title;
            args.Contents.Image = SuperTipImage;
            args.Contents.Text = text;
            sp.Setup(args);
            return sp;
        }

        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises the Load event first, so Load subscribers run before the colours
            // and the skin background below are applied.
            base.OnLoad(e);

            // The static colours are written on every run-time load, so each new list sets them
            // again to the same fixed values.
            if (this.DesignMode == false)
            {
                // The highlight colours are static, so they are shared by every list instance.
                // They are set only at run time, because the designer never runs this branch.
                _focusedBackColor = Color.FromArgb(197, 220, 244);
                _focusedForeColor = Color.DarkBlue;

                // Under a skin, the view background takes the skin's control colour so the gaps
                // between cards match the surroundings.
                if (UserLookAndFeel.Default.ActiveStyle == ActiveLookAndFeelStyle.Skin)
                {
                    // The skin is taken from the same default look and feel that the style check
                    // used, so the view background matches the application-wide skin.
                    DevExpress.Skins.Skin skin = DevExpress.Skins.CommonSkins.GetSkin(UserLookAndFeel.Default);
                    m_gv.Appearance.ViewBackground.BackColor = skin.Colors.GetColor(DevExpress.Skins.CommonColors.Control);
                }
            }
        }

        /// <summary>
        /// Only the component container is disposed here. The group box and grid are child controls
        /// and are released by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a group box fills the control and holds the grid, whose single layout
        /// view shows one column of borderless, non-editable cards. Each card has the image at the
        /// left, the name and state on the top line, the description below them, and the server,
        /// end date and regulation type on the bottom line. Sorting, filtering UI and runtime
        /// customisation are turned off, and the field names set here are defaults that InitList
        /// replaces.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_group = new DevExpress.XtraEditors.GroupControl();
            this.m_gd = new DevExpress.XtraGrid.GridControl();
            this.m_gv = new DevExpress.XtraGrid.Views.Layout.LayoutView();
            this.m_colDisplayName = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.Item1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colDisplayState = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.Item2 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colDisplayDescription = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.Item3 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colDisplayRegulationType = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.Item4 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colDisplayServer = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_layoutViewColumn1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colImage = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.m_edtImage = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.Item5 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colDisplayEndDate = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.item1_1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.layoutViewCard1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewCard();
            this.m_toolTip = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_group)).BeginInit();
            this.m_group.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_gd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item1_1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_group
            // 
            this.m_group.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_group.AppearanceCaption.Options.UseFont = true;
            this.m_group.Controls.Add(this.m_gd);
            this.m_group.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_group.Location = new System.Drawing.Point(0, 0);
            this.m_group.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.m_group.Name = "m_group";
            this.m_group.Size = new System.Drawing.Size(679, 259);
            this.m_group.TabIndex = 2;
            this.m_group.Text = " (список) ";
            // 
            // m_gd
            // 
            this.m_gd.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_gd.Location = new System.Drawing.Point(2, 20);
            this.m_gd.MainView = this.m_gv;
            this.m_gd.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.m_gd.Name = "m_gd";
            this.m_gd.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.m_edtImage});
            this.m_gd.Size = new System.Drawing.Size(675, 237);
            this.m_gd.TabIndex = 0;
            this.m_gd.ToolTipController = this.m_toolTip;
            this.m_gd.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_gv});
            // 
            // m_gv
            // 
            this.m_gv.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_gv.CardHorzInterval = 0;
            this.m_gv.CardMinSize = new System.Drawing.Size(400, 68);
            this.m_gv.CardVertInterval = 1;
            this.m_gv.Columns.AddRange(new DevExpress.XtraGrid.Columns.LayoutViewColumn[] {
            this.m_colDisplayName,
            this.m_colDisplayState,
            this.m_colDisplayDescription,
            this.m_colDisplayRegulationType,
            this.m_colDisplayServer,
            this.m_colImage,
            this.m_colDisplayEndDate});
            this.m_gv.FieldCaptionFormat = "{0}";
            this.m_gv.GridControl = this.m_gd;
            this.m_gv.Name = "m_gv";
            this.m_gv.OptionsBehavior.AllowExpandCollapse = false;
            this.m_gv.OptionsBehavior.AllowRuntimeCustomization = false;
            this.m_gv.OptionsBehavior.AutoPopulateColumns = false;
            this.m_gv.OptionsBehavior.Editable = false;
            this.m_gv.OptionsBehavior.ScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Auto;
            this.m_gv.OptionsBehavior.UseTabKey = false;
            this.m_gv.OptionsCustomization.AllowFilter = false;
            this.m_gv.OptionsCustomization.AllowSort = false;
            this.m_gv.OptionsCustomization.ShowGroupCardCaptions = false;
            this.m_gv.OptionsCustomization.ShowGroupCardIndents = false;
            this.m_gv.OptionsCustomization.ShowGroupCards = false;
            this.m_gv.OptionsCustomization.ShowGroupFields = false;
            this.m_gv.OptionsCustomization.ShowGroupHiddenItems = false;
            this.m_gv.OptionsCustomization.ShowGroupLayout = false;
            this.m_gv.OptionsCustomization.ShowGroupLayoutTreeView = false;
            this.m_gv.OptionsCustomization.ShowGroupView = false;
            this.m_gv.OptionsCustomization.ShowResetShrinkButtons = false;
            this.m_gv.OptionsCustomization.ShowSaveLoadLayoutButtons = false;
            this.m_gv.OptionsFilter.AllowColumnMRUFilterList = false;
            this.m_gv.OptionsFilter.AllowFilterEditor = false;
            this.m_gv.OptionsFilter.AllowMRUFilterList = false;
            this.m_gv.OptionsItemText.TextToControlDistance = 0;
            this.m_gv.OptionsMultiRecordMode.StretchCardToViewWidth = true;
            this.m_gv.OptionsSingleRecordMode.StretchCardToViewWidth = true;
            this.m_gv.OptionsView.AllowHotTrackFields = false;
            this.m_gv.OptionsView.CardArrangeRule = DevExpress.XtraGrid.Views.Layout.LayoutCardArrangeRule.AllowPartialCards;
            this.m_gv.OptionsView.ShowCardCaption = false;
            this.m_gv.OptionsView.ShowCardExpandButton = false;
            this.m_gv.OptionsView.ShowCardLines = false;
            this.m_gv.OptionsView.ShowFieldHints = false;
            this.m_gv.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.m_gv.OptionsView.ShowHeaderPanel = false;
            this.m_gv.OptionsView.ViewMode = DevExpress.XtraGrid.Views.Layout.LayoutViewMode.Column;
            this.m_gv.TemplateCard = this.layoutViewCard1;
            this.m_gv.CustomFieldCaptionStyle += new DevExpress.XtraGrid.Views.Layout.Events.LayoutViewFieldCaptionStyleEventHandler(this.m_gv_CustomFieldCaptionStyle);
            this.m_gv.CustomFieldValueStyle += new DevExpress.XtraGrid.Views.Layout.Events.LayoutViewFieldValueStyleEventHandler(this.m_gv_CustomFieldValueStyle);
            this.m_gv.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.m_gv_FocusedRowChanged);
            this.m_gv.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.m_gv_CustomUnboundColumnData);
            this.m_gv.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_gv_KeyDown);
            this.m_gv.DoubleClick += new System.EventHandler(this.m_gv_DoubleClick);
            this.m_gv.RowCountChanged += new System.EventHandler(this.m_gv_RowCountChanged);
            // 
            // m_colDisplayName
            // 
            this.m_colDisplayName.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.m_colDisplayName.AppearanceCell.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_colDisplayName.AppearanceCell.Options.UseFont = true;
            this.m_colDisplayName.AppearanceCell.Options.UseForeColor = true;
            this.m_colDisplayName.AppearanceCell.Options.UseTextOptions = true;
            this.m_colDisplayName.AppearanceCell.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.m_colDisplayName.FieldName = "DisplayName";
            this.m_colDisplayName.LayoutViewField = this.Item1;
            this.m_colDisplayName.Name = "m_colDisplayName";
            this.m_colDisplayName.OptionsColumn.AllowFocus = false;
            // 
            // Item1
            // 
            this.Item1.EditorPreferredWidth = 169;
            this.Item1.ImageToTextDistance = 0;
            this.Item1.Location = new System.Drawing.Point(60, 0);
            this.Item1.MaxSize = new System.Drawing.Size(0, 34);
            this.Item1.MinSize = new System.Drawing.Size(1, 34);
            this.Item1.Name = "Item1";
            this.Item1.Padding = new DevExpress.XtraLayout.Utils.Padding(-1, -1, 0, 0);
            this.Item1.Size = new System.Drawing.Size(167, 35);
            this.Item1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item1.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.Item1.TextSize = new System.Drawing.Size(0, 0);
            this.Item1.TextToControlDistance = 0;
            this.Item1.TextVisible = false;
            // 
            // m_colDisplayState
            // 
            this.m_colDisplayState.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_colDisplayState.AppearanceCell.ForeColor = System.Drawing.Color.Green;
            this.m_colDisplayState.AppearanceCell.Options.UseFont = true;
            this.m_colDisplayState.AppearanceCell.Options.UseForeColor = true;
            this.m_colDisplayState.AppearanceCell.Options.UseTextOptions = true;
            this.m_colDisplayState.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_colDisplayState.Caption = "StateName";
            this.m_colDisplayState.FieldName = "DisplayState";
            this.m_colDisplayState.LayoutViewField = this.Item2;
            this.m_colDisplayState.Name = "m_colDisplayState";
            this.m_colDisplayState.OptionsColumn.AllowFocus = false;
            // 
            // Item2
            // 
            this.Item2.EditorPreferredWidth = 149;
            this.Item2.Location = new System.Drawing.Point(227, 0);
            this.Item2.MaxSize = new System.Drawing.Size(150, 34);
            this.Item2.MinSize = new System.Drawing.Size(50, 34);
            this.Item2.Name = "Item2";
            this.Item2.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 1, 0, 0);
            this.Item2.Size = new System.Drawing.Size(150, 35);
            this.Item2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item2.TextSize = new System.Drawing.Size(0, 0);
            this.Item2.TextVisible = false;
            // 
            // m_colDisplayDescription
            // 
            this.m_colDisplayDescription.AppearanceCell.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_colDisplayDescription.AppearanceCell.Options.UseForeColor = true;
            this.m_colDisplayDescription.AppearanceCell.Options.UseTextOptions = true;
            this.m_colDisplayDescription.AppearanceCell.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.m_colDisplayDescription.Caption = "DisplayDescription";
            this.m_colDisplayDescription.FieldName = "DisplayDescription";
            this.m_colDisplayDescription.LayoutViewField = this.Item3;
            this.m_colDisplayDescription.Name = "m_colDisplayDescription";
            this.m_colDisplayDescription.OptionsColumn.AllowFocus = false;
            // 
            // Item3
            // 
            this.Item3.EditorPreferredWidth = 376;
            this.Item3.Location = new System.Drawing.Point(0, 35);
            this.Item3.MaxSize = new System.Drawing.Size(0, 16);
            this.Item3.MinSize = new System.Drawing.Size(1, 16);
            this.Item3.Name = "Item3";
            this.Item3.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 1, -1, 0);
            this.Item3.Size = new System.Drawing.Size(377, 16);
            this.Item3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item3.TextSize = new System.Drawing.Size(0, 0);
            this.Item3.TextVisible = false;
            // 
            // m_colDisplayRegulationType
            // 
            this.m_colDisplayRegulationType.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_colDisplayRegulationType.AppearanceCell.ForeColor = System.Drawing.Color.DimGray;
            this.m_colDisplayRegulationType.AppearanceCell.Options.UseFont = true;
            this.m_colDisplayRegulationType.AppearanceCell.Options.UseForeColor = true;
            this.m_colDisplayRegulationType.AppearanceCell.Options.UseTextOptions = true;
            this.m_colDisplayRegulationType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_colDisplayRegulationType.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.m_colDisplayRegulationType.Caption = "DisplayRegulationType";
            this.m_colDisplayRegulationType.FieldName = "DisplayRegulationType";
            this.m_colDisplayRegulationType.LayoutViewField = this.Item4;
            this.m_colDisplayRegulationType.Name = "m_colDisplayRegulationType";
            this.m_colDisplayRegulationType.OptionsColumn.AllowFocus = false;
            // 
            // Item4
            // 
            this.Item4.EditorPreferredWidth = 80;
            this.Item4.Location = new System.Drawing.Point(296, 51);
            this.Item4.MaxSize = new System.Drawing.Size(0, 13);
            this.Item4.MinSize = new System.Drawing.Size(1, 13);
            this.Item4.Name = "Item4";
            this.Item4.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 1, 0, 0);
            this.Item4.Size = new System.Drawing.Size(81, 14);
            this.Item4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item4.TextSize = new System.Drawing.Size(0, 0);
            this.Item4.TextVisible = false;
            // 
            // m_colDisplayServer
            // 
            this.m_colDisplayServer.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_colDisplayServer.AppearanceCell.ForeColor = System.Drawing.Color.DimGray;
            this.m_colDisplayServer.AppearanceCell.Options.UseFont = true;
            this.m_colDisplayServer.AppearanceCell.Options.UseForeColor = true;
            this.m_colDisplayServer.AppearanceCell.Options.UseTextOptions = true;
            this.m_colDisplayServer.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.m_colDisplayServer.Caption = "DisplayServer";
            this.m_colDisplayServer.FieldName = "DisplayServer";
            this.m_colDisplayServer.LayoutViewField = this.layoutViewField_layoutViewColumn1;
            this.m_colDisplayServer.Name = "m_colDisplayServer";
            this.m_colDisplayServer.OptionsColumn.AllowFocus = false;
            this.m_colDisplayServer.OptionsColumn.FixedWidth = true;
            // 
            // layoutViewField_layoutViewColumn1
            // 
            this.layoutViewField_layoutViewColumn1.EditorPreferredWidth = 170;
            this.layoutViewField_layoutViewColumn1.Location = new System.Drawing.Point(0, 51);
            this.layoutViewField_layoutViewColumn1.MaxSize = new System.Drawing.Size(0, 13);
            this.layoutViewField_layoutViewColumn1.MinSize = new System.Drawing.Size(1, 13);
            this.layoutViewField_layoutViewColumn1.Name = "layoutViewField_layoutViewColumn1";
            this.layoutViewField_layoutViewColumn1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_layoutViewColumn1.Size = new System.Drawing.Size(170, 14);
            this.layoutViewField_layoutViewColumn1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutViewField_layoutViewColumn1.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutViewField_layoutViewColumn1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutViewField_layoutViewColumn1.TextToControlDistance = 0;
            this.layoutViewField_layoutViewColumn1.TextVisible = false;
            // 
            // m_colImage
            // 
            this.m_colImage.ColumnEdit = this.m_edtImage;
            this.m_colImage.FieldName = "m_colImage";
            this.m_colImage.LayoutViewField = this.Item5;
            this.m_colImage.Name = "m_colImage";
            this.m_colImage.OptionsColumn.AllowFocus = false;
            this.m_colImage.OptionsColumn.FixedWidth = true;
            this.m_colImage.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            // 
            // m_edtImage
            // 
            this.m_edtImage.Name = "m_edtImage";
            // 
            // Item5
            // 
            this.Item5.EditorPreferredWidth = 60;
            this.Item5.Location = new System.Drawing.Point(0, 0);
            this.Item5.MaxSize = new System.Drawing.Size(60, 35);
            this.Item5.MinSize = new System.Drawing.Size(60, 35);
            this.Item5.Name = "Item5";
            this.Item5.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.Item5.Size = new System.Drawing.Size(60, 35);
            this.Item5.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item5.TextSize = new System.Drawing.Size(0, 0);
            this.Item5.TextVisible = false;
            // 
            // m_colDisplayEndDate
            // 
            this.m_colDisplayEndDate.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_colDisplayEndDate.AppearanceCell.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.m_colDisplayEndDate.AppearanceCell.Options.UseFont = true;
            this.m_colDisplayEndDate.AppearanceCell.Options.UseForeColor = true;
            this.m_colDisplayEndDate.AppearanceCell.Options.UseTextOptions = true;
            this.m_colDisplayEndDate.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_colDisplayEndDate.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.m_colDisplayEndDate.Caption = "DisplayEndDate";
            this.m_colDisplayEndDate.FieldName = "DisplayEndDate";
            this.m_colDisplayEndDate.LayoutViewField = this.item1_1;
            this.m_colDisplayEndDate.Name = "m_colDisplayEndDate";
            this.m_colDisplayEndDate.OptionsColumn.AllowFocus = false;
            // 
            // item1_1
            // 
            this.item1_1.EditorPreferredWidth = 127;
            this.item1_1.Location = new System.Drawing.Point(170, 51);
            this.item1_1.MaxSize = new System.Drawing.Size(0, 13);
            this.item1_1.MinSize = new System.Drawing.Size(1, 13);
            this.item1_1.Name = "item1_1";
            this.item1_1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, -1, 0, 0);
            this.item1_1.Size = new System.Drawing.Size(126, 14);
            this.item1_1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.item1_1.TextSize = new System.Drawing.Size(0, 0);
            this.item1_1.TextVisible = false;
            // 
            // layoutViewCard1
            // 
            this.layoutViewCard1.CustomizationFormText = "layoutViewTemplateCard";
            this.layoutViewCard1.GroupBordersVisible = false;
            this.layoutViewCard1.HeaderButtonsLocation = DevExpress.Utils.GroupElementLocation.AfterText;
            this.layoutViewCard1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.Item1,
            this.Item2,
            this.Item3,
            this.Item4,
            this.Item5,
            this.layoutViewField_layoutViewColumn1,
            this.item1_1});
            this.layoutViewCard1.Name = "layoutViewCard1";
            this.layoutViewCard1.OptionsItemText.TextToControlDistance = 0;
            this.layoutViewCard1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 0, 1, 0);
            this.layoutViewCard1.Spacing = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewCard1.Text = "TemplateCard";
            // 
            // m_toolTip
            // 
            this.m_toolTip.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.m_toolTip_GetActiveObjectInfo);
            // 
            // BaseObjectList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_group);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "BaseObjectList";
            this.Size = new System.Drawing.Size(679, 259);
            ((System.ComponentModel.ISupportInitialize)(this.m_group)).EndInit();
            this.m_group.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_gd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item1_1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
