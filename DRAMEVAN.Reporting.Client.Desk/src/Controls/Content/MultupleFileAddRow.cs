/*
 * A row control shows the single template of a request along with how many response files are
 * already loaded, and lets the user pick up to 50 files at once. The chosen paths go to
 * subscribers through NewFilesAdded. Init must be called first, with a request that has exactly
 * one template. It stores the request and template, then fills the caption, state label, tooltip
 * and icon. Each click on the load button ends with UpdateButtonsState and _OnFileStateChanged,
 * whether files were chosen, the dialog was cancelled or an error occurred.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using JetBrains.Annotations;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// Ряд многофайлового ввода данных из интерфейса со шрифтом = 13 пикселей.
    /// </summary>
    public class MultupleFileAddRow : BaseFileRow
    {
        #region Поля, конструкторы

        /// <summary>
        /// Null until Init stores the request.
        /// </summary>
        [CanBeNull]
        private Request _request;

        /// <summary>
        /// The request's only template, set in Init. _ShowFileData and the dialog filter read it.
        /// </summary>
        [CanBeNull]
        private Template _template;

        private IContainer components;

        private XtraGlassButton m_btnLoadFiles;

        #endregion

        #region Свойства

        /// <summary>
        /// Флаг, является ли текущий шаблон входным.
        /// </summary>
        private bool isDRAMEVAN => _template?.IsDRAMEVAN == true;

        #endregion

        #region Поля, конструкторы

        /// <summary>
        /// Создаёт вновь экземпляр класса.
        /// </summary>
        public MultupleFileAddRow()
        {
            InitializeComponent();
        }

        #endregion

        #region Методы

        /// <summary> Инициализация </summary>
        internal void Init([NotNull] Request request, int responseFilesCount)
        {
            // проверки
            if (request == null)
            {
                throw new ArgumentException("Не переданы данные запроса.");
            }

            // Exactly one template is accepted. A null list, an empty list or two or more
            // templates all throw before any field is assigned.
            if (request.Templates == null || request.Templates.Count != 1)
            {
                throw new ArgumentException("У запроса более одного главного файла.");
            }

            _request = request;

            _template = _request.Templates[0];

            // Runs after both fields are set because _ShowFileData dereferences _template without
            // a null check.
            _ShowFileData(responseFilesCount);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!DesignMode)
            {
                m_btnLoadFiles.BackColor = Color.Green;
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Invalidate();
        }

        /// <summary>
        /// Обновление состояний кнопок в соответствии с текущим состоянием.
        /// </summary>
        protected override void UpdateButtonsState()
        {
        }

        private void _ShowFileData(int responseFilesCount)
        {
            string fileExtension = string.Empty;

            // Zero gets a fixed text. Otherwise the number is followed by one of the three word
            // forms that RusNumberCore.Case picks for that count.
            if (responseFilesCount == 0)
            {
                m_lblState.Text = "<b>(файлы не загружены)</b>";
            }
            else
            {
                m_lblState.Text =
                    $"<b>({responseFilesCount} {RusNumberCore.Case(responseFilesCount, "файл", "файла", "файлов")}, загрузить еще файлы...)</b>";
            }

            m_edtFile.Text = "<b>" + _template.Code + ": " + _template.Name + "</b>";

            FileVersion recentMainFileVersion = _template.RecentMainFileVersion;
            // Without a recent main file version the extension stays empty, and that value is
            // still passed to the tooltip and the icon lookup.
            if (recentMainFileVersion != null)
            {
                fileExtension = MimeType.GetExtension(recentMainFileVersion.MimeType);
            }
            // The same extension drives the tooltip and both the checked and unchecked pictures,
            // so the icon does not change with the check state.
            m_edtFile.SuperTip = _CreateSuperTip(_template.Code, fileExtension, _template.Name);

            // ReSharper disable once RedundantAssignment
            m_edtFile.Properties.PictureChecked =
                // ReSharper disable once RedundantAssignment
                m_edtFile.Properties.PictureUnchecked =
                    FileIcon.GetIconByExtension(fileExtension, FileIconSize.Size16);
        }

        #endregion

        #region Обработчики

        private void m_btnLoadFiles_Click(object sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    // isDRAMEVAN is also false when no template is set, so the Excel filter is the
                    // fallback.
                    ofd.Filter = isDRAMEVAN ? Resources.PageHelper_SaveAndOpenFile_файл_DRAMEVAN_Все_файлы : Resources.Книга_Microsoft_Office_Excel_xls_xlsb_xlsm_Все_файлы;

                    ofd.FilterIndex = 1;
                    ofd.Multiselect = true;
                    ofd.RestoreDirectory = true;
                    ofd.CheckFileExists = true;
                    ofd.CheckPathExists = true;
                    // FileOk fires before the dialog closes. Cancelling it keeps the dialog open
                    // so the user can shrink the selection. For example, 51 files shows the
                    // message and the dialog stays, while 50 files pass.
                    ofd.FileOk += (s, ee) =>
                                  {
                                      if (ofd.FileNames.Length > 50)
                                      {
                                          ee.Cancel = true;
                                          MsgBox.ShowInfoBox(MainForm.Global, "Можно выбрать не более 50 файлов!");
                                      }
                                  };
                    if (ofd.ShowDialog(ParentForm) == DialogResult.OK)
                    {
                        // The wait cursor covers the subscribers' synchronous handling of the new
                        // paths.
                        Cursor.Current = Cursors.WaitCursor;

                        // уведомить родителя о событии добавления новых файлов
                        _OnNewFilesAdded(new List<string>(ofd.FileNames));

                        Cursor.Current = Cursors.Default;
                    }
                }
            }
            catch (Exception exception)
            {
                // The error is logged and shown but not rethrown, so the state updates below still
                // run.
                ApplicationLogger.Error(Errors.FormatError(exception, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при загрузке файлов.", exception);
            }

            // Reached after every click, including cancel and failure.
            UpdateButtonsState();
            _OnFileStateChanged();
        }

        #endregion

        #region События

        internal delegate void NewFilesAddedEventHandler(object sender, NewFilesAddedEventArgs e);

        internal class NewFilesAddedEventArgs : EventArgs
        {
            /// <summary>
            /// Holds the list passed to the constructor by reference, so every handler sees the
            /// same list object.
            /// </summary>
            internal readonly List<string> FileNames;

            internal NewFilesAddedEventArgs(List<string> fileNames)
            {
                FileNames = fileNames;
            }
        }

        internal event NewFilesAddedEventHandler NewFilesAdded;

        private void _OnNewFilesAdded(List<string> fileNames)
        {
            // With no subscribers the selected paths are discarded without notice.
            NewFilesAdded?.Invoke(this, new NewFilesAddedEventArgs(fileNames));
        }

        #endregion

        #region Дизайнер

        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only when disposing explicitly and it was created.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three controls use 13-pixel Tahoma. Each SetChildIndex call moves its control to
        /// index 0, so the button, set last, ends up at the front.
        /// </summary>
        private void InitializeComponent()
        {
            m_btnLoadFiles = new XtraGlassButton();
            ((ISupportInitialize)m_edtFile.Properties).BeginInit();
            SuspendLayout();
            // 
            // m_edtFile
            // 
            m_edtFile.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, 204);
            m_edtFile.Properties.Appearance.Options.UseFont = true;
            m_edtFile.Properties.Appearance.Options.UseTextOptions = true;
            m_edtFile.Properties.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
            m_edtFile.Properties.Caption = "Добавьте набор файлов шаблонов, каждый из которых будет являться ответом";
            // 
            // m_lblState
            // 
            m_lblState.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, 204);
            m_lblState.Appearance.Options.UseFont = true;
            m_lblState.Appearance.Options.UseTextOptions = true;
            m_lblState.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
            m_lblState.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            m_lblState.Text = "";
            // 
            // m_btnLoadFiles
            // 
            m_btnLoadFiles.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_btnLoadFiles.Cursor = Cursors.Hand;
            m_btnLoadFiles.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, 204);
            m_btnLoadFiles.Image = Resources.symbol_attach_20_75;
            m_btnLoadFiles.ImageAlign = ContentAlignment.MiddleLeft;
            m_btnLoadFiles.ImageAlignToText = ImageAlignToText.None;
            m_btnLoadFiles.Location = new Point(587, 30);
            m_btnLoadFiles.Name = "m_btnLoadFiles";
            m_btnLoadFiles.Padding = new Padding(0, 0, 0, 1);
            m_btnLoadFiles.Size = new Size(193, 26);
            m_btnLoadFiles.TabIndex = 20;
            m_btnLoadFiles.TabStop = false;
            m_btnLoadFiles.Text = "    Загрузить файлы...";
            m_btnLoadFiles.Click += m_btnLoadFiles_Click;
            // 
            // MultupleFileAddRow
            // 
            Controls.Add(m_btnLoadFiles);
            Name = "MultupleFileAddRow";
            Controls.SetChildIndex(m_edtFile, 0);
            Controls.SetChildIndex(m_lblState, 0);
            Controls.SetChildIndex(m_btnLoadFiles, 0);
            ((ISupportInitialize)m_edtFile.Properties).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
