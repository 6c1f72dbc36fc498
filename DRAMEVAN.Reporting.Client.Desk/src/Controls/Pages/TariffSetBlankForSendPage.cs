/*
 * Shows a template's name, regulator, description, sector with year and state in edits that cannot
 * be changed, and sends clicks in the response list to the page for one application or for a set.
 * The base page supplies Request and the panels. ShowRequest fills the edits.
 * FilterRequestResponses keeps the default response filtering. OnLoad locks the edits at run time.
 * The edits exist only after InitializeComponent, which the constructor calls, puts them into
 * m_panelTop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    /// <summary>
    /// Страница отправки шаблона (бланка заявления): сведения о шаблоне и список заявлений по нему;
    /// можно открыть заявление, создать новое или отправить набор заявлений.
    /// </summary>
    internal class TariffSetBlankForSendPage : BaseRequestForSendPage
    {
        /// <summary>
        /// Returned by ThisNavItem; its key matches the Name given to the control in
        /// InitializeComponent.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem(
            "TariffSetBlankForSendPage", "Шаблон",
            "Создайте, пожалуйста, новое заявление или выберите ранее отправленное для отправки изменений.",
            Resources.invoice_up_64);

        private System.ComponentModel.IContainer components;
        private LayoutControl m_layout;
        private LayoutControlGroup m_layoutRoot;
        private TextEdit m_edtName;
        private TextEdit m_edtServer;
        private MemoEdit m_edtDescription;
        private TextEdit m_edtSector;
        private TextEdit m_edtState;
        private LayoutControlItem m_lciName;
        private LayoutControlItem m_lciServer;
        private LayoutControlItem m_lciDescription;
        private LayoutControlItem m_lciSector;
        private LayoutControlItem m_lciState;

        internal override NavigationItem ThisNavItem { get { return NavItem; } }

        /// <summary>
        /// Страница шаблона (заявлений), а не запроса.
        /// </summary>
        internal override bool IsRequest { get { return false; } }

        public TariffSetBlankForSendPage()
        {
            InitializeComponent();
        }

        protected override void ShowRequest()
        {
            m_edtName.Text = Request.Name;
            m_edtDescription.Text = Request.Description;
            // Sector and display year are joined with a comma into one field.
            m_edtSector.Text = Request.SectorName + ", " + Request.DisplayYear;
            // The main server gets a fixed caption instead of its own server name.
            m_edtServer.Text = MainForm.GetServer(Request).IsMainServer ? "Центральный регулятор" : Request.ServerName;
            // The lowercased actor word is passed into the state name text.
            m_edtState.Text = Request.GetStateName("Регулятором".ToLower());

            // The state comment is attached as a super tip only when it is not empty.
            if (!Utils.IsEmpty(Request.StateComment))
                m_edtState.SuperTip = _CreateSuperTip("Состояние шаблона", Request.StateComment, Resources.comments_32);
        }

        protected override void FilterRequestResponses(ref Request request)
        {
            DefaultFilterRequestResponses(ref request);
        }

        /// <summary>
        /// Заявления по шаблону открываются на страницах шаблона: одно - на странице заявления, набор - на
        /// странице набора шаблонов.
        /// </summary>
        protected override void m_responseList_ResponseClick(object sender, Content.ResponseClickEventArgs e)
        {
            // Buttons for a new response carry no Response, so an empty Guid is passed on.
            string responseGuid = e.ResponseData.Response != null ? e.ResponseData.Response.Guid : string.Empty;
            // Response and NewResponse both open the single-application page; NewMultipleResponse
            // opens the set page with the extra true flag; any other type throws.
            if (e.ResponseData.Type == Content.ResponseButtonDataType.Response || e.ResponseData.Type == Content.ResponseButtonDataType.NewResponse)
                MainForm.Global.NavigateTo(TariffSetResponsePage.NavItem, true, new ResponsePageData(Request.Guid, responseGuid));
            else if (e.ResponseData.Type == Content.ResponseButtonDataType.NewMultipleResponse)
                MainForm.Global.NavigateTo(TariffSetResponsesPage.NavItem, true, new ResponsePageData(Request.Guid, responseGuid, true));
            else
                throw new Exception("Неизвестная операция");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Skipped in the designer, so design-time loading leaves the edits as they are.
            if (!DesignMode)
            {
                // The edits only display the template, so editing is switched off for all five.
                EditorHelpers.EnableEditControl(false, m_edtName, m_edtDescription, m_edtSector, m_edtState, m_edtServer);
            }
        }

        private void _textEdit_Enter(object sender, EventArgs e)
        {
            // Focus handling for every edit is left to the base page.
            OnTextEditEnter(sender);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Three rows: name and regulator, the description at a fixed 48 pixel height, then sector
        /// and state.
        /// </summary>
        private void InitializeComponent()
        {
            m_layout = new LayoutControl();
            m_edtName = new TextEdit();
            m_edtServer = new TextEdit();
            m_edtDescription = new MemoEdit();
            m_edtSector = new TextEdit();
            m_edtState = new TextEdit();
            m_layoutRoot = new LayoutControlGroup();
            m_lciName = new LayoutControlItem();
            m_lciServer = new LayoutControlItem();
            m_lciDescription = new LayoutControlItem();
            m_lciSector = new LayoutControlItem();
            m_lciState = new LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(m_panelTop)).BeginInit();
            m_panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_panelContent)).BeginInit();
            m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_panelButtons)).BeginInit();
            m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_layout)).BeginInit();
            m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_edtName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtServer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtDescription.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtSector.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtState.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciSector)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciState)).BeginInit();
            SuspendLayout();
            // 
            // m_panelTop
            // 
            m_panelTop.Controls.Add(m_layout);
            // 
            // m_layout
            // 
            m_layout.AllowCustomization = false;
            m_layout.Controls.Add(m_edtName);
            m_layout.Controls.Add(m_edtServer);
            m_layout.Controls.Add(m_edtDescription);
            m_layout.Controls.Add(m_edtSector);
            m_layout.Controls.Add(m_edtState);
            m_layout.Dock = DockStyle.Fill;
            m_layout.Location = new Point(0, 0);
            m_layout.Name = "m_layout";
            m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroupsRecursive;
            m_layout.OptionsView.HighlightFocusedItem = true;
            m_layout.Root = m_layoutRoot;
            m_layout.Size = new Size(896, 111);
            m_layout.TabIndex = 4;
            m_layout.Text = "layoutControl1";
            // 
            // m_edtName
            // 
            m_edtName.EditValue = "";
            m_edtName.Location = new Point(87, 4);
            m_edtName.Name = "m_edtName";
            m_edtName.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtName.Properties.Appearance.Options.UseFont = true;
            m_edtName.Size = new Size(458, 22);
            m_edtName.StyleController = m_layout;
            m_edtName.TabIndex = 7;
            m_edtName.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_edtServer
            // 
            m_edtServer.EditValue = "Региональный сервер";
            m_edtServer.Location = new Point(658, 4);
            m_edtServer.Name = "m_edtServer";
            m_edtServer.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtServer.Properties.Appearance.Options.UseFont = true;
            m_edtServer.Properties.Appearance.Options.UseTextOptions = true;
            m_edtServer.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            m_edtServer.Size = new Size(234, 22);
            m_edtServer.StyleController = m_layout;
            m_edtServer.TabIndex = 10;
            m_edtServer.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_edtDescription
            // 
            m_edtDescription.EditValue = "";
            m_edtDescription.Location = new Point(87, 34);
            m_edtDescription.Name = "m_edtDescription";
            m_edtDescription.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtDescription.Properties.Appearance.Options.UseFont = true;
            m_edtDescription.Size = new Size(805, 40);
            m_edtDescription.StyleController = m_layout;
            m_edtDescription.TabIndex = 4;
            m_edtDescription.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_edtSector
            // 
            m_edtSector.EditValue = "Сфера деятельности";
            m_edtSector.Location = new Point(87, 82);
            m_edtSector.Name = "m_edtSector";
            m_edtSector.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtSector.Properties.Appearance.Options.UseFont = true;
            m_edtSector.Size = new Size(317, 22);
            m_edtSector.StyleController = m_layout;
            m_edtSector.TabIndex = 5;
            m_edtSector.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_edtState
            // 
            m_edtState.EditValue = "На заполнение";
            m_edtState.Location = new Point(500, 82);
            m_edtState.Name = "m_edtState";
            m_edtState.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtState.Properties.Appearance.Options.UseFont = true;
            m_edtState.Properties.Appearance.Options.UseTextOptions = true;
            m_edtState.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            m_edtState.Size = new Size(392, 22);
            m_edtState.StyleController = m_layout;
            m_edtState.TabIndex = 6;
            m_edtState.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_layoutRoot
            // 
            m_layoutRoot.AllowDrawBackground = false;
            m_layoutRoot.AllowHide = false;
            m_layoutRoot.AppearanceGroup.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            m_layoutRoot.AppearanceItemCaption.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
            m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            m_layoutRoot.GroupBordersVisible = false;
            m_layoutRoot.Items.AddRange(new BaseLayoutItem[] {
                m_lciName,
                m_lciServer,
                m_lciDescription,
                m_lciSector,
                m_lciState});
            m_layoutRoot.Location = new Point(0, 0);
            m_layoutRoot.Name = "m_layoutRoot";
            m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            m_layoutRoot.Size = new Size(896, 111);
            m_layoutRoot.TextVisible = false;
            // 
            // m_lciName
            // 
            m_lciName.Control = m_edtName;
            m_lciName.CustomizationFormText = "Шаблон:";
            m_lciName.Location = new Point(0, 0);
            m_lciName.Name = "m_lciName";
            m_lciName.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            m_lciName.Size = new Size(549, 30);
            m_lciName.Text = "Шаблон";
            m_lciName.TextSize = new Size(75, 20);
            // 
            // m_lciServer
            // 
            m_lciServer.Control = m_edtServer;
            m_lciServer.CustomizationFormText = "Регулятор:";
            m_lciServer.Location = new Point(549, 0);
            m_lciServer.Name = "m_lciServer";
            m_lciServer.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            m_lciServer.Size = new Size(347, 30);
            m_lciServer.Text = "Регулятор";
            m_lciServer.TextSize = new Size(97, 20);
            // 
            // m_lciDescription
            // 
            m_lciDescription.Control = m_edtDescription;
            m_lciDescription.CustomizationFormText = "Описание:";
            m_lciDescription.Location = new Point(0, 30);
            m_lciDescription.MaxSize = new Size(0, 48);
            m_lciDescription.MinSize = new Size(100, 48);
            m_lciDescription.Name = "m_lciDescription";
            m_lciDescription.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            m_lciDescription.Size = new Size(896, 48);
            m_lciDescription.SizeConstraintsType = SizeConstraintsType.Custom;
            m_lciDescription.Text = "Описание";
            m_lciDescription.TextSize = new Size(75, 20);
            // 
            // m_lciSector
            // 
            m_lciSector.Control = m_edtSector;
            m_lciSector.CustomizationFormText = "Сфера:";
            m_lciSector.Location = new Point(0, 78);
            m_lciSector.MaxSize = new Size(0, 30);
            m_lciSector.MinSize = new Size(195, 30);
            m_lciSector.Name = "m_lciSector";
            m_lciSector.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            m_lciSector.Size = new Size(408, 33);
            m_lciSector.SizeConstraintsType = SizeConstraintsType.Custom;
            m_lciSector.Text = "Сфера";
            m_lciSector.TextAlignMode = TextAlignModeItem.CustomSize;
            m_lciSector.TextSize = new Size(75, 20);
            m_lciSector.TextToControlDistance = 8;
            // 
            // m_lciState
            // 
            m_lciState.Control = m_edtState;
            m_lciState.CustomizationFormText = "Состояние:";
            m_lciState.Location = new Point(408, 78);
            m_lciState.MaxSize = new Size(0, 30);
            m_lciState.MinSize = new Size(300, 30);
            m_lciState.Name = "m_lciState";
            m_lciState.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            m_lciState.Size = new Size(488, 33);
            m_lciState.SizeConstraintsType = SizeConstraintsType.Custom;
            m_lciState.Text = "Состояние";
            m_lciState.TextAlignMode = TextAlignModeItem.CustomSize;
            m_lciState.TextSize = new Size(80, 20);
            m_lciState.TextToControlDistance = 8;
            // 
            // TariffSetBlankForSendPage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            Name = "TariffSetBlankForSendPage";
            ((System.ComponentModel.ISupportInitialize)(m_panelTop)).EndInit();
            m_panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_panelContent)).EndInit();
            m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_panelButtons)).EndInit();
            m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_layout)).EndInit();
            m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_edtName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtServer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtDescription.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtSector.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_edtState.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciSector)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_lciState)).EndInit();
            ResumeLayout(false);
        }
    }
}
