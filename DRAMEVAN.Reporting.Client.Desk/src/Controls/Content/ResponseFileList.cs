/*
 * Shows a request's response files as a vertical stack of rows in a DevExpress LayoutControl, in
 * one of two modes: the files of a single response, or a set of responses each shown by its first
 * file. Either Init stores the request and data and builds the rows; every later rebuild reads
 * those fields, so Init must come first. Rows raise events back into this list, which adds or
 * removes layout items, keeps an empty filler item at the bottom, refreshes the group caption and
 * calls _OnFileListChanged. In set mode, picked files are checked by extension or template code
 * and version, and accepted ones become new Response, ResponseFile and FileVersion objects in Uow,
 * with their bytes placed in the persistent file store.
 */
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using static DRAMEVAN.Reporting.Client.DataSource.Template;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Misc;
using DevExpress.Xpo;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using System.Linq;
using Padding = DevExpress.XtraLayout.Utils.Padding;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
  internal class ResponseFileList : BaseFileList
  {
    #region Private/protected fields

    /// <summary>
    /// Required by both Init overloads; its Guid goes to every file row, and its first template
    /// supplies the code that added files must match.
    /// </summary>
    private Request _request;
    /// <summary>
    /// Set only by the single-response Init; may be null, which shows a zero-file caption and only
    /// the upload row.
    /// </summary>
    private Response _response;
    /// <summary>
    /// Set only by the set-mode Init and kept as the caller's list instance, so adds and removals
    /// here change that list; its order is the row order.
    /// </summary>
    private List<Response> _responses;

    #endregion

    #region Containers

    private IContainer components = null;

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      ((System.ComponentModel.ISupportInitialize)(this.m_groupFiles)).BeginInit();
      this.m_groupFiles.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
      this.SuspendLayout();
      // 
      // m_groupFiles
      // 
      this.m_groupFiles.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_groupFiles.AppearanceCaption.Options.UseFont = true;
      // 
      // m_layout
      // 
      this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
      this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
      this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroups;
      this.m_layout.OptionsView.UseSkinIndents = false;
      // 
      // m_layoutRoot
      // 
      this.m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_layoutRoot.AppearanceGroup.Options.UseFont = true;
      this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
      this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
      // 
      // ResponseFileList
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Name = "ResponseFileList";
      ((System.ComponentModel.ISupportInitialize)(this.m_groupFiles)).EndInit();
      this.m_groupFiles.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    #endregion

    #region Constructors

    public ResponseFileList()
    {
      InitializeComponent();
    }

    #endregion

    #region Private properties

    /// <summary>
    /// False when no request is set, so file checks then take the Excel template path.
    /// </summary>
    private bool isDRAMEVAN
    {
      get { return _request != null ? _request.IsDRAMEVAN : false; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Single-response mode; a null response is allowed, but a null request throws
    /// ArgumentException before any field changes. Uow is not touched here.
    /// </summary>
    internal void Init(Request request, Response response, bool viewOnly)
    {
      if (request == null)
        throw new ArgumentException("Не указан запрос для отображения списка файлов ответа.");

      _request = request;
      _response = response;
      ViewOnly = viewOnly;
      _ShowResponseFiles(_response);
    }

    /// <summary>
    /// Set mode; Uow is stored because new files create persistent objects in it. Each response
    /// must have at least one file, since its row is built from Files[0].
    /// </summary>
    internal void Init(Request request, List<Response> responses, UnitOfWork uow, bool viewOnly)
    {
      if (request == null)
        throw new ArgumentException("Не указан запрос для отображения списка файлов ответа.");

      Uow = uow;
      _request = request;
      _responses = responses;
      ViewOnly = viewOnly;
      _ShowAddMultipleFiles();
    }

    /// <summary>
    /// Rebuilds the rows from the given responses rather than _responses and leaves the caption as
    /// it is. The filler test uses decimal division: with Height 95 and FileItemHeight 30 the limit
    /// is 3.17, so three rows still get a filler.
    /// </summary>
    internal void ShowMultipleFiles(IEnumerable<Response> responses)
    {
      try
      {
        m_layout.BeginInit();
        m_layout.Root.BeginUpdate();

        m_layout.Clear();
        LciEmpty = null;

        foreach (var response in responses)
          _AddFileButton(response, response.Files[0]);

        if (!ViewOnly)
          _AddMultipleFileAddButton();

        // Добавление "пустого" места под кнопками в списке файлов.
        if (m_layout.Root.Count < (1M * m_layout.Height / FileItemHeight))
          LciEmpty = _AddEmptyFileSpace();
      }
      finally
      {
        m_layout.Root.EndUpdate();
        m_layout.EndInit();
      }
    }

    #endregion

    #region Non UI

    /// <summary>
    /// Only ResponseFileRow controls refresh; the multiple-add row is a different type and is
    /// skipped.
    /// </summary>
    internal void UpdateFiles()
    {
      foreach (Control ctrl in m_layout.Controls)
        if (ctrl is ResponseFileRow)
          ((ResponseFileRow)ctrl).UpdateFileData();
    }

    #endregion

    private void _ShowResponseFiles(Response response)
    {

      // First main-file row, selected once the rows are built.
      ResponseFileRow flastSelected = null;


      try
      {
        m_layout.BeginInit();
        m_layout.Root.BeginUpdate();

        m_layout.Root.Clear();
        LciEmpty = null;

        if (_response != null)
        {
          // ToList forces a row for every main file, not just the first, and adding main files
          // before the others keeps them at the top.
          flastSelected = _response.Files.Where(f => f.IsMainFile)
                                         .Select(f => _AddFileButton(response, f)).ToList().FirstOrDefault();

          foreach (var file in _response.Files.Where(file => !file.IsMainFile))
            _AddFileButton(response, file);

          _UpdateFilesGroupText(_response.Files.Count);

          if (AppSettings.Global.UserView.ShowResponsesFromAll)
            _AddResponderToGroupText();
        }
        else
        {
          // No response: caption shows zero files, and only the upload row follows when editing is
          // allowed.
          m_groupFiles.Text = "Файлы ответа (0 файлов)";

          if (AppSettings.Global.UserView.ShowResponsesFromAll)
            _AddResponderToGroupText();
        }

        // Добавление кнопки загрузки файлов для пользователя.
        if (!ViewOnly)
          _AddFileButton(response, null);

        // Добавление "пустого" места под кнопками в списке файлов.
        if (m_layout.Root.Count < (1M * m_layout.Height / FileItemHeight))
          LciEmpty = _AddEmptyFileSpace();

      }
      finally
      {
        if (flastSelected != null)
          flastSelected.Select();
        m_layout.Root.EndUpdate();
        m_layout.EndInit();
      }
    }

    /// <summary>
    /// Builds set mode from _responses: one row per response, then the multiple-add row when
    /// editable, then the filler.
    /// </summary>
    private void _ShowAddMultipleFiles()
    {
      try
      {
        m_layout.BeginInit();
        m_layout.Root.BeginUpdate();

        m_layout.Root.Clear();
        LciEmpty = null;

        foreach (var response in _responses)
          _AddFileButton(response, response.Files[0]);

        if (!ViewOnly)
          _AddMultipleFileAddButton();

        // Добавление "пустого" места под кнопками в списке файлов.
        if (m_layout.Root.Count < (1M * m_layout.Height / FileItemHeight))
          LciEmpty = _AddEmptyFileSpace();

        // Задание начального текста заголовка группы файлов.
        m_groupFiles.Text = "Файлы ответов (0 файлов)";

        if (AppSettings.Global.UserView.ShowResponsesFromAll)
          _AddResponderToGroupText();
      }
      finally
      {
        m_layout.Root.EndUpdate();
        m_layout.EndInit();
      }
    }

    /// <summary>
    /// The count is of responses, since set mode shows one file per response; RusNumberCore.Case
    /// picks one of the three word forms for that count.
    /// </summary>
    private void _UpdateMultipleFilesGroupText()
    {
      m_groupFiles.Text = String.Format("Файлы ответов ({0:d0} {1})",
                                       _responses.Count,
                                       RusNumberCore.Case(_responses.Count, "файл", "файла", "файлов"));
      if (AppSettings.Global.UserView.ShowResponsesFromAll)
        _AddResponderToGroupText();
    }

    /// <summary>
    /// The row index is the current item count, used both as TabIndex and for the vertical
    /// position: with two items already present the new row sits at 2 * FileItemHeight. A null file
    /// gives the upload row. The row is returned so a caller can select it.
    /// </summary>
    private ResponseFileRow _AddFileButton(Response response, ResponseFile file)
    {
      var rowIndex = m_layout.Root.Count;
      var lci = new LayoutControlItem();

      lci.BeginInit();

      var fileRow = _CreateFileControl(response, file);

      m_layout.Controls.Add(fileRow);
      fileRow.TabIndex = rowIndex;

      lci.Control = fileRow;
      lci.Location = new Point(0, rowIndex * FileItemHeight);
      lci.Padding = new Padding(1, 1, 1, 1);
      lci.Size = new Size(700, FileItemHeight);
      lci.TextVisible = false;
      m_layout.Root.Items.AddRange(new BaseLayoutItem[] { lci });

      lci.EndInit();

      return fileRow;
    }

    /// <summary>
    /// Same placement as _AddFileButton, but hosts the multiple-add row and returns nothing.
    /// </summary>
    private void _AddMultipleFileAddButton()
    {
      var rowIndex = m_layout.Root.Count;
      var lci = new LayoutControlItem();

      lci.BeginInit();

      var fileRow = _CreateMultipleFileAddContorl();

      m_layout.Controls.Add(fileRow);
      fileRow.TabIndex = rowIndex;

      lci.Control = fileRow;
      lci.Location = new Point(0, rowIndex * FileItemHeight);
      lci.Padding = new Padding(1, 1, 1, 1);
      lci.Size = new Size(700, FileItemHeight);
      lci.TextVisible = false;
      m_layout.Root.Items.AddRange(new BaseLayoutItem[] { lci });

      lci.EndInit();
    }

    /// <summary>
    /// Tag holds the file so the delete handler can find the response it belongs to. The third Init
    /// argument is true unless the limited edition setting is on.
    /// </summary>
    private ResponseFileRow _CreateFileControl(Response response, ResponseFile file)
    {
      var fileRow = new ResponseFileRow
      {
        RadioGroupIndex = 1,
        Size = new Size(700, 30),
        Tag = file
      };

      fileRow.Init(response, 
                   file, 
                   !AppSettings.Global.Common.LimitedEdition,
                   _request.Guid,
                   ViewOnly);

      fileRow.NewFileAdded += m_fileRow_NewFileAdded;
      fileRow.FileStateChanged += m_fileRow_FileStateChanged;
      fileRow.FileDeleted += m_fileRow_FileDeleted;

      return fileRow;
    }

    /// <summary>
    /// Gets the current response count and subscribes to adds and state changes only; it raises no
    /// delete event.
    /// </summary>
    private MultupleFileAddRow _CreateMultipleFileAddContorl()
    {
      var fileRow = new MultupleFileAddRow
      {
        RadioGroupIndex = 1,
        Size = new Size(700, 30)
      };

      fileRow.Init(_request, _responses.Count);

      fileRow.NewFilesAdded += m_fileRow_NewFilesAdded;
      fileRow.FileStateChanged += m_fileRow_FileStateChanged;

      return fileRow;
    }

    #region Event handlers

    #region  Обработчики событий, связанных с добавлением файлов и изменением их состояния 

    /// <summary>
    /// Single-response mode: the filler is removed first so the new upload row lands below the
    /// existing rows, and a filler is then re-added if room remains.
    /// </summary>
    private void m_fileRow_NewFileAdded(object sender, EventArgs e)
    {
      try
      {
        m_layout.BeginUpdate();

        m_layout.Root.Remove(LciEmpty);
        LciEmpty = null;

        // Добавление кнопки загрузки файлов.
        if (!ViewOnly)
          _AddFileButton(_response, null);

        // Добавление "пустого" места под кнопками в списке файлов.
        if (m_layout.Root.Count < (m_layout.Height / FileItemHeight))
          LciEmpty = _AddEmptyFileSpace();

        _UpdateFilesGroupText(_response.Files.Count);

      }
      finally
      {
        m_layout.EndUpdate();
      }

      _OnFileListChanged();
    }

    private void m_fileRow_FileStateChanged(object sender, EventArgs e)
    {
      _OnFileListChanged();
    }

    /// <summary>
    /// Ignores senders that are not controls or are not hosted in the layout. The filler is added
    /// only if none exists, because deleting a row can open room without one being present.
    /// </summary>
    private void m_fileRow_FileDeleted(object sender, EventArgs e)
    {
      var fileControl = sender as Control;

      if (fileControl == null)
        return;

      // Получение соответствующего данному элементу управления контейнера у компонента LayoutControl.
      var fileContainer = m_layout.GetItemByControl(fileControl);

      if (fileContainer == null)
        return;

      try
      {
        m_layout.BeginUpdate();

        // Удаляем элемент управления напрямую. 
        // Используется Remove(Control), а не Remove(BaseLayoutItem),
        // потому что тогда caption-ы других элементов также пересоздаются.
        m_layout.Controls.Remove(fileControl);

        m_layout.Root.Remove(fileContainer);

        if ((LciEmpty == null) && (m_layout.Root.Count < (m_layout.Height / FileItemHeight)))
          LciEmpty = _AddEmptyFileSpace();

        if (_response != null)
          _UpdateFilesGroupText(_response.Files.Count);
        else if (_responses != null)
        {
          // The deleted file, taken from the row's Tag, identifies which response to drop;
          // responses left with no files are dropped as well.
          var deletedFile = fileControl.Tag as ResponseFile;
          _responses.RemoveAll(r => r.Files.Count == 0 || r.Files.Contains(deletedFile));
          _UpdateMultipleFilesGroupText();
        }
      }
      finally
      {
        m_layout.EndUpdate();
      }

      // Disposed only after the layout update ends and the control is detached.
      fileControl.Dispose();
      _OnFileListChanged();
    }

    /// <summary>
    /// Each picked file is checked, and failed files are skipped; files with a low version are
    /// still added but listed for a warning. After the loop the whole layout is rebuilt from
    /// _responses, and warnings are shown after _OnFileListChanged.
    /// </summary>
    private void m_fileRow_NewFilesAdded(object sender, MultupleFileAddRow.NewFilesAddedEventArgs e)
    {
      // Names of files whose template code did not match.
      var textErrorFiles = new List<string>();
      // Names of files rejected for a wrong extension.
      var extErrorFiles = new List<string>();
      // Names of accepted files whose CurrentVersion is below 1.0.
      var lowVersionFiles = new List<string>();
      try
      {
        m_layout.BeginInit();
        m_layout.Root.BeginUpdate();
        m_layout.Clear();
        LciEmpty = null;

        foreach (var fileName in e.FileNames)
        {
          // Определение расширения файла в верхнем регистре без символа ".".
          var curFileExt = (Path.GetExtension(fileName) ?? "").Replace(".", "").ToUpper();

          
          if (isDRAMEVAN)
          {
             // For DRAMEVAN requests only files with the DRAMEVAN extension are accepted; no template code
             // or version check is made for them.
             if (!curFileExt.In("DRAMEVAN"))
             {
                 extErrorFiles.Add(fileName);
                 continue;
             }
          }
          else
          {
              // The Excel-specific property reader is used when the verification setting is on or
              // the extension is XLSB or XLSM; otherwise the general reader is used.
              if (Properties.Settings.Default.UseExcelFileVeryfication || curFileExt.In("XLSB", "XLSM"))
              {
                  var versionCheck = OfficeHelpers.GetCustomPropertyExcel(this, fileName, "Version");
                  var CurrentVersionCheck = OfficeHelpers.GetCustomPropertyExcel(this, fileName, "CurrentVersion");

                  // The file's Version property must equal the first template's code exactly, or
                  // the file is skipped.
                  if (_request.Templates[0].Code != versionCheck)  { textErrorFiles.Add(fileName); continue; }
                  // A version below 1.0 only records a warning; the file still goes on to be
                  // added.
                  if (TemplateVersion.IsFirstVersionLower(CurrentVersionCheck, "1.0")) lowVersionFiles.Add(fileName);
              }
              else
              {
                  var versionCheck = OfficeHelpers.GetCustomProperty(this, fileName, "Version");
                  var CurrentVersionCheck = OfficeHelpers.GetCustomProperty(this, fileName, "CurrentVersion");

                  if (_request.Templates[0].Code != versionCheck)  { textErrorFiles.Add(fileName); continue; }
                  if (TemplateVersion.IsFirstVersionLower(CurrentVersionCheck, "1.0")) lowVersionFiles.Add(fileName);
              }
          }

            // The file is read and its content stored before the response is created, so an
            // unreadable file throws out of the loop.
            var newFileVersion = _CreateNewFileVersion(fileName);
            var newResponse = _CreateNewAddedResponse(newFileVersion);
            _responses.Add(newResponse);
          
           
        }
        // Rows are rebuilt for all responses, old and new, because the layout was cleared above.
        foreach (var response in _responses)
          _AddFileButton(response, response.Files[0]);

        _AddMultipleFileAddButton();

        if (m_layout.Root.Count < (1M * m_layout.Height / FileItemHeight))
          LciEmpty = _AddEmptyFileSpace();

        _UpdateMultipleFilesGroupText();
      }
      finally
      {
        m_layout.Root.EndUpdate();
        m_layout.EndInit();
      }

      _OnFileListChanged();
      
      // Предупреждения по добавлению dramevan-файлов
      if (extErrorFiles.Count > 0)
              {
         MsgBox.ShowWarningBox(this, String.Format("Среди загружаемых файлов было {0} файл(ов), у которых расширение не равно *.dramevan.",
                                        extErrorFiles.Count));
                  return;
              }

      if (textErrorFiles.Count > 0)
      {
        // The template-code warning also folds in the low-version list and then returns, so the
        // low-version warning below is shown only when every code matched.
        var warningText = new StringBuilder(
          String.Format("Среди загружаемых файлов было {0} файл(ов), у которых код шаблона не соответствует коду шаблона запроса ({1}).\r\nОни не были включены в ответ.\r\n\r\n",
                        textErrorFiles.Count, _request.Templates[0].Code));

        warningText.Append("Имена файлов с неверным кодом шаблона:\r\n");
        foreach (var fileName in textErrorFiles)
          warningText.Append("  " + Path.GetFileName(fileName) + "\r\n");

        if (lowVersionFiles.Count > 0)
        {
          warningText.Append(String.Format("\r\nТакже среди загружаемых файлов было {0} файл(ов), у которых версия шаблона ниже, чем минимальная версия шаблона(1.0).\r\nТакие шаблоны могут не обрабатываться системой.\r\n\r\n",
                          lowVersionFiles.Count));

          warningText.Append("Имена файлов с неверной версией шаблона:\r\n");
          foreach (var fileName in lowVersionFiles)
          {
            // The version is re-read for display; an empty value is shown as missing.
            var fileVersion = OfficeHelpers.GetCustomProperty(this, fileName, "CurrentVersion");
            var fileText = fileVersion != "" ? "  " + Path.GetFileName(fileName) + " (Версия : " + fileVersion + ")\r\n" : "  " + Path.GetFileName(fileName) + " (Версия отсутствует)\r\n";

            warningText.Append(fileText);
          }
        }
        warningText.Append(
          "\r\nПожалуйста, загружайте файлы шаблона, которые соответствуют коду шаблона запроса, имеют версию не ниже 1.0 и являются файлами Excel.\r\n\r\n");
        
        MsgBox.ShowWarningBox(this, warningText.ToString());
        return;
      }
      
      // Reached only when no file failed the extension or code checks.
      if (lowVersionFiles.Any())
      {
        var warningText = new StringBuilder(
          String.Format("Среди загружаемых файлов было {0} файл(ов), у которых версия шаблона ниже, чем минимальная версия шаблона (1.0).Такие шаблоны могут не обрабатываться системой.\r\n\r\n",
                        lowVersionFiles.Count));

        warningText.Append("Имена файлов с неверной версией шаблона:\r\n");
        foreach (var fileName in lowVersionFiles)
        {
          var fileVersion = OfficeHelpers.GetCustomProperty(this, fileName, "CurrentVersion");
          var fileText = fileVersion != "" ? "  " + Path.GetFileName(fileName) + " (Версия : " + fileVersion + ")\r\n" : "  " + Path.GetFileName(fileName) + " (Версия отсутствует)\r\n";

          warningText.Append(fileText);
        }

        warningText.Append(
            "\r\nПожалуйста, загружайте файлы шаблона, которые соответствуют коду шаблона запроса, имеют версию не ниже 1.0 и являются файлами Excel.\r\n\r\n");

        MsgBox.ShowWarningBox(this, warningText.ToString());
      }
    }
    #endregion

    #endregion

    /// <summary>
    /// The new Guid is the key under which the bytes are stored. The version is marked loaded,
    /// numbered 1, sized from the bytes read and dated by the file's last write time. Its transfer
    /// state is NONE, and one history entry with state ADDD is stamped with the server time for the
    /// request. Needs Uow, so it works only after the set-mode Init.
    /// </summary>
    private FileVersion _CreateNewFileVersion(string fileName)
    {
      var newFileVersion = new FileVersion(Uow)
      {
        Guid = Guid.NewGuid().ToString("D"),
        FileName = Path.GetFileName(fileName),
        MimeType = MimeType.GetMimeType(Path.GetExtension(fileName))
      };

      var fileContent = File.ReadAllBytes(fileName);
      MainForm.Global.FileStoreRepository.PersistentFileStore.SetContent(newFileVersion.Guid, fileContent);

      newFileVersion.IsContentLoaded = true;
      newFileVersion.Version = 1;
      newFileVersion.FileLength = fileContent.Length;
      newFileVersion.FileDate = File.GetLastWriteTime(fileName);
      
      newFileVersion.Transfer.State = "NONE";
      

      var newHistory = new FileStateHistory(Uow)
      {
        State = "ADDD",
        StateDate = MainForm.GetServerTime(_request),
        Comments = String.Empty
      };
      newFileVersion.StateHistory.Add(newHistory);

      return newFileVersion;
    }

    /// <summary>
    /// Создает новый ответ в составе набора.
    /// </summary>
    private Response _CreateNewAddedResponse(FileVersion fv)
    {
      // Called inside the add loop, so a request without exactly one template throws there, and
      // files added earlier in that batch stay in _responses.
      if (_request.Templates == null ||
          _request.Templates.Count != 1)
        throw new Exception("Ответ в составе набора может быть добавлен только для запроса, имеющего один главный файл шаблона");

      var newResponse = new Response(Uow) { Request = _request };

      // One Excel-type file per new response, linked to the request's only template and holding
      // the given version.
      var newFile = new ResponseFile(Uow)
      {
        Guid = Guid.NewGuid().ToString("D"),
        FileType = "EXCL",
        Template = _request.Templates[0]
      };
      newFile.FileVersions.Add(fv);

      newResponse.Files.Add(newFile);

      // Called after the file is attached, so the state is worked out with the file present.
      newResponse.AdjustState(false);

      return newResponse;
    }

    /// <summary>
    /// Appends the responder to the caption; it returns at once in set mode, where _response is
    /// null. It may set _response.Request as a side effect.
    /// </summary>
    private void _AddResponderToGroupText()
    {
      if (_response == null || _request == null)
        return;

      if (_response.Request == null)
        _response.Request = _request;

      // Only these seven response states show a responder.
      if (_response.State != "ERRS" &&
          _response.State != "PRDN" &&
          _response.State != "PROC" &&
          _response.State != "RECV" &&
          _response.State != "APPR" &&
          _response.State != "RJCT" &&
          _response.State != "WSGN")
        return;

      var responderGuid = _response.ResponderGuid;
      string responderName;
      // An empty responder Guid means the server's user description is shown; if no server is
      // found the caption stays unchanged.
      if (responderGuid == Guid.Empty.ToString("D"))
      {
        var server = MainForm.GetServer(_request);
        if (server == null)
          return;
        responderName = server.UserDescription;
      }
      else
        responderName = _response.ResponderName;
      m_groupFiles.Text = m_groupFiles.Text + ", ответил: " + responderName;
    }
  }
}
