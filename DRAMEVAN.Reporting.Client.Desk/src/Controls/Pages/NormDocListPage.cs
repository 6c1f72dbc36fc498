/*
 * Shows a searchable list of normative documents and opens the focused one's detail page. Init
 * loads NormDocument objects through the page's unit of work, sorted so actual and then new
 * documents come first. It then restores the search text, focused row and first visible row kept
 * in NormDocListPageData. Typing in the search box stores the text in the page data and passes the
 * resulting filter to the list. The right button, or a double-click on a row, saves the list
 * position back into the page data before navigating away.
 */
#region

using System;
using System.Drawing;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Content;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Common.Helpers;

#endregion

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	internal class NormDocListPage : BasePageControl
	{
		#region Variables

		/// <summary>
		/// Static navigation entry for this page; ThisNavItem returns it.
		/// </summary>
		internal static NavigationItem NavItem = new NavigationItem(
			"NormDocListPage",
			"Нормативные документы",
			"Выберите, пожалуйста, нормативный документ для просмотра подробной информации.",
			Resources.lesson_planning_info_64
		);

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraLayout.LayoutControl m_layout;
		private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
		private TextEdit m_edtFindString;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
		private NormDocList m_list;

		#endregion

		#region Constructors

		public NormDocListPage()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		internal override NavigationItem ThisNavItem
		{
			get { return NavItem; }
		}

		/// <summary>
		/// Null when the data given to Init is not a NormDocListPageData; Init rejects that case
		/// with an ArgumentException.
		/// </summary>
		internal NormDocListPageData PageData
		{
			get
			{
				return base.PageData as NormDocListPageData;
			}
		}

		internal override Color RightBottomButtonBackColor
		{
			get { return Color.Green; }
		}
		
		#endregion

		#region Methods

		internal override void Init(object pageData)
		{
			base.Init(pageData);

			if (PageData == null)
			{
				throw new ArgumentException(@"Данные для страницы имеют неизвестный формат.");
			}

			var collection = new XPCollection<NormDocument>(Uow);


			if (collection == null)
			{
				throw new ArgumentException(@"Данные для страницы имеют неизвестный формат.");
			}

			// Descending on both flags puts actual documents first and, within each of those
			// groups, new documents before the rest.
			collection.Sorting = new SortingCollection
			{
				new SortProperty("<NormDocument>IsActual", DevExpress.Xpo.DB.SortingDirection.Descending),
                new SortProperty("<NormDocument>IsNewDoc", DevExpress.Xpo.DB.SortingDirection.Descending)
			};


			m_list.Init(collection);

			// Assigning the saved text raises TextChanged when it differs from the current text,
			// so the filter is reapplied before the saved focused and first visible rows are set.
			m_edtFindString.Text = PageData.RowFilter;
            m_list.FocusedRowHandle = PageData.FocusedRowHandle;
            m_list.FirstVisibleRowHandle = PageData.FirstVisibleRowHandle;

            UpdateBottomButtons();
		}

		private void _textEdit_Enter(object sender, EventArgs e)
		{
			TextEdit textEdit = sender as TextEdit;
			if (textEdit != null)
			{
				textEdit.DeselectAll();
			}
		}

		protected override void UpdateBottomLeftButton()
		{
			// The left button stays disabled on this page.
			m_btnLeft.Enabled = false;
		}

		protected override void UpdateBottomRightButton()
		{
			// Details can be opened only while the list has a focused object with a non-empty
			// GUID.
			m_btnRight.Enabled = !Utils.IsEmpty(m_list.FocusedObjectGuid);
		}

		protected override void OnRightButtonClick()
		{
			string guid = m_list.FocusedObjectGuid;
			if (!Utils.IsEmpty(guid))
			{
                // Keep the list position in the page data so Init can restore it when this page
                // data is shown again.
                PageData.FocusedRowHandle = m_list.FocusedRowHandle;
                PageData.FirstVisibleRowHandle = m_list.FirstVisibleRowHandle;

                MainForm.Global.NavigateTo(NormDocPage.NavItem, true, new NormDocPageData(guid));
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Handlers

		private void m_edtFindString_TextChanged(object sender, EventArgs e)
		{
			// The page data turns the raw text into Filter and keeps the text, which Init later
			// puts back into the search box.
			PageData.SetFilter(m_edtFindString.Text);

			m_list.SetFilter(PageData.Filter);
		}

		private void m_list_FocusedRowChanged(object sender, EventArgs e)
		{
			UpdateBottomRightButton();
		}

		private void m_list_FocusedRowDoubleClick(object sender, EventArgs e)
		{
			// A double-click opens details the same way as the right button.
			OnRightButtonClick();
		}

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			m_layout = new DevExpress.XtraLayout.LayoutControl();
			m_edtFindString = new TextEdit();
			m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
			layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
			m_list = new NormDocList();
			((System.ComponentModel.ISupportInitialize)(m_panelContent)).BeginInit();
			m_panelContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(m_panelButtons)).BeginInit();
			m_panelButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(m_layout)).BeginInit();
			m_layout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(m_edtFindString.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(m_layoutRoot)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).BeginInit();
			SuspendLayout();
			// 
			// m_panelContent
			// 
			m_panelContent.Controls.Add(m_list);
			m_panelContent.Controls.Add(m_layout);
			m_panelContent.Padding = new System.Windows.Forms.Padding(4);
			m_panelContent.TabIndex = 0;
			// 
			// m_btnRight
			// 
			m_btnRight.Image = Resources.arrow_forward_24_75;
			m_btnRight.Text = "Подробнее";
			// 
			// m_layout
			// 
			m_layout.AllowCustomization = false;
			m_layout.Controls.Add(m_edtFindString);
			m_layout.Dock = System.Windows.Forms.DockStyle.Top;
			m_layout.Location = new Point(4, 4);
			m_layout.Name = "m_layout";
			m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
			m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
			m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroups;
			m_layout.OptionsView.HighlightFocusedItem = true;
			m_layout.Root = m_layoutRoot;
			m_layout.Size = new Size(896, 33);
			m_layout.TabIndex = 0;
			m_layout.Text = "layoutControl1";
			// 
			// m_edtFindString
			// 
			m_edtFindString.Location = new Point(47, 4);
			m_edtFindString.Name = "m_edtFindString";
			m_edtFindString.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
			m_edtFindString.Properties.Appearance.Options.UseFont = true;
			m_edtFindString.Size = new Size(845, 22);
			m_edtFindString.StyleController = m_layout;
			m_edtFindString.TabIndex = 4;
			m_edtFindString.TextChanged += new EventHandler(m_edtFindString_TextChanged);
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
			m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = HorzAlignment.Far;
			m_layoutRoot.CustomizationFormText = "Root";
			m_layoutRoot.GroupBordersVisible = false;
			m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
				layoutControlItem1});
			m_layoutRoot.Location = new Point(0, 0);
			m_layoutRoot.Name = "Root";
			m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
			m_layoutRoot.Size = new Size(896, 33);
			m_layoutRoot.Text = "Root";
			m_layoutRoot.TextVisible = false;
			// 
			// layoutControlItem1
			// 
			layoutControlItem1.Control = m_edtFindString;
			layoutControlItem1.CustomizationFormText = "Строка поиска";
			layoutControlItem1.Location = new Point(0, 0);
			layoutControlItem1.Name = "layoutControlItem1";
			layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			layoutControlItem1.Size = new Size(896, 33);
			layoutControlItem1.Text = "Найти";
			layoutControlItem1.TextSize = new Size(35, 16);
			layoutControlItem1.TextToControlDistance = 8;
			// 
			// m_list
			// 
			m_list.Dock = System.Windows.Forms.DockStyle.Fill;
			m_list.Location = new Point(4, 37);
			m_list.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			m_list.Name = "m_list";
			m_list.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
			m_list.Size = new Size(896, 395);
			m_list.TabIndex = 1;
			m_list.FocusedRowChanged += new EventHandler(m_list_FocusedRowChanged);
			m_list.FocusedRowDoubleClick += new EventHandler(m_list_FocusedRowDoubleClick);
			// 
			// NormDocListPage
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			Name = "NormDocListPage";
			((System.ComponentModel.ISupportInitialize)(m_panelContent)).EndInit();
			m_panelContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(m_panelButtons)).EndInit();
			m_panelButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(m_layout)).EndInit();
			m_layout.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(m_edtFindString.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(m_layoutRoot)).EndInit();
			((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).EndInit();
			ResumeLayout(false);
		}

		#endregion
	}
}
