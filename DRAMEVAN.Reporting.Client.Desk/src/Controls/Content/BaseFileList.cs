/*
 * Base control for a file list. It shows a captioned group box that contains a layout control, and
 * file rows are stacked in the layout control's root group, each FileItemHeight pixels tall.
 * Derived lists add the rows and call _AddEmptyFileSpace to append a spacer after them. They
 * refresh the caption with _UpdateFilesGroupText and call _OnFileListChanged so that subscribers
 * to FileListChanged are notified.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout.Utils;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.Proxy;
using DRAMEVAN.Tools;
using DRAMEVAN.Tools.Crypto.API;
using DevExpress.Xpo;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Client.Messages;
using DevExpress.XtraLayout;
using PELMEDOR.Tools.Client;
using DevExpress.XtraBars;
using CheckEdit = DevExpress.XtraEditors.CheckEdit;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{

	public partial class BaseFileList : XtraUserControl
	{
		/// <summary>
		/// Height of one unchecked row, which is the same as the 28-pixel unchecked height in
		/// BaseFileRow; _AddEmptyFileSpace uses it to work out vertical positions.
		/// </summary>
		protected const int FileItemHeight = 28;

		protected EmptySpaceItem LciEmpty;

		protected bool ViewOnly;

		protected GroupControl m_groupFiles;

		protected LayoutControl m_layout;

		protected LayoutControlGroup m_layoutRoot;

		protected UnitOfWork Uow;

		/// <summary>
		/// Format template with a count placeholder and a noun placeholder; derived classes may
		/// override it.
		/// </summary>
		protected virtual string GroupTextTemplate
		{
			get { return @"Файлы ({0:d0} {1})"; }
		}

		public BaseFileList()
		{
			InitializeComponent();
		}


		#region Control events
		public event EventHandler FileListChanged;

		/// <summary>
		/// Derived classes call this after adding or removing files; it does nothing when there are
		/// no subscribers.
		/// </summary>
		protected virtual void _OnFileListChanged()
		{
			if (FileListChanged != null)
				FileListChanged.Invoke(this, EventArgs.Empty);
		}
		#endregion

		/// <summary>
		/// Добавить компонент-разделитель для пустого пространства
		/// </summary>
		protected EmptySpaceItem _AddEmptyFileSpace()
		{
			// The number of items already in the root sets the spacer's row, for example 3 items
			// put it at y = 3 * 28 = 84.
			int currentRowCount = m_layout.Root.Count;

			EmptySpaceItem lciEmpty = new EmptySpaceItem();
			((System.ComponentModel.ISupportInitialize)(lciEmpty)).BeginInit();
			lciEmpty.Location = new Point(0, currentRowCount * FileItemHeight);
			// An empty MaxSize leaves the height open, and MinSize keeps it at least 1 pixel tall,
			// so the spacer takes up whatever vertical space the rows leave over.
			lciEmpty.MaxSize = Size.Empty;
			lciEmpty.MinSize = new Size(0, 1);
			lciEmpty.Padding = new DevExpress.XtraLayout.Utils.Padding(0);
			lciEmpty.Size = new Size(700, 1);
			// Custom is required so that the MinSize and MaxSize set above are honoured instead of
			// the defaults.
			lciEmpty.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			m_layout.Root.Items.AddRange(new BaseLayoutItem[] { lciEmpty });
			((System.ComponentModel.ISupportInitialize)(lciEmpty)).EndInit();
			// Returned so the caller can keep a reference to the spacer.
			return lciEmpty;
		}

		protected void _UpdateFilesGroupText(int count)
		{
			// The count is formatted as a plain integer, and RusNumberCore.Case receives the three
			// Russian forms of the noun to choose from for that count.
			m_groupFiles.Text = string.Format("Прикрепленные файлы ({0:d0} {1})", count, RusNumberCore.Case(count, "файл", "файла", "файлов"));
		}


	}
}
