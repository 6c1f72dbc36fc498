using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Linq;
using System.IO;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Linq;

using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;

using DRAMEVAN.Tools;
using DRAMEVAN.Tools.Common.Constants;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Client.Helpers;

using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Content;
using DRAMEVAN.Reporting.Client.Proxy;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Reporting.Client.Desk.Forms;

using DevExpress.Data.Filtering;
using DevExpress.Utils;

using Control = System.Windows.Forms.Control;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
  /// <summary>
  /// Список локальных файлов для запроса/ответа.
  /// </summary>
  /// <remarks>Состоит из списка контролов для каждого файла + кнопочка для добавления нового файла.
  /// Также имеет события на добавление/удаление файла и изменение состояния файла.</remarks>
  class LocalFileList : BaseFileList
  {
    /// <summary>
    /// Запрос, для которого редактируются файлы.
    /// </summary>
    protected Request _request;
    /// <summary>
    /// Шаблон - для проверки, можно ли добавить ещё один файл.
    /// </summary>
    protected Template _template;

    /// <summary>
    /// Коллекция XLS-файлов репозитория запроса.
    /// </summary>
    private XPCollection<LocalFileXLS> _XLSFiles;

    private IContainer components;

    /// <summary>
    /// Создать контрол.
    /// </summary>
    public LocalFileList()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Инициализация компонента данными об объекте родительского контрола.
    /// </summary>
    /// <param name="request">Запрос, для которого редактируются файлы.</param>
    /// <param name="template">Шаблон - с целью проверки, можно ли добавить ещё один файл.</param>
    /// <param name="filesXlS"> Коллекция XLS-файлов репозитория запроса.</param>
    /// <param name="uow">Объект для работы с БД.</param>
    internal void Init(Request request, Template template, XPCollection<LocalFileXLS> filesXlS, UnitOfWork uow)
    {
      // Only the template is checked here; a request or collection passed as null would fail
      // later, in the display code below.
      if (template == null)
        throw new ArgumentException("Не указан шаблон для отображения списка локальных файлов.");

      Uow = uow;

      _request = request;

      _template = template;

      _XLSFiles = filesXlS;

      _ShowLocalFiles();
    }

    /// <summary>
    /// Обновить данные контрола в соответствии с данными Source.
    /// </summary>
    internal void UpdateFiles()
    {
      // Only file rows are refreshed; the multi-add row and the filler are skipped.
      foreach (Control control in m_layout.Controls)
      {
        LocalFileRow fileRow = control as LocalFileRow;
        if (fileRow != null)
          fileRow.UpdateFileData();
      }
    }

    /// <summary>
    /// Отображение файлов.
    /// </summary>
    private void _ShowLocalFiles() 
    {
      try
      {
        m_layout.BeginInit();
        m_layout.Root.BeginUpdate();
        m_layout.Root.Clear();
        LciEmpty = null;
        // With no files the header shows a fixed zero count; otherwise the count comes from the
        // collection.
        if (_XLSFiles.Count > 0)
        {
          foreach (LocalFileXLS file in _XLSFiles)
          {
            _AddFileButton(_template, file);
          }
          _UpdateFilesGroupText(_XLSFiles.Count);
        }
        else
          m_groupFiles.Text = "Файлы репозитория запроса (0 файлов)";
        // A row with no file is always appended last; it is the row through which the user adds
        // another file.
        _AddFileButton(_template, null);

          /* < Этот кусок дописывают пустые строчки, чтобы кнопка добавления файла оставалась внизу. > */
        if (m_layout.Root.Count < (1m * m_layout.Height / FileItemHeight))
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

    /// <summary>
    /// Отобразить группу контролов для добавления нескольких файлов.
    /// </summary>
    private void _ShowAddMultipleFiles() 
    {
      try
      {
        m_layout.BeginInit();
        m_layout.Root.BeginUpdate();
        m_layout.Root.Clear();
        LciEmpty = null;

        foreach (LocalFileXLS file in _XLSFiles)
        {
          _AddFileButton(_template, file);
        }

        _AddMultipleFileAddButton();

        if (m_layout.Root.Count < (1m * m_layout.Height / FileItemHeight))
        {
          LciEmpty = _AddEmptyFileSpace();
        }


        // The header starts at zero here; after a batch is imported, the real count is written.
        m_groupFiles.Text = "Файлы ответов (0 файлов)";
      }
      finally
      {
        m_layout.Root.EndUpdate();
        m_layout.EndInit();
      }
    }

    /// <summary>
    /// Обновление числа файлов в репозитории.
    /// </summary>
    private void _UpdateMultipleFilesGroupText()
    {
      m_groupFiles.Text = string.Format("Файлы репозитория ({0:d0} {1})", _XLSFiles.Count,
        RusNumberCore.Case(_XLSFiles.Count, "файл", "файла", "файлов"));
    }

    /// <summary>
    /// Отобразить кнопку добавления нового файла.
    /// </summary>
    /// <param name="template">Шаблон - с целью проверки, можно ли добавить ещё один файл.</param>
    /// <param name="file">Файл репозитория запроса.</param>
    private void _AddFileButton(Template template, LocalFileXLS file)
    {
      int iIndex = m_layout.Root.Count;

      LayoutControlItem layoutItem = new LayoutControlItem();
      layoutItem.BeginInit();

      LocalFileRow pnlFile = _CreateFileControl(template, file);
      m_layout.Controls.Add(pnlFile);
      pnlFile.TabIndex = iIndex;
      layoutItem.Control = pnlFile;
      // Rows are stacked by their position in the root group: the third row, index 2, starts at y
      // = 56.
      layoutItem.Location = new Point(0, iIndex * FileItemHeight);
      layoutItem.Padding = new Padding(1);
      layoutItem.Size = new Size(700, FileItemHeight);
      layoutItem.TextVisible = false;
      m_layout.Root.Items.AddRange(new BaseLayoutItem[] { layoutItem });
      layoutItem.EndInit();
    }

    /// <summary>
    /// Отобразить кнопку добавления нескольких файлов.
    /// </summary>
    private void _AddMultipleFileAddButton()
    {
      int iIndex = m_layout.Root.Count;

      LayoutControlItem layoutItem = new LayoutControlItem();
      layoutItem.BeginInit();

      MultupleFileAddRow pnlFile = _CreateMultipleFileAddContorl();
      m_layout.Controls.Add(pnlFile);
      pnlFile.TabIndex = iIndex;
      layoutItem.Control = pnlFile;
      layoutItem.Location = new Point(0, iIndex * FileItemHeight);
      layoutItem.Padding = new Padding(1);
      layoutItem.Size = new Size(700, FileItemHeight);
      layoutItem.TextVisible = false;
      m_layout.Root.Items.AddRange(new BaseLayoutItem[] { layoutItem });
      layoutItem.EndInit();
    }

    /// <summary>
    /// Создать контрол для отображения файла.
    /// </summary>
    /// <param name="template">Шаблон, с целью проверки, можно ли добавлять ещё файлы.</param>
    /// <param name="file">Файл репозитория запроса.</param>
    private LocalFileRow _CreateFileControl(Template template, LocalFileXLS file)
    {
      LocalFileRow pnlFile = new LocalFileRow();
      pnlFile.RadioGroupIndex = 1;
      pnlFile.Size = new Size(700, 30);
      pnlFile.Tag = file;
      // Adding is allowed only outside the limited edition.
      pnlFile.Init(template, _request, file, !AppSettings.Global.Common.LimitedEdition);

      pnlFile.NewFileAdded += new EventHandler(_fileRow_NewFileAdded);
      pnlFile.FileStateChanged += new EventHandler(_fileRow_FileStateChanged);
      pnlFile.FileDeleted += new EventHandler(_fileRow_FileDeleted);

      return pnlFile;
    }

    /// <summary>
    /// Создать контрол для действий добавления файлов.
    /// </summary>
    private MultupleFileAddRow _CreateMultipleFileAddContorl()
    {
      MultupleFileAddRow pnlFile = new MultupleFileAddRow();
      pnlFile.RadioGroupIndex = 1;
      pnlFile.Size = new Size(700, 30);
      pnlFile.Init(_request, _XLSFiles.Count);
      
      pnlFile.NewFilesAdded += new MultupleFileAddRow.NewFilesAddedEventHandler(_fileRow_NewFilesAdded);
      pnlFile.FileStateChanged += new EventHandler(_fileRow_FileStateChanged);

      return pnlFile;
    }

    /// <summary>
    /// Пользователь добавил ещё один файл формы.
    /// </summary>
    private void _fileRow_NewFileAdded(object sender, EventArgs e)
    {
      try
      {
        m_layout.BeginUpdate();

        // The filler has to go before the new row is added, so the empty row for the next file
        // lands directly under the last one and the filler is rebuilt below it.
        m_layout.Root.Remove(LciEmpty);
        LciEmpty = null;

        _AddFileButton(_template, null);

        if (m_layout.Root.Count < m_layout.Height / FileItemHeight)
        {
          LciEmpty = _AddEmptyFileSpace();
        }

        _UpdateFilesGroupText(_XLSFiles.Count);
      }
      finally
      {
        m_layout.EndUpdate();
      }

      _OnFileListChanged();
    }
    
    /// <summary>
    /// Изменилось состояние файла.
    /// </summary>
    private void _fileRow_FileStateChanged(object sender, EventArgs e)
    {
      _OnFileListChanged();
    }

    /// <summary>
    /// Пользователь удалил файл ответа.
    /// </summary>
    private void _fileRow_FileDeleted(object sender, EventArgs e)
    {
      Control theControl = sender as Control;
      if (theControl == null)
        return;
      
      // The event can come from a control the layout no longer holds; then there is nothing to
      // remove.
      LayoutControlItem theItem = m_layout.GetItemByControl(theControl);
      if (theItem == null)
        return;

      try
      {
        m_layout.BeginUpdate();

        m_layout.Controls.Remove(theControl);
        m_layout.Root.Remove(theItem);

        // A filler is added only when none exists yet, so deleting several files in a row never
        // stacks more than one filler.
        if (LciEmpty == null && m_layout.Root.Count < m_layout.Height / FileItemHeight)
        {
          LciEmpty = _AddEmptyFileSpace();
        }

        _UpdateFilesGroupText(_XLSFiles.Count);
      }
      finally
      {
        m_layout.EndUpdate();
      }

      // The row is disposed only after the layout update has finished and the item is gone, so the
      // layout never holds a disposed control.
      theControl.Dispose();
      theControl = null;

      _OnFileListChanged();
    }

    /// <summary>
    /// Добавить несколько файлов.
    /// </summary>
    /// <param name="files">Список файлов к добалению.</param>
    internal void ShowMultipleFiles(List<LocalFileXLS> files)
    {
      try
      {
        m_layout.BeginInit();
        m_layout.Root.BeginUpdate();
        // This clears the whole layout, unlike the other display methods, which clear only the
        // root group.
        m_layout.Clear();
        LciEmpty = null;

        foreach (LocalFileXLS file in files)
        {
          _AddFileButton(_template, file);
        }

        _AddMultipleFileAddButton();

        if (m_layout.Root.Count < (1m * m_layout.Height / FileItemHeight))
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

    /// <summary>
    /// Пользователь добавил ещё несколько файлов.
    /// </summary>
    private void _fileRow_NewFilesAdded(object sender, MultupleFileAddRow.NewFilesAddedEventArgs e)
    {
      List<string> wrongFileExtension = new List<string>();

      if (_request.Templates == null || _request.Templates.Count != 1)
        throw new Exception("Ответ в составе набора может быть добавлен только для запроса, имеющего один " +
          "главный файл шаблона");

      try
      {
        m_layout.BeginInit();
        m_layout.Root.BeginUpdate();
        // Rows for existing files are not rebuilt here; after an import only the multi-add row is
        // shown.
        m_layout.Clear();
        LciEmpty = null;

        foreach (string fileName in e.FileNames)
        {
          // The template code is read from the spreadsheet's custom "Version" property, so this
          // opens each chosen file before anything is stored.
          string code = OfficeHelpers.GetCustomProperty(this, fileName, "Version");
          // Only the first template of the request is compared; a file whose "Version" property
          // differs is collected for the warning and gets neither a file version nor a response.
          if (_request.Templates[0].Code != code)
            wrongFileExtension.Add(fileName);
          else
          {
            // создаём в БД данные FileVersion
            FileVersion fv = _CreateNewFileVersion(fileName);
            // Создаём объект Response и команду заполнения (со ссылкой на ResponseFile)
            Response response = _CreateNewAddedResponse(fv);
          }
        }

        _AddMultipleFileAddButton();

        if (m_layout.Root.Count < (1m * m_layout.Height / FileItemHeight))
        {
          LciEmpty = _AddEmptyFileSpace();
        }

        // The count is taken from the repository collection, not from the number of files imported
        // just now.
        _UpdateMultipleFilesGroupText();
      }
      finally
      {
        m_layout.Root.EndUpdate();
        m_layout.EndInit();
      }

      // The change is reported even when every file was rejected.
      _OnFileListChanged();

      // The warning is shown after the layout is closed and the change has been reported, so the
      // user sees the updated list behind the message.
      if (wrongFileExtension.Count != 0)
      {
        StringBuilder builderr = new StringBuilder(String.Format("Среди загружаемых файлов было {0} файл(ов), у которых код шаблона не соответствует коду шаблона запроса ({1}).\r\n" +
          "Они не были включены в ответ.\r\n\r\n" +
          "Пожалуйста, загружайте файлы шаблона, которые соответствует коду шаблона запроса и являются файлами Excel.\r\n\r\n", wrongFileExtension.Count, _request.Templates[0].Code));
        builderr.Append("Имена файлов с неверным кодом шаблона:\r\n");
        foreach (string fileName in wrongFileExtension)
        {
          builderr.Append("  " + Path.GetFileName(fileName) + "\r\n");
        }
        MsgBox.ShowWarningBox(this, builderr.ToString());
      }
    }

    /// <summary>
    /// Создаёт новый объект <see cref="FileVersion"/> для файла, введённого непосредственно.
    /// </summary>
    /// <param name="fileName">Полное имя файла локальной сети.</param>
    private FileVersion _CreateNewFileVersion(string fileName)
    {
      FileVersion result = new FileVersion(Uow);
      result.Guid = Guid.NewGuid().ToString("D");
      result.FileName = Path.GetFileName(fileName);
      result.MimeType = MimeType.GetMimeType(Path.GetExtension(fileName));

      // The whole file is read into memory and placed in the persistent store under the new Guid;
      // the content counts as not loaded into the object itself.
      byte[] content = File.ReadAllBytes(fileName);
      MainForm.Global.FileStoreRepository.PersistentFileStore.SetContent(result.Guid, content);
      result.IsContentLoaded = false;

      result.Version = 1;
      result.FileLength = content.Length;
      // The stored length is fetched, but the recorded length comes from the bytes just read.
      Int64 len = MainForm.Global.FileStoreRepository.PersistentFileStore.GetLength(result.Guid);
      result.FileDate = File.GetLastWriteTime(fileName);
      result.Transfer.State = "NONE";

      FileStateHistory fstate = new FileStateHistory(Uow);
      fstate.State = "ADDD";
      // The state date is taken from the server clock for this request, not from the local
      // machine.
      fstate.StateDate = MainForm.GetServerTime(_request);
      fstate.Comments = string.Empty;
      result.StateHistory.Add(fstate);

      return result;
    }

    /// <summary>
    /// Создаёт новый объект <see cref="Response"/> для заполнения шаблона.
    /// </summary>
    /// <param name="fv">Версия файла ответа.</param>
    private Response _CreateNewAddedResponse(FileVersion fv)
    {
      // Проверка необходима, т.к. далее используем [0]; эта проверка не должна быть удалена!
      if (_request.Templates == null || _request.Templates.Count != 1)
        throw new Exception("Ответ в составе набора может быть добавлен только для запроса, имеющего один " +
          "главный файл шаблона");

      Response response = new Response(Uow);
      response.Request = _request;

      ResponseFile responseFile = new ResponseFile(Uow);
      responseFile.Guid = Guid.NewGuid().ToString("D");
      responseFile.FileType = "EXCL";
      responseFile.Template = _request.Templates[0];
      // The response holds the file through a response file of type "EXCL" that owns this single
      // version.
      responseFile.FileVersions.Add(fv);
      response.Files.Add(responseFile);

      // The state is recalculated once the files are attached, so it reflects the new file.
      response.AdjustState(false);

      return response;
    }

    /// <summary>
    /// Освободить ресурсы контрола.
    /// </summary>
    /// <param name="disposing">Освобождать ли управляемые ресурсы.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new Container();
    }
  }
}
