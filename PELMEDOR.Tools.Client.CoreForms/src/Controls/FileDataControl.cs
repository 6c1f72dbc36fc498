using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Data;
using PELMEDOR.Tools.Client.CoreForms.Helpers;
using PELMEDOR.Tools.Client.CoreForms.Properties;


namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
	/// <summary>
	/// Контрол для работы интегрированными файлами внутри карточек
	/// </summary>
	public class FileDataControl : ButtonEdit
	{
		protected FileData _item;
		protected Func<TaskData, byte[]> _loadFileContentHandle;

		public FileDataControl()
		{
			ButtonClick += _ButtonClick;
			DoubleClick += _DoubleClick;
			Filter = "Все файлы(*.*) | *.*";
			EmptyFileText = "(файл не выбран)";
			_InitButtons();
		}

		public void Init(FileData item, Func<TaskData, byte[]> loadFileContentHandle)
		{
			_item = item;
			_loadFileContentHandle = loadFileContentHandle;

			// Init must run before any button or double click, since those handlers dereference
			// _item without a null check.
			Text = _item.GetFileDesc(EmptyFileText);
			// Buttons are rebuilt so the delete button takes the visibility set by
			// ShowDeleteButton.
			_InitButtons();
			UpdateFileButtons();
		}

		private bool _isDeleteButtonVisible;
		/// <summary>
		/// The button order fixes the indexes used by UpdateFileButtons and ShowDeleteButton: 0
		/// choose, 1 open, 2 save, 3 delete.
		/// </summary>
		private void _InitButtons()
		{
			Properties.Buttons.Clear();

			Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;

			Properties.Buttons.Add(new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Close, "Выбрать файл")
			{
				Tag = "choose"
			});

			Properties.Buttons.Add(new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Открыть файл")
			{
				Tag = "open",
				Image = CommonResources.view_12
			});

			Properties.Buttons.Add(new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Сохранить файл")
			{
				Tag = "save",
				Image = CommonResources.save_12
			});

			Properties.Buttons.Add(new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Right, "Удалить файл")
			{
				Tag = "delete",
				Visible = _isDeleteButtonVisible
			});
		}

		private void _ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			string tag = (string)e.Button.Tag;

			switch (tag)
			{
				case "choose":
					_ChooseFile();
					break;
				case "save":
					_SaveFile(false);
					break;
				case "delete":
					_DeleteFile();
					break;
				// The open button lands here; it writes a temp copy and starts it without asking.
				default:
					_SaveFile(true);
					break;
			}
		}

		/// <summary>
		/// Обновление состояния кнопок в зависимости от состояния вложения и флага readonly
		/// у самого контрола
		/// </summary>
		public void UpdateFileButtons()
		{
			// Open, save and delete are enabled only when the attachment has a non-zero length.
			bool fileExists = _item.Length > 0;

			// 0 - button edit button
			Properties.Buttons[0].Enabled = Enabled && !Properties.ReadOnly;
			Properties.Buttons[1].Enabled = fileExists;
			Properties.Buttons[2].Enabled = fileExists;
			Properties.Buttons[3].Enabled = fileExists && Enabled && !Properties.ReadOnly;
		}

		private void _DoubleClick(object sender, EventArgs e)
		{
			// если контрол разрешен на редактирование и мы не можем читать в нем данные,
			// то сделаем как будто нажали на кнопку Выбрать файл,
			// в противном случае (если файл есть) сохраним его
			if (Enabled && !Properties.ReadOnly)
				_ChooseFile();
			else
				if (_item.Length > 0)
					_SaveFile(false);
		}

		private void _ChooseFile()
		{
			using (var ofd = new OpenFileDialog())
			{
				ofd.Filter = Filter;
				ofd.FilterIndex = 1;
				ofd.Multiselect = false;
				ofd.RestoreDirectory = true;
				ofd.CheckFileExists = true;
				ofd.CheckPathExists = true;
				ofd.AutoUpgradeEnabled = true;

				if (ofd.ShowDialog() == DialogResult.OK)
				{
					try
					{
						Cursor.Current = Cursors.WaitCursor;

						using (System.IO.Stream dataS = ofd.OpenFile())
						{
							// Only a non-zero read count is stored; a single Read call fills the
							// buffer from the stream length.
							if (dataS == null) return;
							var data = new byte[dataS.Length];
							int cnt = dataS.Read(data, 0, (int)dataS.Length);

							if (cnt > 0)
							{
								_item.Name = Path.GetFileName(ofd.FileName);
								_item.Length = cnt;
								// The MIME type comes from the extension without its dot, e.g.
								// "report.pdf" gives "pdf".
								_item.Mime = MimeType.GetMimeType(Path.GetExtension(_item.Name).Replace(".", string.Empty));
								_item.Content = data;
								// IsContentChanged tells the saving side that the content must be
								// written back.
								_item.IsContentChanged = true;
								Text = _item.GetFileDesc(EmptyFileText);
								UpdateFileButtons();
							}
							else
								MsgBox.ShowErrorBox(this, "Выбран файл нулевой длины.");
						}
					}
					finally
					{
						Cursor.Current = Cursors.Default;
					}
				}
			}
		}

		private void _SaveFile(bool openFileRequested)
		{
			try
			{
				// пусть дефолтное имя файла и его тип будет такое же, как при прикреплении файла
				// это, как правило, удобно
				string fileName = string.Empty;

				if (openFileRequested)
				{
					// Opening writes to the temp folder under the attachment's own name,
					// overwriting any file of that name there.
					fileName = Path.Combine(Path.GetTempPath(), Path.GetFileName(_item.Name));
				}
				else
				{
					using (var sfd = new SaveFileDialog())
					{
						sfd.FileName = _item.Name;
						string itemExtens = Path.GetExtension(_item.Name).TrimStart('.');
						// The filter offers only the attachment's extension, e.g. "pdf" gives
						// "Файлы PDF (*.pdf)|*.pdf".
						sfd.Filter = string.Format("Файлы {0} (*.{1})|*.{1}", itemExtens.ToUpper(), itemExtens);

						if (sfd.ShowDialog() != DialogResult.OK)
						{
							return;
						}

						fileName = sfd.FileName;
					}
				}

				try
				{
					Cursor.Current = Cursors.WaitCursor;

					// Если мы ещё не загружали контент, - обновим его,
					// после чего можно будет сохранить файл
					if (_item.Content == null)
						_item.Content = _loadFileContentHandle(null);
					
					// FileMode.Create replaces an existing file at the target path.
					using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
					{
						fs.Write(_item.Content, 0, _item.Content.Length);
						fs.Flush();
					}
				}
				finally
				{
					Cursor.Current = Cursors.Default;
				}

				// если мы не пытались открыть интегрированный файл, - будем спрашивать
				// пользователя, может - надо ещё и открыть файл
				if (openFileRequested || MsgBox.ShowYesNoConfirmBox(Parent, "Открыть сохранённый файл?", true))
					Process.Start(fileName);
			}
			catch (Exception ex)
			{
				MsgBox.ShowErrorBox(this, "Ошибка при просмотре файла.", ex);
			}
		}

		[System.ComponentModel.DefaultValue("(файл не выбран)")]
		public string EmptyFileText { get; set; }

		[System.ComponentModel.DefaultValue("Все файлы (*.*)|*.*")]
		public string Filter { get; set; }

		/// <summary>
		/// Перезатираем Item.Name - пустой строкой, чтобы при
		/// сабмите внешнего файла не происходило его затирки.
		/// А пометить его необходимо на удаление, иначе он не будет
		/// затерт в базе данных. По пометке IsContentChanged.
		/// </summary>
		private void _DeleteFile()
		{
			_item.Name = string.Empty;
			_item.Mime = string.Empty;
			_item.Length = 0;
			_item.Content = null;
			_item.IsContentChanged = true;
			Text = _item.GetFileDesc(EmptyFileText);
			UpdateFileButtons();
		}

		/// <summary>
		/// Показывает кнопку удаления файла
		/// </summary>
		public void ShowDeleteButton()
		{
			_isDeleteButtonVisible = true;
			// Before the buttons exist only the flag is set, and _InitButtons applies it later.
			if (Properties.Buttons.Count > 3)
			{
				Properties.Buttons[3].Visible = true;
			}
		}
	}
}
