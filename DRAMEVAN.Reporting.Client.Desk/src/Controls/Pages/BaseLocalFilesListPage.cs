/*
 * A Windows Forms page base that shows and persists a template's local files. Init loads the
 * request and template by Guid into the page's unit of work and hands them to the embedded
 * file-list control. Each FileListChanged event from that control commits the unit of work and
 * then refreshes states and buttons. Leaving the page performs one more save. Subclasses must
 * supply ShowFilesList and UpdateStates, and IsRequest wherever it is read, because the base
 * versions throw.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using Microsoft.Win32;

#endregion
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages {
	#region Local files list page control

	/// <summary>
	/// Base page control with the list of template local files.
	/// </summary>
	internal class BaseLocalFilesListPage : BasePageControl {
        #region data
        protected Request Request;
        protected Template Template;
        #endregion

        #region Form data and events

        internal virtual bool IsRequest {
            get {
                // The base throws, so any subclass whose Init can reach the unknown-request
                // message needs an override.
                throw new Exception( DRAMEVAN.Tools.Common.Properties.CommonResources.ErrorMethodNotRealized );
            }
        }
    
        /// <summary>
        /// Colours the right button, which the designer labels as a send action.
        /// </summary>
        internal override Color RightBottomButtonBackColor {
            get { return Color.Green; }
        }

        internal LocalFilesPageData PageData
        {
            // The as-cast yields null when the page was given data of another type; Init rejects
            // that case.
            get { return base.PageData as LocalFilesPageData; }
        }

        #endregion

        #region Page initialization

        /// <summary>
        /// Page startup initialization.
        /// </summary>
        /// <param name="pageData">Page data.</param>
        internal override void Init( object pageData ) {
            base.Init(pageData);
            if ( PageData == null ) {
                throw new ArgumentException( "Данные для страницы имеют неизвестный формат." );
            }

            // The request is loaded in this page's own unit of work, so later edits and commits go
            // through Uow.
            Request = MainForm.Global.DataAccess.LoadObject<Request>( Uow, PageData.RequestGuid );
            if ( Request == null ) {
                throw new ArgumentException( "Передан " + (IsRequest ? "неизвестный запрос." : "неизвестный бланк заявления.") );
            }

            // Uses PageData.Template when Utils.IsNull reports it set, otherwise the request's
            // first template. It is then reloaded by Guid so the page works on a copy bound to
            // Uow.
            Template = MainForm.Global.DataAccess.LoadObject<Template>(Uow, ( DRAMEVAN.Tools.Common.Helpers.Utils.IsNull( PageData.Template ) ? Request.Templates[ 0 ] : PageData.Template ).Guid);
            XlsFiles = Template.LocalFiles;

            m_localFiles.Init( Request, Template, XlsFiles, Uow );
            // Receives the PageData or first-template object, not the Uow-bound Template loaded
            // above.
            ShowFilesList( DRAMEVAN.Tools.Common.Helpers.Utils.IsNull( PageData.Template ) ? Request.Templates[ 0 ] : PageData.Template );

            UpdateBottomButtons();
        }

        public override void ProcessDataUpdates( UpdateType type )
        {
            // Reload with true refetches the template from the store before the list and control
            // are refreshed.
            Template.Session.Reload( Template, true );
            ShowFilesList( Template );
            m_localFiles.UpdateFiles();
        }

        /// <summary>
        /// Show file lists for selected template.
        /// </summary>
        protected virtual void ShowFilesList( Template tpl )
        {
            throw new Exception( DRAMEVAN.Tools.Common.Properties.CommonResources.ErrorMethodNotRealized );
        }
        #endregion

        #region UI Event handlers

        protected virtual void UpdateStates() {
            throw new Exception( DRAMEVAN.Tools.Common.Properties.CommonResources.ErrorMethodNotRealized );
        }

        /// <summary>
        /// OnTextEditEnter event handler.
        /// </summary>
        /// <param name="sender"></param>
        protected void OnTextEditEnter( object sender ) {
            TextEdit textEdit = sender as TextEdit;
            if ( textEdit != null )
            {
                textEdit.DeselectAll();
            }
        }

        /// <summary>
        /// Executed when page lost UI focus
        /// </summary>
        public override bool CanLeave() {
            try {
                // _SaveData returns false only when CheckData rejects the data, which keeps the
                // user on the page.
                if ( !_SaveData() )
                    return false;
            }
            catch (Exception e) {
                // A commit exception is logged here, and the page still leaves.
                ApplicationLogger.Error( Errors.FormatError( e, "Application" ) );
            }

            // Dropping the references means Init must run again before the page is reused.
            Request = null;
            Template = null;

            return true;
        }

        /// <summary>
        /// Hook for subclasses: returning false stops both the commit and the page from leaving.
        /// </summary>
        internal virtual bool CheckData()
        {
            return true;
        }

        /// <summary>
        /// Left button click goes here
        /// </summary>
        protected override void OnLeftButtonClick() {
            // Go back to templates list
            MainForm.Global.NavigateBack();
        }

        protected virtual void AdjustDataStates() { }

        #endregion

        // Actions executed when the file list changed
        void m_responseFiles_FileListChanged( object sender, EventArgs e )
        {
            // Saves first, so the states and buttons computed next reflect the stored data.
            _SaveData();
            AdjustDataStates();
            UpdateStates();
            UpdateBottomButtons();
        }

        protected bool _SaveData() {
            // Work runs only while Uow holds an open transaction, meaning there are pending
            // changes.
            if ( Uow.InTransaction ) 
            {   //we have changes - save it
                int changedCount = Template.LocalFiles.Count;

                if (changedCount >= 0)
                {
                    if ( !CheckData() )
                        return false;

                    try {
                        Uow.CommitTransaction();
                    }
                    catch ( Exception e ) {
                        ApplicationLogger.Error( Errors.FormatError( e, "Application" ) );
                        MsgBox.ShowErrorBox( ParentForm, "Ошибка при сохранении состояния репозитория", e );
                        // Rethrows after logging and showing the error, so callers such as
                        // CanLeave see the failure.
                        throw;
                    }
                }
                else if ( changedCount < 0 ) 
                {   // removing - storage state
                    Uow.RollbackTransaction();
                }
            }

            return true;
        }

        /// <summary>
        /// Placeholder collection until Init replaces it with the template's LocalFiles.
        /// </summary>
        protected XPCollection<LocalFileXLS> XlsFiles = new XPCollection<LocalFileXLS>();

        #region Constructor, destructor

        /// <summary>
        /// Creates new instance of the local files list page.
        /// </summary>
        public BaseLocalFilesListPage() {
            InitializeComponent();
		}

		#endregion

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Disposes designer components only on explicit disposal, not during finalization.
			if( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_panelTop = new DevExpress.XtraEditors.PanelControl();
			this.m_localFiles = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.LocalFileList();
			this.m_lblDivider = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
			this.m_panelContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
			this.m_panelButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).BeginInit();
			this.SuspendLayout();
			// 
			// m_panelContent
			// 
			this.m_panelContent.Controls.Add(this.m_localFiles);
			this.m_panelContent.Controls.Add(this.m_lblDivider);
			this.m_panelContent.Controls.Add(this.m_panelTop);
			this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
			// 
			// m_btnRight
			// 
			this.m_btnRight.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.symbol_upload_20_75;
			this.m_btnRight.Text = "Отправить...";
			// 
			// m_panelTop
			// 
			this.m_panelTop.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_panelTop.Location = new System.Drawing.Point(4, 4);
			this.m_panelTop.Name = "m_panelTop";
			this.m_panelTop.Size = new System.Drawing.Size(896, 159);
			this.m_panelTop.TabIndex = 0;
			// 
			// m_localFiles
			// 
			this.m_localFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_localFiles.Location = new System.Drawing.Point(4, 165);
			this.m_localFiles.Name = "m_localFiles";
			this.m_localFiles.Size = new System.Drawing.Size(896, 267);
			this.m_localFiles.TabIndex = 2;
			this.m_localFiles.FileListChanged += new System.EventHandler(this.m_responseFiles_FileListChanged);
			// 
			// m_lblDivider
			// 
			this.m_lblDivider.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.m_lblDivider.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_lblDivider.Location = new System.Drawing.Point(4, 163);
			this.m_lblDivider.Name = "m_lblDivider";
			this.m_lblDivider.Size = new System.Drawing.Size(896, 2);
			this.m_lblDivider.TabIndex = 4;
			// 
			// BaseLocalFilesListPage
			// 
			this.Name = "BaseLocalFilesListPage";
			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
			this.m_panelContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
			this.m_panelButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		protected DevExpress.XtraEditors.PanelControl m_panelTop;
        /// <summary>
        /// File-list control whose FileListChanged event drives saving through
        /// m_responseFiles_FileListChanged.
        /// </summary>
        protected Controls.Content.LocalFileList m_localFiles;
        protected LabelControl m_lblDivider;
    }
	#endregion
}
