/*
 * Base control for a list of attached files: a captioned group holding an auto-scrolling panel
 * with a layout control whose rows are a fixed height. Subclasses append an empty spacer at the
 * list end, refresh the caption with the file count and raise FileListChanged, while layout
 * changes resize the layout control to fit its content.
 */
using System;
using DevExpress.XtraEditors;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    public partial class BaseStorageFileList : XtraUserControl
    {
        #region Fields

        /// <summary>
        /// Pixel height of one file row; the spacer's top is the root's item count times this.
        /// </summary>
        protected const int _fileItemHeight = 28;

        protected DevExpress.XtraEditors.GroupControl m_groupFiles;
        protected DevExpress.XtraLayout.LayoutControl m_layout;
        protected DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        protected DevExpress.XtraLayout.EmptySpaceItem _lciEmpty;
        protected System.Windows.Forms.Panel m_panel_main;
        protected bool _viewOnly;
        protected DevExpress.Xpo.UnitOfWork _uow;

        #endregion

        #region Properties

        protected virtual string GroupTextTemplate { get { return @"Файлы ({0:d0} {1})"; } }

        #endregion Properties

        #region Constructor

        public BaseStorageFileList()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        public event EventHandler FileListChanged;

        /// <summary>
        /// Notifies subscribers with empty args, and does nothing when none are attached.
        /// </summary>
        protected virtual void _OnFileListChanged()
        {
            if (FileListChanged != null)
            {
                FileListChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Methods
        #region _AddEmptyFileSpace

        // добавляет и возвращает пустую ячейку, указывающую на текущую позицию окончания списка файлов
        protected DevExpress.XtraLayout.EmptySpaceItem _AddEmptyFileSpace()
        {
            // Counted before the spacer is added, so three existing items place it at y = 3 * 28 =
            // 84.
            int availableCell = m_layout.Root.Count;
            DevExpress.XtraLayout.EmptySpaceItem _lciEmptyFile = new DevExpress.XtraLayout.EmptySpaceItem();
            _lciEmptyFile.BeginInit();

            _lciEmptyFile.Location = new System.Drawing.Point(0, availableCell * _fileItemHeight);
            _lciEmptyFile.MaxSize = System.Drawing.Size.Empty;
            _lciEmptyFile.MinSize = new System.Drawing.Size(0, 1);
            _lciEmptyFile.Padding = new DevExpress.XtraLayout.Utils.Padding(0);
            // One pixel tall and 700 wide, set between BeginInit and EndInit, with EndInit only
            // after the item joins the root.
            _lciEmptyFile.Size = new System.Drawing.Size(700, 1);
            _lciEmptyFile.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            m_layout.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { _lciEmptyFile });
            _lciEmptyFile.EndInit();

            return _lciEmptyFile;
        }
        #endregion

        #region _UpdateFilesGroupText

        protected void _UpdateFilesGroupText(int count)
        {
            // {0:d0} prints the count as a plain integer, e.g. 5, and the helper gets that count
            // with three noun forms to fill the second slot.
            m_groupFiles.Text = String.Format(@"Прикрепленные файлы ({0:d0} {1})"
                                          , count
                                          , Tools.Client.Helpers.RusNumberCore.Case(count, "файл", "файла", "файлов"));
        }

        private void m_layout_Changed(object sender, EventArgs e)
        {
            // Отображение контрола до того, как создан BaseStorageFileList 
            // (контрол размещается как свойство некоторого класса и еще не создан)
            if (m_layoutRoot == null) return;
            // Height follows the root group's minimum so nothing is clipped and the panel scrolls
            // instead; width fills the panel, e.g. 788 minus a horizontal margin of 6 gives 782.
            m_layout.Height = m_layoutRoot.MinSize.Height;
            m_layout.Width = m_panel_main.ClientSize.Width - m_layout.Margin.Horizontal;
        }

        #endregion

        #endregion
    }
}
