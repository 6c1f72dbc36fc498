/*
 * Hosts a WebBrowser and a check box in a DevExpress layout. When the page loads outside the
 * designer, it opens help.chm from the startup directory through HtmlHelpSystem and shows the
 * file's default topic. The center button, wired in InitializeComponent, writes the check box
 * state to a per-user registry value named after the entry assembly's version. The left and right
 * buttons inherited from the base page are hidden. InitializeComponent must run before OnLoad,
 * because OnLoad walks m_layout.Controls.
 */
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	using DRAMEVAN.Reporting.Client.CommonData.Properties;
	using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
	using DRAMEVAN.Tools.Client.Helpers;
	using DRAMEVAN.Tools.Common.Helpers;
	using HtmlHelp;
	using HtmlHelp.ChmDecoding;
	using Microsoft.Win32;
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Help page that shows the default topic of the bundled help file and saves the "what's new"
	/// flag for the running version.
	/// </summary>
	internal class HelpBrowserPage : BasePageControl
	{
		/// <summary>
		/// Shared static item, so every instance of this page returns the same NavigationItem
		/// object through ThisNavItem.
		/// </summary>
		internal static NavigationItem NavItem = new NavigationItem("HelpBrowserPage", "Справка", "Выберите, пожалуйста, раздел, справки.", Resources.help_32);
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraLayout.LayoutControl m_layout;
		private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
		private DevExpress.XtraLayout.LayoutControlItem m_layoutBrowser;
		private DevExpress.XtraLayout.LayoutControlItem m_layoutShowWhatsNew;
		private DevExpress.XtraEditors.CheckEdit m_chkShowWhatIsNew;
		private WebBrowser webBrowser1;

		protected override void Dispose(System.Boolean disposing)
		{
			// Releases designer-owned components only on explicit disposal, not from a finalizer.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.m_layout = new DevExpress.XtraLayout.LayoutControl();
			this.m_chkShowWhatIsNew = new DevExpress.XtraEditors.CheckEdit();
			this.webBrowser1 = new System.Windows.Forms.WebBrowser();
			this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
			this.m_layoutBrowser = new DevExpress.XtraLayout.LayoutControlItem();
			this.m_layoutShowWhatsNew = new DevExpress.XtraLayout.LayoutControlItem();
			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
			this.m_panelContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
			this.m_panelButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
			this.m_layout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_chkShowWhatIsNew.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutBrowser)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutShowWhatsNew)).BeginInit();
			this.SuspendLayout();
			// 
			// m_panelContent
			// 
			this.m_panelContent.Controls.Add(this.m_layout);
			this.m_panelContent.Padding = new System.Windows.Forms.Padding(4, 4, 4, 5);
			// 
			// m_btnRight
			// 
			this.m_btnRight.Visible = false;
			// 
			// m_btnCenter
			// 
			this.m_btnCenter.Click += new System.EventHandler(this.m_btnCenter_Click);
			// 
			// m_btnLeft
			// 
			this.m_btnLeft.Visible = false;
			// 
			// m_layout
			// 
			this.m_layout.Controls.Add(this.m_chkShowWhatIsNew);
			this.m_layout.Controls.Add(this.webBrowser1);
			this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_layout.Location = new System.Drawing.Point(4, 4);
			this.m_layout.Name = "m_layout";
			this.m_layout.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(693, 221, 250, 350);
			this.m_layout.Root = this.m_layoutRoot;
			this.m_layout.Size = new System.Drawing.Size(896, 427);
			this.m_layout.TabIndex = 8;
			this.m_layout.Text = "layoutControl1";
			// 
			// m_chkShowWhatIsNew
			// 
			this.m_chkShowWhatIsNew.EditValue = true;
			this.m_chkShowWhatIsNew.Location = new System.Drawing.Point(2, 406);
			this.m_chkShowWhatIsNew.Name = "m_chkShowWhatIsNew";
			this.m_chkShowWhatIsNew.Properties.Caption = "Отображать информацию о новой версии при следующем запуске";
			this.m_chkShowWhatIsNew.Size = new System.Drawing.Size(892, 19);
			this.m_chkShowWhatIsNew.StyleController = this.m_layout;
			this.m_chkShowWhatIsNew.TabIndex = 8;
			// 
			// webBrowser1
			// 
			this.webBrowser1.AllowWebBrowserDrop = false;
			this.webBrowser1.Location = new System.Drawing.Point(2, 2);
			this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Size = new System.Drawing.Size(892, 400);
			this.webBrowser1.TabIndex = 9;
			// 
			// m_layoutRoot
			// 
			this.m_layoutRoot.AllowDrawBackground = false;
			this.m_layoutRoot.AllowHide = false;
			this.m_layoutRoot.CustomizationFormText = "m_layoutRoot";
			this.m_layoutRoot.GroupBordersVisible = false;
			this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
			this.m_layoutBrowser,
			this.m_layoutShowWhatsNew});
			this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
			this.m_layoutRoot.Name = "Root";
			this.m_layoutRoot.Size = new System.Drawing.Size(896, 427);
			this.m_layoutRoot.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			this.m_layoutRoot.Text = "Root";
			this.m_layoutRoot.TextVisible = false;
			// 
			// m_layoutBrowser
			// 
			this.m_layoutBrowser.Control = this.webBrowser1;
			this.m_layoutBrowser.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_layoutBrowser.CustomizationFormText = "m_layoutBrowser";
			this.m_layoutBrowser.Location = new System.Drawing.Point(0, 0);
			this.m_layoutBrowser.Name = "m_layoutBrowser";
			this.m_layoutBrowser.Size = new System.Drawing.Size(896, 404);
			this.m_layoutBrowser.Text = "m_layoutBrowser";
			this.m_layoutBrowser.TextSize = new System.Drawing.Size(0, 0);
			this.m_layoutBrowser.TextToControlDistance = 0;
			this.m_layoutBrowser.TextVisible = false;
			// 
			// m_layoutShowWhatsNew
			// 
			this.m_layoutShowWhatsNew.Control = this.m_chkShowWhatIsNew;
			this.m_layoutShowWhatsNew.CustomizationFormText = "Отображать информацию о новой версии при следующем запуске";
			this.m_layoutShowWhatsNew.Location = new System.Drawing.Point(0, 404);
			this.m_layoutShowWhatsNew.Name = "m_layoutShowWhatsNew";
			this.m_layoutShowWhatsNew.Size = new System.Drawing.Size(896, 23);
			this.m_layoutShowWhatsNew.Text = "m_layoutShowWhatsNew";
			this.m_layoutShowWhatsNew.TextSize = new System.Drawing.Size(0, 0);
			this.m_layoutShowWhatsNew.TextToControlDistance = 0;
			this.m_layoutShowWhatsNew.TextVisible = false;
			// 
			// HelpBrowserPage
			// 
			this.Name = "HelpBrowserPage";
			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
			this.m_panelContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
			this.m_panelButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
			this.m_layout.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_chkShowWhatIsNew.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutBrowser)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutShowWhatsNew)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion Component Designer generated code

		internal override NavigationItem ThisNavItem
		{
			get
			{
				return NavItem;
			}
		}

		/// <summary>
		/// Builds the controls only; the help file is not opened until OnLoad.
		/// </summary>
		public HelpBrowserPage()
		{
			this.InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Skipped in the designer, so design-time hosting never opens the help file or reads
			// TEMP.
			if (!this.DesignMode)
			{
				foreach (Control ctrl in m_layout.Controls)
				{
					// Exact type match, so subclasses of XtraGlassButton keep their color; only
					// direct children of the layout are checked.
					if (ctrl.GetType() == typeof(XtraGlassButton))
						((XtraGlassButton)ctrl).BackColor = PageHelper.DefaultButtonBackColor;
				}

				this.Cursor = Cursors.WaitCursor;
				HtmlHelpSystem help = new HtmlHelpSystem();
				// UrlPrefix and UseHH2TreePics are set through the type, so they apply
				// process-wide and not just to this instance.
				HtmlHelpSystem.UrlPrefix = "mk:@MSITStore:";
				string tempDir = Environment.GetEnvironmentVariable("TEMP");
				// Falls back to TMP only when TEMP is unset or empty; the help file's dump data is written
				// to this directory.
				if (string.IsNullOrEmpty(tempDir))
				{
					tempDir = Environment.GetEnvironmentVariable("TMP");
				}
				// If TEMP and TMP are both unset, tempDir is still null or empty when it is passed
				// here.
				DumpingInfo fileFromEngine = new DumpingInfo(DumpingFlags.DumpTextTOC | DumpingFlags.DumpBinaryTOC | DumpingFlags.DumpTextIndex | DumpingFlags.DumpBinaryIndex | DumpingFlags.DumpStrings | DumpingFlags.DumpUrlStr, tempDir, DumpCompression.Medium);
				HtmlHelpSystem.UrlPrefix = "mk:@MSITStore:";
				HtmlHelpSystem.UseHH2TreePics = false;
				try
				{
					// "help.chm" is looked up in the application's startup directory, independent of
					// the process's current working directory.
					help.OpenFile(System.IO.Path.Combine(Application.StartupPath, "help.chm"), fileFromEngine);
					// The default topic string is handed to the browser as is.
					NavigateBrowser(help.DefaultTopic);
					GC.Collect();
				}
				finally
				{
					// Restores the cursor even when opening the file or navigating throws.
					Cursor = Cursors.Arrow;
				}
			}
		}

		/// <summary>
		/// Navigate returns before the page finishes loading, so the caller does not wait for the
		/// topic to render.
		/// </summary>
		private void NavigateBrowser(string url)
		{
			webBrowser1.Navigate(url);
		}

		private void m_btnCenter_Click(object sender, EventArgs e)
		{
			RegistryKey appKey = null;
			try
			{
				// Opened writable; created only when the open returns null.
				appKey = Registry.CurrentUser.OpenSubKey(AppSettingsBase.AppRegPath + "\\helpdata", true);;
				if (appKey == null)
				{
					// Registry key names are case-insensitive, so "Helpdata" names the same key
					// the open above looked for.
					appKey = Registry.CurrentUser.CreateSubKey(AppSettingsBase.AppRegPath + "\\Helpdata",
						RegistryKeyPermissionCheck.ReadWriteSubTree);

				}
				if (appKey != null)
				{
					var _info = new DramevanAssemblyInfo(System.Reflection.Assembly.GetEntryAssembly());
					// The value name carries the entry assembly's version, so each version keeps
					// its own flag and a newly installed version starts with no stored value.
					RegHelper.SetRegValue(appKey, "ASver_" + _info.Version, this.m_chkShowWhatIsNew.Checked);
				}
			}
			finally
			{
				// Closed in finally so the handle is released even if writing the value throws.
				if (appKey != null)
					appKey.Close();
			}
		}
	}
}
