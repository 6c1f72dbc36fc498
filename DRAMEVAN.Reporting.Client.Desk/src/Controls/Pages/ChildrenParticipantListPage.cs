/*
 * Shows child organizations whose parent is the participant of the logged-in user on each active,
 * connected server, either as a paged 3x3 grid of buttons or as a list control, chosen with a
 * checkbox. Init opens a unit of work, builds and filters the participant collection, restores the
 * search text and saved view style, then calls ShowParticipants to render. Search edits reset the
 * page to 0 and redraw; the _isLoading flag keeps this from happening while Init fills the box.
 * Clicking a tile or double-clicking a row goes to the request list page for that participant, and
 * the view style is kept in the user settings.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using xpo = DevExpress.Xpo;
using dataSource = DRAMEVAN.Reporting.Client.DataSource;
using client = DRAMEVAN.Reporting.Client.API;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	/// <summary>
	/// Page control that keeps its page number, filter text and list focus in a
	/// ParticipantListPageData, so redrawing or reinitialising keeps the user's position.
	/// </summary>
	internal class ChildrenParticipantListPage : BasePageControl
	{
		#region Fields

		/// <summary>
		/// Grid size: 3 columns by 3 rows gives PageItemsCount = 9 tiles per page, and AddItem and
		/// _AddEmptySpace place cells from these values.
		/// </summary>
		private const int _columnsCount = 3;
		private const int _rowsCount = 3;

		private IContainer components;

		protected DevExpress.XtraLayout.LayoutControl m_layout;
		protected DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraLayout.LayoutControl m_layoutViewStyle;
        private DevExpress.XtraEditors.TextEdit m_edtFindString;
        private DevExpress.XtraLayout.LayoutControlGroup m_lcgViewFilterAndStyle;
        private DevExpress.XtraLayout.LayoutControlItem m_lciFilterField;
        private DevExpress.XtraLayout.LayoutControlItem m_lciViewStyle;
        private DRAMEVAN.Reporting.Client.Desk.Controls.Content.ParticipantsList m_participantBlankList;
        private DevExpress.XtraEditors.CheckEdit m_chkViewStyle;

        /// <summary>
        /// Number of grid pages, recomputed by every ShowParticipants call and used to enable the
        /// right button.
        /// </summary>
        protected int _pageCount;
		protected XPCollection<dataSource.Participant> _participants;
        /// <summary>
        /// True only inside Init, so that filling the search box does not reset the page number
        /// through the TextChanged handler.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Unit of work that owns _participants; Init replaces both on each call, including calls
        /// from ProcessDataUpdates.
        /// </summary>
        private UnitOfWork _messagesUoW;
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_layoutViewStyle = new DevExpress.XtraLayout.LayoutControl();
            this.m_edtFindString = new DevExpress.XtraEditors.TextEdit();
            this.m_chkViewStyle = new DevExpress.XtraEditors.CheckEdit();
            this.m_lcgViewFilterAndStyle = new DevExpress.XtraLayout.LayoutControlGroup();
            this.m_lciFilterField = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_lciViewStyle = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_participantBlankList = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.ParticipantsList();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutViewStyle)).BeginInit();
            this.m_layoutViewStyle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFindString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkViewStyle.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lcgViewFilterAndStyle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciFilterField)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciViewStyle)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_layout);
            this.m_panelContent.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_panelContent.Location = new System.Drawing.Point(0, 30);
            this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
            this.m_panelContent.Size = new System.Drawing.Size(904, 406);
            // 
            // m_btnRight
            // 
            this.m_btnRight.Text = "Следующие";
            // 
            // m_btnLeft
            // 
            this.m_btnLeft.Text = "Предыдущие";
            // 
            // m_layoutRoot
            // 
            this.m_layoutRoot.AllowCustomizeChildren = false;
            this.m_layoutRoot.AllowDrawBackground = false;
            this.m_layoutRoot.AllowHide = false;
            this.m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            this.m_layoutRoot.GroupBordersVisible = false;
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "Root";
            this.m_layoutRoot.Size = new System.Drawing.Size(896, 398);
            this.m_layoutRoot.Text = "Root";
            this.m_layoutRoot.TextVisible = false;
            // 
            // m_layout
            // 
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layout.Location = new System.Drawing.Point(4, 4);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(704, 178, 250, 350);
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(896, 398);
            this.m_layout.TabIndex = 7;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_layoutViewStyle
            // 
            this.m_layoutViewStyle.AllowCustomizationMenu = false;
            this.m_layoutViewStyle.Controls.Add(this.m_edtFindString);
            this.m_layoutViewStyle.Controls.Add(this.m_chkViewStyle);
            this.m_layoutViewStyle.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_layoutViewStyle.Location = new System.Drawing.Point(0, 0);
            this.m_layoutViewStyle.Name = "m_layoutViewStyle";
            this.m_layoutViewStyle.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layoutViewStyle.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layoutViewStyle.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.CustomSize;
            this.m_layoutViewStyle.OptionsView.HighlightFocusedItem = true;
            this.m_layoutViewStyle.Root = this.m_lcgViewFilterAndStyle;
            this.m_layoutViewStyle.Size = new System.Drawing.Size(904, 33);
            this.m_layoutViewStyle.TabIndex = 4;
            this.m_layoutViewStyle.Text = "layoutControl1";
            // 
            // m_edtFindString
            // 
            this.m_edtFindString.Location = new System.Drawing.Point(52, 4);
            this.m_edtFindString.Name = "m_edtFindString";
            this.m_edtFindString.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtFindString.Properties.Appearance.Options.UseFont = true;
            this.m_edtFindString.Size = new System.Drawing.Size(745, 22);
            this.m_edtFindString.StyleController = this.m_layoutViewStyle;
            this.m_edtFindString.TabIndex = 4;
            this.m_edtFindString.TextChanged += new System.EventHandler(this.m_edtFindString_TextChanged);
            // 
            // m_chkViewStyle
            // 
            this.m_chkViewStyle.EditValue = null;
            this.m_chkViewStyle.Location = new System.Drawing.Point(805, 4);
            this.m_chkViewStyle.Name = "m_chkViewStyle";
            this.m_chkViewStyle.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.m_chkViewStyle.Properties.Caption = "В виде списка";
            this.m_chkViewStyle.Size = new System.Drawing.Size(95, 19);
            this.m_chkViewStyle.StyleController = this.m_layoutViewStyle;
            this.m_chkViewStyle.TabIndex = 7;
            this.m_chkViewStyle.CheckedChanged += new System.EventHandler(this.m_chkViewStyle_CheckedChanged);
            // 
            // m_lcgViewFilterAndStyle
            // 
            this.m_lcgViewFilterAndStyle.AllowDrawBackground = false;
            this.m_lcgViewFilterAndStyle.AllowHide = false;
            this.m_lcgViewFilterAndStyle.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lcgViewFilterAndStyle.AppearanceGroup.Options.UseFont = true;
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.Options.UseFont = true;
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.Options.UseTextOptions = true;
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_lcgViewFilterAndStyle.CustomizationFormText = "m_layoutRoot";
            this.m_lcgViewFilterAndStyle.GroupBordersVisible = false;
            this.m_lcgViewFilterAndStyle.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.m_lciFilterField,
            this.m_lciViewStyle});
            this.m_lcgViewFilterAndStyle.Location = new System.Drawing.Point(0, 0);
            this.m_lcgViewFilterAndStyle.Name = "m_lcgViewFilterAndStyle";
            this.m_lcgViewFilterAndStyle.OptionsItemText.TextToControlDistance = 8;
            this.m_lcgViewFilterAndStyle.Size = new System.Drawing.Size(904, 33);
            this.m_lcgViewFilterAndStyle.Text = "m_lcgViewFilterAndStyle";
            this.m_lcgViewFilterAndStyle.TextVisible = false;
            // 
            // m_lciFilterField
            // 
            this.m_lciFilterField.Control = this.m_edtFindString;
            this.m_lciFilterField.CustomizationFormText = "Строка поиска:";
            this.m_lciFilterField.Location = new System.Drawing.Point(0, 0);
            this.m_lciFilterField.Name = "m_lciFilterField";
            this.m_lciFilterField.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.m_lciFilterField.Size = new System.Drawing.Size(801, 33);
            this.m_lciFilterField.Text = "Найти:";
            this.m_lciFilterField.TextSize = new System.Drawing.Size(40, 16);
            this.m_lciFilterField.TextToControlDistance = 8;
            // 
            // m_lciViewStyle
            // 
            this.m_lciViewStyle.Control = this.m_chkViewStyle;
            this.m_lciViewStyle.CustomizationFormText = "Вид: ";
            this.m_lciViewStyle.Location = new System.Drawing.Point(801, 0);
            this.m_lciViewStyle.Name = "m_lciViewStyle";
            this.m_lciViewStyle.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.m_lciViewStyle.Size = new System.Drawing.Size(103, 33);
            this.m_lciViewStyle.Text = "Вид: ";
            this.m_lciViewStyle.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.m_lciViewStyle.TextSize = new System.Drawing.Size(0, 0);
            this.m_lciViewStyle.TextToControlDistance = 0;
            this.m_lciViewStyle.TextVisible = false;
            // 
            // m_participantBlankList
            // 
            this.m_participantBlankList.Location = new System.Drawing.Point(4, 36);
            this.m_participantBlankList.Name = "m_participantBlankList";
            this.m_participantBlankList.Size = new System.Drawing.Size(896, 396);
            this.m_participantBlankList.TabIndex = 5;
            this.m_participantBlankList.Visible = false;
            this.m_participantBlankList.FocusedRowDoubleClick += new System.EventHandler(this.m_participantBlankList_FocusedRowDoubleClick);
            // 
            // ChildrenParticipantListPage
            // 
            this.Controls.Add(this.m_layoutViewStyle);
            this.Controls.Add(this.m_participantBlankList);
            this.Name = "ChildrenParticipantListPage";
            this.Load += new System.EventHandler(this.BaseParticipantListPage_Load);
            this.Controls.SetChildIndex(this.m_participantBlankList, 0);
            this.Controls.SetChildIndex(this.m_layoutViewStyle, 0);
            this.Controls.SetChildIndex(this.m_panelButtons, 0);
            this.Controls.SetChildIndex(this.m_panelContent, 0);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutViewStyle)).EndInit();
            this.m_layoutViewStyle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFindString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkViewStyle.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lcgViewFilterAndStyle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciFilterField)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciViewStyle)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		#region Properties

		internal override NavigationItem ThisNavItem { get { return NavItem; } }

		/// <summary>
		/// Null when the base page data is another type, which makes Init throw.
		/// </summary>
		internal ParticipantListPageData PageData { get { return base.PageData as ParticipantListPageData; } }

		protected int PageItemsCount { get { return _columnsCount * _rowsCount; } }

		#endregion

		#region Constructor

		internal static NavigationItem NavItem = new NavigationItem(@"ChildrenParticipantListPage"
			, "Дочерние организации"
			, "Выберите, пожалуйста, организацию для просмотра списка запрошенных мониторингов."
			, Reporting.Client.CommonData.Properties.Resources.invoice_down_64);

		public ChildrenParticipantListPage()
		{
			InitializeComponent();
		}

		#endregion

		/// <summary>
		/// The unit of work and collection must be made before the filter is applied, and the
		/// filter before ShowParticipants reads the collection.
		/// </summary>
		internal override void Init(object pageData)
		{
			base.Init(pageData);
			if (PageData == null)
			{
				throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
			}
            _isLoading = true;
            
            _messagesUoW = Forms.MainForm.Global.DataAccess.GetMessagesDataUnitOfWork();
            _participants = new XPCollection<dataSource.Participant>(_messagesUoW);

            ApplyParticipantsFilterAndSorting();
            this.m_edtFindString.Text = this.PageData.RawFilter;
            // Setting Checked can raise CheckedChanged, which has no _isLoading check, so it may
            // save the style and redraw before the ShowParticipants call below.
            this.m_chkViewStyle.Checked = this.GetListViewStyle();
			ShowParticipants();

            _isLoading = false;
		}

        /// <summary>
        /// Collects one parent participant Guid per active, connected server by finding the user
        /// whose ServerGuid and Code match that server's ID and login. If no such user exists,
        /// ps[0] throws; the exception is logged and that server adds no Guid. The collection is
        /// then limited to participants whose ParentGuid is in that set and whose Status is null or
        /// 'ACTI', sorted by name.
        /// </summary>
        protected virtual void ApplyParticipantsFilterAndSorting()
        {
            // получаем все сервера
            var list = Forms.MainForm.Global.ServerManager.ServersList;
            List<string> participantsGuids = new List<string>();

            foreach (var remoteServerBase in list)
            {
                try
                {
                    if (remoteServerBase.IsActive && remoteServerBase.IsConnected)
                    {
                        using (var ps = new XPCollection<dataSource.User>(_messagesUoW, new GroupOperator(GroupOperatorType.And, new BinaryOperator(@"ServerGuid", remoteServerBase.ServerID, BinaryOperatorType.Equal), new BinaryOperator(@"Code", remoteServerBase.Login, BinaryOperatorType.Equal))))
                        {
                            participantsGuids.Add(ps[0].Participant.Guid);
                        }
                    }
                }
                catch (Exception exc)
                {
                    client.Misc.Logger.Application.Error(string.Format(@"Не найден пользователь сервера с идентификатором {0} ({1})", remoteServerBase.ServerID, remoteServerBase.ServerName), exc);
                }
            }

            CriteriaOperator isActive = CriteriaOperator.Parse(@"isnull([Status],'ACTI')='ACTI'");
            CriteriaOperator forCurrentServers = new InOperator(@"ParentGuid", participantsGuids);
            this._participants.Filter = GroupOperator.Combine(GroupOperatorType.And, forCurrentServers, isActive);
			this._participants.Sorting.Add(new DevExpress.Xpo.SortProperty(@"<Participant>Name", DevExpress.Xpo.DB.SortingDirection.Ascending));
        }

		/// <summary>
		/// Reruns Init with the same page data, so the data reloads while the filter text and page
		/// number stay the same.
		/// </summary>
		public override void ProcessDataUpdates()
		{
			Init(PageData);
		}

		/// <summary>
		/// Custom buttons are added to the element count in ShowParticipants, so they take grid
		/// slots when pages are counted.
		/// </summary>
		protected virtual int CustomButtonsCount
		{
			get { return 0; }
		}

		protected virtual void AddCustomButtons()
		{
		}

		private void _btnOverview_Click(object sender, EventArgs e)
		{
			Control ctlSender = sender as Control;
			if (ctlSender != null)
			{
				TemplateRequestStateForm.Execute(this);
			}
		}

		/// <summary>
		/// The caller supplies the click handler; AllowHtmlString lets the caption's bold markup
		/// render.
		/// </summary>
		protected Control _CreateOverviewButton(EventHandler handler)
		{
			XtraGlassButton newCtl = new XtraGlassButton();
			newCtl.Cursor = Cursors.Hand;
			newCtl.Font = Tools.Client.Helpers.EditorHelpers.DefaultBoldFont;
			newCtl.ImageAlign = ContentAlignment.MiddleLeft;
			newCtl.Size = new Size(256, 64);
			newCtl.TabIndex = 0;
			newCtl.AllowHtmlString = true;
			newCtl.Text = "<b>КОНТРОЛЬ</b>\n(статистика сбора отчетности)";
			newCtl.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
			newCtl.ImageAlign = ContentAlignment.MiddleLeft;
			newCtl.Click += handler;

			newCtl.BackColor = Color.Indigo;

			return newCtl;
		}

		protected void ShowParticipants()
		{
			List<dataSource.Participant> participantsList = _GetParticipantsToShow(this._participants, m_edtFindString.Text);

			int filterElementsCount = participantsList.Count + CustomButtonsCount;
			// With 9 items per page, the subtraction on exact multiples avoids an extra empty
			// page: 9 elements gives floor(8/9)+1 = 1 page, 10 gives floor(10/9)+1 = 2, 18 gives
			// 2, and 0 gives 1.
			_pageCount = (int)Math.Floor(1m * (filterElementsCount > 0 && filterElementsCount % PageItemsCount == 0 ? filterElementsCount - 1 : filterElementsCount) / PageItemsCount) + 1;

            if(!m_chkViewStyle.Checked)
            {
                try
                {
                    this.m_layout.BeginUpdate();
                    this.m_layout.Clear();

                    // Starts at the first item of the current page (page 1 starts at index 9) and
                    // stops at the list end or when the grid holds 9 items.
                    for(int i = this.PageData.PageNumber * this.PageItemsCount;
                        i < participantsList.Count && this.m_layoutRoot.Count < this.PageItemsCount; i++)
                    {
                        this.AddItem(this.CreateParticipantControl(participantsList[i]));
                    }

                    this.AddCustomButtons();

                    // The bound is checked again after each added space, so the last row fills up:
                    // with 4 items, 4%3=1 adds one (5), then 5%3=2 with i=1 adds another (6), then
                    // 6%3=0 stops. With 0 items nothing is added.
                    for(int i = 0; i < this.m_layoutRoot.Count % 3; i++)
                    {
                        this._AddEmptySpace();
                    }
                }
                catch(Exception exc)
                {
                    // An error here, such as a participant with no known server, is logged and the
                    // tiles after it are not added. EndUpdate in finally keeps the layout from
                    // staying suspended.
                    Tools.Common.Helpers.Logging.ApplicationLogger.Error(Tools.Common.Helpers.Errors.FormatError(exc));
                }
                finally
                {
                    this.m_layout.EndUpdate();
                }
            }
            else
            {
                // List mode shows the whole filtered list with no paging and restores the focused
                // row and scroll position saved on double-click.
                this.m_participantBlankList.Init(participantsList);
                this.m_participantBlankList.FocusedRowHandle = this.PageData.FocusedRowHandle;
                this.m_participantBlankList.FirstVisibleRowHandle = this.PageData.FirstVisibleRowHandle;
            }

			// Refreshes the navigation buttons so they match the new _pageCount and view mode.
			UpdateBottomButtons();
		}

        protected virtual List<dataSource.Participant> _GetParticipantsToShow(XPCollection<dataSource.Participant> participants, string filterText)
		{
			return PageHelper.FilterCustomParticipants(participants, filterText);
		}

		/// <summary>
		/// Puts the control in the next free cell: column = count % 3, row = count / 3, each cell a
		/// third of the layout's width and height. The fifth item (count 4) goes to column 1, row
		/// 1, at (width, height).
		/// </summary>
		protected void AddItem(Control ctl)
		{
			int width = m_layout.Width / _columnsCount;
            int height = m_layout.Height / _rowsCount;
			int cnt = m_layoutRoot.Count;
			DevExpress.XtraLayout.LayoutControlItem itmContainer = new DevExpress.XtraLayout.LayoutControlItem();
			((System.ComponentModel.ISupportInitialize)(itmContainer)).BeginInit();
			m_layout.Controls.Add(ctl);
			ctl.TabIndex = cnt;
			itmContainer.Control = ctl;
			itmContainer.Location = new System.Drawing.Point(width * (cnt % _columnsCount), height * (cnt / _columnsCount));
			itmContainer.MaxSize = new System.Drawing.Size(width, height);
			itmContainer.MinSize = new System.Drawing.Size(0, height);
			itmContainer.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			itmContainer.Size = new System.Drawing.Size(width, height);
			itmContainer.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			itmContainer.TextLocation = DevExpress.Utils.Locations.Left;
			itmContainer.TextSize = new System.Drawing.Size(0, 0);
			itmContainer.TextToControlDistance = 0;
			itmContainer.TextVisible = false;

			m_layout.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { itmContainer});
			((System.ComponentModel.ISupportInitialize)(itmContainer)).EndInit();
		}

        /// <summary>
        /// Builds a tile whose Tag holds the participant so the click handler can read it back. It
        /// throws if the participant's server is unknown to the server manager.
        /// </summary>
        protected virtual Control CreateParticipantControl(dataSource.Participant participant)
		{
			XtraGlassButton newCtl = new XtraGlassButton();
			newCtl.Cursor = Cursors.Hand;
			newCtl.Font = Tools.Client.Helpers.EditorHelpers.DefaultBoldFont;
			newCtl.ImageAlign = ContentAlignment.TopLeft;
			newCtl.Size = new Size(256, 130);
			newCtl.TabIndex = 0;

			client.RemoteServerBase server = Forms.MainForm.Global.ServerManager.GetServer(participant.ServerGuid);
			if (server == null)
			{
				throw new Exception(string.Format("Не найден сервер для участника {0}", participant.Name));
			}

			Image serverImage = server.ServerImage;
			if (serverImage != null)
			{
				newCtl.Flag = serverImage;
			}
			newCtl.AllowHtmlString = true;
			// Placeholder {4} is filled with the fixed label passed last, not with a participant
			// field.
			newCtl.Text = string.Format(@"<b>{0}</b>" + "\r\n" + "{4}: <b>{1}</b>" + "\r\n" + "ИНН: {2} КПП: {3}"
				, participant.Name, participant.ServerName, participant.TaxCode, participant.KppCode, "Регулятор");
			newCtl.Tag = participant;
			newCtl.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
			newCtl.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			newCtl.Click += _btnParticipant_Click;


			// Only these three state codes change the colour and icon; any other value keeps the
			// button's default look.
			switch (participant.ResponcesCoordinationState)
			{
				case "RWRK":
					newCtl.BackColor = Color.Firebrick;
					newCtl.Image = Reporting.Client.CommonData.Properties.Resources.symbol_cancel_20_75;
					break;
				case "CRDN":
					newCtl.BackColor = PageHelper.DefaultButtonBackColor;
					newCtl.Image = Reporting.Client.CommonData.Properties.Resources.symbol_star_20_75;
					break;
				case "YCRD":
					newCtl.BackColor = Color.SeaGreen;
					newCtl.Image = Reporting.Client.CommonData.Properties.Resources.symbol_ok_20_75;
					break;
			}

			return newCtl;
		}

		/// <summary>
		/// Uses the same cell math as AddItem so the space goes in the next grid slot.
		/// </summary>
		private void _AddEmptySpace()
		{
			int width = m_layout.Width / _columnsCount;
            int height = m_layout.Height / _rowsCount;
			int cnt = m_layoutRoot.Count;
			DevExpress.XtraLayout.EmptySpaceItem itmEmptySpace = new DevExpress.XtraLayout.EmptySpaceItem();
			((System.ComponentModel.ISupportInitialize)(itmEmptySpace)).BeginInit();
			itmEmptySpace.Location = new System.Drawing.Point(width * (cnt % _columnsCount), height * (cnt / _columnsCount));
			itmEmptySpace.Size = new System.Drawing.Size(width, height);
			itmEmptySpace.TextSize = new System.Drawing.Size(0, 0);
			m_layout.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { itmEmptySpace});
			((System.ComponentModel.ISupportInitialize)(itmEmptySpace)).EndInit();
		}

		internal void OnParticipantClick(dataSource.Participant participant)
		{
			// Opens the request list for the clicked participant, starting at page 0.
			MainForm.Global.NavigateTo(ChildrenRequestForFillListPage.NavItem, true, new RequestListPageData(0, participant.Guid));
		}
				
		private void _btnParticipant_Click(object sender, EventArgs e)
		{
			Control ctlSender = sender as Control;
			if (ctlSender != null)
			{
				dataSource.Participant participant = ctlSender.Tag as dataSource.Participant;
				if (participant != null)
				{
					OnParticipantClick(participant);
				}
			}
		}

		protected override void UpdateBottomLeftButton()
		{
			// Disabled on the first page and always in list mode, which has no paging.
			m_btnLeft.Enabled = (PageData != null) && (PageData.PageNumber > 0) && !this.m_chkViewStyle.Checked;
		}

		protected override void UpdateBottomRightButton()
		{
			// Enabled only before the last page: with _pageCount 2 it is enabled on page 0 and
			// disabled on page 1.
			m_btnRight.Enabled = (PageData != null) && (PageData.PageNumber < (_pageCount - 1)) && !this.m_chkViewStyle.Checked;
		}

		protected override void OnCenterButtonClick()
		{
			MainForm.Global.NavigateTo(MainMenuPage.NavItem, false, null);
		}

		protected override void OnLeftButtonClick()
		{
			// Same range checks as the button state, so a stale click cannot move past either end.
			if (PageData.PageNumber > 0)
			{
				PageData.PageNumber--;
				ShowParticipants();
			}
		}

		protected override void OnRightButtonClick()
		{
			if (PageData.PageNumber < (_pageCount - 1))
			{
				PageData.PageNumber++;
				ShowParticipants();
			}
		}

        /// <summary>
        /// Switches to grid view when Load fires; if the box was checked, CheckedChanged also saves
        /// false as the user's style.
        /// </summary>
        private void BaseParticipantListPage_Load(object sender, EventArgs e)
        {
            this.m_chkViewStyle.Checked = false;
        }

        /// <summary>
        /// A new search restarts at page 0 and sends the same filter to the list control, so both
        /// views show the same subset.
        /// </summary>
        private void m_edtFindString_TextChanged(object sender, EventArgs e)
        {
            if(!_isLoading)
            {
                this.PageData.SetFilter(this.m_edtFindString.Text);
                this.PageData.PageNumber = 0;
                this.m_participantBlankList.SetFilter(this.PageData.Filter);
                this.ShowParticipants();
            }
        }

        private void m_participantBlankList_FocusedRowDoubleClick(object sender, EventArgs e)
        {
            // An empty Guid means no row is focused, so nothing happens.
            string focusedParticipantGuid = this.m_participantBlankList.FocusedObjectGuid;
            if(!Tools.Common.Helpers.Utils.IsEmpty(focusedParticipantGuid))
            {
	            // Saves the focus and scroll position in the page data so a later list-mode
	            // ShowParticipants can restore them.
	            this.PageData.FocusedRowHandle = this.m_participantBlankList.FocusedRowHandle;
	            this.PageData.FirstVisibleRowHandle = this.m_participantBlankList.FirstVisibleRowHandle;
	            try
	            {
	                dataSource.Participant participant = this._participants.Lookup(focusedParticipantGuid);
	                this.OnParticipantClick(participant);
	            }
	            catch (Exception exc)
	            {
	                // A failed lookup or navigation is logged and shown to the user instead of
	                // being thrown.
	                Tools.Common.Helpers.Logging.ApplicationLogger.Error(Tools.Common.Helpers.Errors.FormatError(exc));
	                Tools.Client.Helpers.MsgBox.ShowErrorBox(MainForm.Global, exc);
	            }
            }
        }

        private void m_chkViewStyle_CheckedChanged(object sender, EventArgs e)
        {
            // Panel visibility is switched before redrawing, so only the view that
            // ShowParticipants fills is visible.
            bool boolValue = (sender as DevExpress.XtraEditors.CheckEdit).Checked;
            if(boolValue)
            {
                this.m_panelContent.Visible = false;
                this.m_participantBlankList.Visible = true;
            }
            else
            {
                this.m_panelContent.Visible = true;
                this.m_participantBlankList.Visible = false;
            }

            try
            {
                // The style is saved first, then the buttons are updated for the new mode (paging
                // is off in list mode), then the page redraws; any error is logged.
                this.SaveListViewStyle(boolValue);
                this.UpdateBottomButtons();
                this.ShowParticipants();
            }
            catch(Exception exc)
            {
				client.Misc.Logger.Application.Error(Tools.Common.Helpers.Errors.FormatError(exc));
            }
        }

        private bool GetListViewStyle()
        {
            // Reloads the settings before reading so the stored value is returned, not an older
            // cached one.
            client.Misc.AppSettings.Global.UserView.Load();

            return client.Misc.AppSettings.Global.UserView.RequestsRepresentationStyleList;
        }

        private void SaveListViewStyle(bool asList)
        {
            // The new value is written to disk right away, so it applies the next time the page
            // initialises.
            client.Misc.AppSettings.Global.UserView.RequestsRepresentationStyleList = asList;
            client.Misc.AppSettings.Global.UserView.Save();
        }
    }
}
