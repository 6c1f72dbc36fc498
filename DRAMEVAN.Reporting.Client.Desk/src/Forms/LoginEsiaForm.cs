/*
 * Shows the ESIA login page in an embedded WebBrowser and captures the text returned by the
 * callback page. Execute creates the form, resets the stored value, navigates to the configured
 * login address and shows the form modally. When a loaded page with a body has a URL starting with
 * the configured callback address, DocumentCompleted sets the result to OK, stores the page body's
 * text and closes the form. Execute returns true only for an OK result and passes the captured
 * text out. On any exception it logs the error, shows a message and returns false with an empty
 * string.
 */
using System;
using System.Windows.Forms;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    public class LoginEsiaForm : DevExpress.XtraEditors.XtraForm
    {
        #region Сохраняемые данные
        /// <summary>
        /// Короткая строка, контроллер обработки возврата
        /// </summary>
        private String _receivedGUID;
        #endregion

        #region Компоненты формы
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.WebBrowser m_web_browser;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton m_btn_Back;
        private DevExpress.XtraEditors.SimpleButton m_btn_Forward;
        #endregion

        #region Конструктор
        /// <summary>
        /// Конструктор формы входа
        /// </summary>
        public LoginEsiaForm()
        {
            InitializeComponent();

            //Иконка
            this.Icon = Properties.Resources.dramevan;
        }
        #endregion

        #region Открытие формы
        /// <summary>
        /// Открытие формы
        /// </summary>
        /// <param name="receivedGUID"> GUID ответа </param>
        /// <param name="owner"> Владелец формы </param>
        /// <returns>Успешно ли выполнено действие</returns>
        public static bool Execute(IWin32Window owner, out String receivedGUID)
        {
            //Ставим требование ожидания 
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // The form is disposed at the end of this block, so its result and captured text
                // are read inside it.
                using (var form = new LoginEsiaForm())
                {
                    //Очищаем форму
                    form._Clear();

                    //Открытие входа в ЕСИА
                    form._OpenAuthSite();
                    var result = form.ShowDialog(owner);

                    // Read even when the result is not OK; if the user closed the window before
                    // the callback, this is the empty string set by _Clear, so callers must check
                    // the return value.
                    receivedGUID = form._receivedGUID;

                    return result == DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(owner, "Ошибка при работе формы авторизации через ЕСИА.", ex);
            }

            // Reached only after a caught exception, since the normal path returns inside the
            // using block; the out parameter must still be assigned.
            receivedGUID = "";

            return false;
        }

        /// <summary>
        /// Очистка формы.
        /// </summary>
        private void _Clear()
        {
            _receivedGUID = "";
        }

        /// <summary>
        /// Открывает адрес входа в ЕСИА
        /// </summary>
        private void _OpenAuthSite()
        {
            // Navigate returns before the page loads; the outcome arrives later through
            // DocumentCompleted.
            m_web_browser.Navigate(Settings.Default.EsiaLoginAddress);
            WindowState = FormWindowState.Maximized;
        }
        #endregion

        #region Обработчики событий
        /// <summary>
        /// Событие, вызываемое по завершению загрузки страницы в WebBrowser
        /// </summary>
        private void m_web_browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            //Обновление кнопок навигации
            _UpdateNavigateButtons();

            //Если на странице есть текст и она соответствует ссылке возврата
            if (m_web_browser.Document != null && m_web_browser.Document.Body != null && e.Url.AbsoluteUri.StartsWith(Settings.Default.EsiaCallBackAddress))
            {
                // Set before Close so the modal ShowDialog in Execute returns OK. Only the URL
                // prefix is compared, so the callback address followed by a query string also
                // matches.
                DialogResult = DialogResult.OK;
                
                //Запись GUIDа
                _receivedGUID = m_web_browser.Document.Body.OuterText;
                Close();
            }
            
        }

        /// <summary>
        /// Обновляет состояние navigate кнопок, в зависимости от состояния лога веб браузера
        /// </summary>
        private void _UpdateNavigateButtons()
        {
            // Runs after every completed page load, so the two buttons, disabled at start, follow
            // the browser history only once a page has finished loading.
            m_btn_Back.Enabled = m_web_browser.CanGoBack;
            m_btn_Forward.Enabled = m_web_browser.CanGoForward;
        }

        /// <summary>
        /// Событие, вызываемое при нажатии кнопки "Назад" 
        /// </summary>
        private void m_btn_Back_Click(object sender, EventArgs e)
        {
            m_web_browser.GoBack();
        }

        /// <summary>
        /// Событие, вызываемое при нажатии кнопки "Вперед" 
        /// </summary>
        private void m_btn_Forward_Click(object sender, EventArgs e)
        {
            m_web_browser.GoForward();
        }
        #endregion

        #region Код конструктора форм
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_web_browser = new System.Windows.Forms.WebBrowser();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.m_btn_Forward = new DevExpress.XtraEditors.SimpleButton();
            this.m_btn_Back = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_web_browser
            // 
            this.m_web_browser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_web_browser.Location = new System.Drawing.Point(0, 40);
            this.m_web_browser.MinimumSize = new System.Drawing.Size(20, 20);
            this.m_web_browser.Name = "m_web_browser";
            this.m_web_browser.Size = new System.Drawing.Size(712, 405);
            this.m_web_browser.TabIndex = 0;
            this.m_web_browser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.m_web_browser_DocumentCompleted);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.m_btn_Forward);
            this.panelControl1.Controls.Add(this.m_btn_Back);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(712, 40);
            this.panelControl1.TabIndex = 1;
            // 
            // m_btn_Forward
            // 
            this.m_btn_Forward.Appearance.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_btn_Forward.Appearance.Options.UseFont = true;
            this.m_btn_Forward.Appearance.Options.UseTextOptions = true;
            this.m_btn_Forward.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_btn_Forward.Enabled = false;
            this.m_btn_Forward.Image = Properties.Resources.arrow_right_24;
            this.m_btn_Forward.Location = new System.Drawing.Point(40, 4);
            this.m_btn_Forward.LookAndFeel.SkinName = "Office 2013";
            this.m_btn_Forward.LookAndFeel.UseDefaultLookAndFeel = false;
            this.m_btn_Forward.Name = "m_btn_Forward";
            this.m_btn_Forward.Size = new System.Drawing.Size(32, 32);
            this.m_btn_Forward.TabIndex = 2;
            this.m_btn_Forward.ToolTip = "Вперед";
            this.m_btn_Forward.Click += new System.EventHandler(this.m_btn_Forward_Click);
            // 
            // m_btn_Back
            // 
            this.m_btn_Back.Appearance.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_btn_Back.Appearance.Options.UseFont = true;
            this.m_btn_Back.Appearance.Options.UseTextOptions = true;
            this.m_btn_Back.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_btn_Back.Enabled = false;
            this.m_btn_Back.Image = Properties.Resources.arrow_left_24;
            this.m_btn_Back.Location = new System.Drawing.Point(4, 4);
            this.m_btn_Back.LookAndFeel.SkinName = "Office 2013";
            this.m_btn_Back.LookAndFeel.UseDefaultLookAndFeel = false;
            this.m_btn_Back.Name = "m_btn_Back";
            this.m_btn_Back.Size = new System.Drawing.Size(32, 32);
            this.m_btn_Back.TabIndex = 0;
            this.m_btn_Back.ToolTip = "Назад";
            this.m_btn_Back.Click += new System.EventHandler(this.m_btn_Back_Click);
            // 
            // LoginEsiaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(712, 445);
            this.Controls.Add(this.m_web_browser);
            this.Controls.Add(this.panelControl1);
            this.Name = "LoginEsiaForm";
            this.ShowInTaskbar = false;
            this.Text = "Вход через ЕСИА";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
