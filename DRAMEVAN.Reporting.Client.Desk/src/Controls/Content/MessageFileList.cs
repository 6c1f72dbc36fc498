/*
 * Shows a message's attached files as a vertical stack of MessageFileRow controls, one row per
 * non-body file, plus a trailing empty row when the message is a draft. Init stores the message
 * and rebuilds the stack. After that, the rows' own events drive in-place updates: NewFileAdded
 * appends another empty row, FileStateChanged is passed on, and FileDeleted removes and disposes
 * the row. Each update refreshes the group caption from the message's file count and raises
 * _OnFileListChanged. LciEmpty holds the filler item that pads the stack while the rows don't fill
 * the layout's height.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraLayout;
using DRAMEVAN.Reporting.Client.DataSource;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    internal class MessageFileList : BaseFileList
    {
        /// <summary>
        /// Set by Init and read by the row event handlers, so Init has to run before any row can
        /// raise an event.
        /// </summary>
        private Message _message;

        public MessageFileList()
        {
            InitializeComponent();
        }

        #region Инициализация

        internal void Init(Message message)
        {
            if (message == null)
            {
                throw new ArgumentException("Не указано сообщение для отображения списка прикрепленных файлов.");
            }

            _message = message;
            _ShowMessageFiles(message);
        }

        /// <summary>
        /// Rebuilds from scratch; Root.Clear also drops the filler item, which is why LciEmpty is
        /// reset to null right after.
        /// </summary>
        private void _ShowMessageFiles(Message message)
        {
            try
            {
                // The paired EndUpdate and EndInit sit in finally, so the layout is resumed even
                // if building a row throws.
                m_layout.BeginInit();
                m_layout.Root.BeginUpdate();

                m_layout.Root.Clear();
                LciEmpty = null;

                if (message != null)
                {
                    foreach (MessageFile mFile in message.Files)
                    {
                        if (!mFile.IsBody)
                        {
                            _AddMessageFileButton(message, mFile);
                        }
                    }
                    // One entry is subtracted from the file count, as for a message with a single
                    // body file: three files, one of them the body, gives a caption count of 2.
                    _UpdateFilesGroupText(_message.Files.Count - 1);
                }
                else
                {
                    m_groupFiles.Text = "Прикрепленные файлы (0 файлов)";
                }

                // A draft gets one extra row with no file attached; when that row raises
                // NewFileAdded, another empty row is appended below it.
                if (message.MessageType == "DRFT")
                {
                    _AddMessageFileButton(message, null);
                }
                // Multiplying by 1m makes the division decimal, so with height 100 and
                // FileItemHeight 30 the limit is 3.33 and three rows still get a filler. The
                // integer division used in the handlers gives 3, so there three rows get none.
                if (m_layout.Root.Count < 1m * m_layout.Height / FileItemHeight)
                {
                    LciEmpty = _AddEmptyFileSpace();
                }

            }
            finally
            {
                m_layout.Root.EndUpdate();
                m_layout.EndInit();
            }
        }

        private void _AddMessageFileButton(Message message, MessageFile messageFile)
        {
            // The new item's index is the current item count, so it lands below the existing ones:
            // with two items and FileItemHeight 30 it goes at y = 60 with TabIndex 2.
            var index = m_layout.Root.Count;
            var layoutItem = new LayoutControlItem();
            layoutItem.BeginInit();

            var fileRow = _CreateMessageFileControl(message, messageFile);
            m_layout.Controls.Add(fileRow);
            fileRow.TabIndex = index;
            layoutItem.Control = fileRow;
            layoutItem.Location = new System.Drawing.Point(0, index * FileItemHeight);
            layoutItem.Padding = new DevExpress.XtraLayout.Utils.Padding(1);
            layoutItem.Size = new System.Drawing.Size(700, FileItemHeight);
            layoutItem.TextVisible = false;
            this.m_layout.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
                            layoutItem});

            layoutItem.EndInit();
        }

        private MessageFileRow _CreateMessageFileControl(Message message, MessageFile messageFile)
        {
            // Tag keeps the MessageFile for the row, or null for the empty row used to add a file.
            var messageFileRow = new MessageFileRow
            {
                RadioGroupIndex = 1,
                Size = new System.Drawing.Size(700, 30),
                Tag = messageFile
            };

            messageFileRow.Init(message, messageFile);
            messageFileRow.NewFileAdded += _fileRow_NewFileAdded;
            messageFileRow.FileStateChanged += _fileRow_FileStateChanged;
            messageFileRow.FileDeleted += _fileRow_FileDeleted;
            return messageFileRow;
        }

        #endregion

        #region События

        #region Добавление

        /// <summary>
        /// The filler is removed first so the new empty row is placed at the end of the stack; the
        /// filler is added back afterwards only if space remains.
        /// </summary>
        private void _fileRow_NewFileAdded(object sender, EventArgs e)
        {
            try
            {
                m_layout.BeginUpdate();

                m_layout.Root.Remove(LciEmpty);
                LciEmpty = null;

                _AddMessageFileButton(_message, null);

                if (m_layout.Root.Count < m_layout.Height / FileItemHeight)
                {
                    LciEmpty = _AddEmptyFileSpace();
                }

                _UpdateFilesGroupText(_message.Files.Count - 1);

            }
            finally
            {
                m_layout.EndUpdate();
            }

            _OnFileListChanged();
        }

        #endregion

        #region Изменения состояния файла

        /// <summary>
        /// A state change is forwarded both as FileStateChanged and as a file list change.
        /// </summary>
        private void _fileRow_FileStateChanged(object sender, EventArgs e)
        {
            _OnFileStateChanged();
            _OnFileListChanged();
        }

        /// <summary>
        /// Raised with this list as sender, not the row that changed.
        /// </summary>
        public event EventHandler FileStateChanged;

        protected void _OnFileStateChanged()
        {
            if (FileStateChanged != null)
                FileStateChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Удаление

        /// <summary>
        /// Ignores senders that are not controls or that have no item in this layout.
        /// </summary>
        private void _fileRow_FileDeleted(object sender, EventArgs e)
        {
            var vEdit = sender as Control;
            if (vEdit == null)
            {
                return;
            }

            var layoutItem = m_layout.GetItemByControl(vEdit);
            if (layoutItem == null)
            {
                return;
            }

            try
            {
                m_layout.BeginUpdate();

                m_layout.Controls.Remove(vEdit);
                m_layout.Root.Remove(layoutItem);

                // The LciEmpty check avoids adding a second filler when one is already present.
                if ((LciEmpty == null) && (m_layout.Root.Count < m_layout.Height / FileItemHeight))
                {
                   LciEmpty = _AddEmptyFileSpace();
                } 

                _UpdateFilesGroupText(_message.Files.Count - 1);

            }
            finally
            {
                m_layout.EndUpdate();
            }

            // The row is disposed only after it has been detached from the layout and the update
            // has ended.
            vEdit.Dispose();
            vEdit = null;

            // Raised last, after the layout has resumed and the caption is updated.
            _OnFileListChanged();
        }
        
        #endregion

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
