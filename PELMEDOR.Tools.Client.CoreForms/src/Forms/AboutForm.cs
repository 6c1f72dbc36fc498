using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PELMEDOR.Tools.Client.CoreForms.Helpers;
using PELMEDOR.Tools.Client.CoreForms.Properties;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.Tools.Client.CoreForms.Forms
{
    /// <summary>
    /// Форма окна "О программе".
    /// </summary>
    public partial class AboutForm : DevExpress.XtraEditors.XtraForm
    {
        public AboutForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Выполняет отображение диалога.
        /// </summary>
        public static void Execute(IWin32Window owner, Image logoImage)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // The using block disposes the form once ShowDialog returns, so each call builds a
                // fresh dialog.
                using (AboutForm form = new AboutForm())
                {
                    form._LoadData(logoImage);

                    form.ShowDialog(owner);
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowErrorBox(owner, "Ошибка при открытии формы информации о программе.", ex);
            }
        }

        /// <summary>
        /// Выполняет отображение формы как псевдодиалога
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="logoImage"></param>
        public static void ShowPseudoDialog(IWin32Window owner, Image logoImage)
        {
            Cursor.Current = Cursors.WaitCursor;

            // Created before the try block so the catch can dispose it if loading or showing
            // fails.
            AboutForm form = new AboutForm();

            try
            {
                form._LoadData(logoImage);

                PseudoDialogHelper.Show(form, owner, null);
            }
            catch (Exception ex)
            {
                if (form != null) form.Dispose();

                MsgBox.ShowErrorPseudoDlg(owner, "Ошибка при открытии формы информации о программе.", ex, null);
            }
        }

        internal void _LoadData(Image logoImage)
        {
            // Загрузка картинки
            m_picture.SuspendLayout();
            // A null logo falls back to the built-in 120x262 image, which matches the picture box
            // size set in the designer.
            m_picture.Image = logoImage ?? CommonResources.default_about_120x262;
            m_picture.ResumeLayout(false);

            // Загрузка информации о программе
            var assemblyInfo = new RenmenoAssemblyInfo(Assembly.GetEntryAssembly());
            // Texts are read from the entry assembly through RenmenoAssemblyInfo, so they describe
            // the running executable rather than this library.
            m_lblProduct.Text = assemblyInfo.Title;
            m_lblVersion.Text = String.Format("Версия {0}", assemblyInfo.Version);
            m_lblCopyright.Text = assemblyInfo.Copyright;
            m_edtDescription.Text = assemblyInfo.Description;
        }

        private void m_btnOK_Click(object sender, EventArgs e)
        {
            // In a modal dialog the button's DialogResult of OK already closes the form. When the
            // form is shown non-modally as a pseudo-dialog, setting DialogResult does not close
            // it, so Close is called here.
            if (Modal == false)
            {
                Close();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Установка жирного шрифта для заголовка
            m_lblProduct.Appearance.Font = EditorHelpers.DefaultBoldFont;
        }
    }
}
