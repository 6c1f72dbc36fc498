/*
 * Shows template files for the reserve platform in a grid, merging the server's file list with
 * workbooks loaded from disk, and lets the user sign those files and upload them in parts. Init
 * binds the columns and calls ShowStorage. ShowStorage's callback merges server rows into _files,
 * the one store that the grid is rebound from after every load, delete or refresh. Loading adds
 * ADDD rows, signing moves rows to SIGN, and the right button uploads SIGN rows under transfer
 * tickets and marks them RECV. Button visibility follows the status of the focused and selected
 * rows and is recomputed whenever the selection changes.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DRAMEVAN.Reporting.Client.API.DataSource;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.FileManagement;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Common.Misc;
using PELMEDOR.Tools.Client.CoreForms.Helpers;
using PELMEDOR.Tools.Client.DataSource.Helpers;
using Process = System.Diagnostics.Process;
using Point = System.Drawing.Point;
using MsgBox = DRAMEVAN.Tools.Client.Helpers.MsgBox;

#endregion

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other
{
  internal sealed class ReservePlatformFilePage : BasePageControl
  {
    #region Constants

    /// <summary>
    /// The key is this class's runtime name, read by reflection in the static initializer, so
    /// renaming the class changes the key.
    /// </summary>
    internal static readonly NavigationItem NavItem = new NavigationItem(
        MethodInfo.GetCurrentMethod().DeclaringType.Name,
        "Резервная платформа ЕИАС",
        "Здесь вы можете загрузить в хранилище резервной платформы любой заполненный шаблон ЕИАС или просмотреть статус ранее добавленных.",
        Properties.Resources.filestorage_64
        );

    #endregion

    #region Fields

    /// <summary>
    /// Every row the page knows, keyed by GUID: server records and locally added files together.
    /// Each rebind copies the values into a new list, so additions and removals show only after the
    /// next rebind.
    /// </summary>
    private readonly Dictionary<Guid, ReserveTemplateFileInfo> _files = new Dictionary<Guid, ReserveTemplateFileInfo>();
    /// <summary>
    /// Set when the comment popup is opened from the button. It is cleared on close-up or when the
    /// editor loses focus, and the Leave handler closes the popup only while it is set.
    /// </summary>
    private bool _commentsAreShown;
    /// <summary>
    /// Fallback GUID text for FocusStorageFileRow when no GUID is passed. It is cleared after a
    /// lookup when resetFileToFocus is true.
    /// </summary>
    private string _fileGuidToFocus;
    /// <summary>
    /// Part totals over all SIGN files in the current upload. _CalcTotals sets them and each
    /// accepted part advances the transferred count. They are decimal so the percentage keeps its
    /// fraction.
    /// </summary>
    private decimal _totalPartsCount;
    private decimal _totalTransferredPartsCount;

    private IContainer components;
    private GridControl m_gd;
    private GridView m_gv;
    private GridColumn m_gc_id;
    private GridColumn m_gc_name;
    private GridColumn m_gc_size;
    private GridColumn m_gc_state;
    private GridColumn m_gc_date;
    private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;
    private PanelControl m_panel_buttons;
    private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnComments;
    private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnSign;
    private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnDelete;
    private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnOpen;
    private FlowLayoutPanel flowLayoutPanel1;
    private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnExport;
    private GridColumn m_gc_mime;
    private PopupContainerControl m_popComments;
    private MemoEdit m_edtComments;
    private PopupContainerEdit m_pop;
    private ToolTipController toolTipController1;
    private GridColumn m_gc_author;
    private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnLoadFiles;
    private GridColumn m_gc_template;

    #endregion

    #region Properties

    /// <summary>
    /// Counts the focused row even when it is not selected, so one selected row plus a different
    /// focused row already counts as a multi-selection.
    /// </summary>
    private bool IsMultiSelect
    {
      get { return ChoosenRows.Count > 1; }
    }

    #region Overrides of BasePageControl

    internal override NavigationItem ThisNavItem
    {
      get { return NavItem; }
    }

    #endregion

    internal ReservePlatformPageData PageData
    {
      get { return base.PageData as ReservePlatformPageData; }
    }

    #region Overrides of BasePageControl

    internal override Color RightBottomButtonBackColor
    {
      get { return Color.Green; }
    }

    #endregion

    /// <summary>
    /// Direct cast of the focused row object. UpdateButtonsState treats null as having no focused
    /// row.
    /// </summary>
    private ReserveTemplateFileInfo FocusedStorageFile
    {
      get { return (ReserveTemplateFileInfo)m_gv.GetFocusedRow(); }
    }

    private List<int> ChoosenRows
    {
      get
      {
        // Adds the focused handle to the selected handles when it is missing. Example: selected
        // {2,5} with focus on 7 gives {2,5,7}, while focus on 5 gives {2,5}.
        var choosenRows = new List<int>(m_gv.GetSelectedRows());
        if (!choosenRows.Contains(m_gv.FocusedRowHandle))
          choosenRows.Add(m_gv.FocusedRowHandle);
        return choosenRows;
      }
    }

    #endregion

    #region Constructor

    public ReservePlatformFilePage()
    {
      InitializeComponent();
    }

    #endregion

    #region Methods

    #region Overrides of BasePageControl

    internal override void Init(object pageData)
    {
      // The base class stores the page data first; the PageData cast then yields null for any
      // other type, which is rejected here.
      base.Init(pageData);

      if (PageData == null)
        throw new ArgumentException("Данные для страницы имеют неизвестный формат.");

      // The designer creates the export button disabled; it is enabled only once the page has
      // valid data.
      m_btnExport.Enabled = true;

      m_btnOpen.BackColor = PageHelper.DefaultButtonBackColor;
      m_btnSign.BackColor = Color.DarkOrange;
      m_btnDelete.BackColor = Color.DarkRed;
      m_btnComments.BackColor = Color.MediumPurple;
      m_btnLoadFiles.BackColor = Color.Green;

      m_btnComments.Image = Properties.Resources.symbol_attach_20_75;
      m_btnOpen.Text = "   Открыть...";

      // Имена полей
      m_gc_id.FieldName = "GUID";
      // These names must match properties of ReserveTemplateFileInfo. The type column is unbound
      // and is filled by m_gv_CustomUnboundColumnData instead.
      m_gc_name.FieldName = "FileName";
      m_gc_size.FieldName = "FileSize";
      m_gc_date.FieldName = "FileDate";
      m_gc_state.FieldName = "StatusName";
      m_gc_author.FieldName = "UserName";
      m_gc_template.FieldName = "TemplateCode";

      // VIEW
      m_gv.RowHeight = 26;
      m_gv.Appearance.RowSeparator.BackColor = Color.WhiteSmoke;
      m_gv.Appearance.RowSeparator.Options.UseBackColor = true;
      m_gv.Appearance.Row.Font = new Font("Tahoma", 8.75f, FontStyle.Regular, GraphicsUnit.Point, 204);

      // Sorting by date descending keeps the newest files at the top after every rebind.
      m_gc_date.SortIndex = 0;
      m_gc_date.SortOrder = ColumnSortOrder.Descending;

      // The first fetch starts only after the columns are bound, so the rows arrive into a
      // configured grid.
      ShowStorage();
    }

    private void ShowStorage()
    {
      // Fetches the server list on a background task and merges it into _files in the result
      // callback. Rows added locally that the server does not return stay in place, so a refresh
      // never drops unsent files.
      AsyncManager.StartAsyncTask(
          false,
          taskData =>
          {
            // The exception is stored on taskData rather than thrown, and Done runs in finally so
            // the task ends on every path.
            try
            {
              taskData.SetStatus("Получение списка загруженных файлов.");
              taskData.Result = MainForm.Global.ServerManager.ReserveServer.GetReserveServerFileList();
            }
            catch (Exception e)
            {
              taskData.ResultException = e;
            }
            finally
            {
              taskData.Done();
            }
          },
          result =>
          {
            // A known GUID takes only the server's status, status name and comment; local fields
            // such as content and transfer state are kept. DELD removes a known row and is ignored
            // for an unknown one. Example: local A in SIGN with server A in PROC shows A as PROC.
            foreach (var rFile in result.ToObject<List<ReserveTemplateFileInfo>>())
              if (_files.ContainsKey(rFile.GUID))
              {
                if (rFile.Status == "DELD")
                  _files.Remove(rFile.GUID);
                else
                {
                  var fl = _files[rFile.GUID];
                  fl.Status = rFile.Status;
                  fl.StatusName = rFile.StatusName;
                  fl.StatusComment = rFile.StatusComment;
                }
              }
              else if (rFile.Status != "DELD")
                _files.Add(rFile.GUID, rFile);

            try
            {
              // BeginUpdate and EndUpdate in try/finally stop repaints during the rebind and
              // release the lock even if binding throws.
              m_gd.BeginUpdate();
              m_gd.DataSource = _files.Values.ToList();
            }
            finally
            {
              m_gd.EndUpdate();
            }

            UpdateBottomButtons();
          }
          );
    }

    /// <summary>
    /// Можно ли покидать страницу
    /// </summary>
    public override bool CanLeave()
    {
      // Returns false only when SaveData fails. If any row is still SIGN or ADDD, the user's
      // answer decides. Any exception is logged and leaving is then allowed.
      try
      {
        if (!SaveData())
          return false;

        // SIGN and ADDD rows have not been uploaded, and the prompt warns that they are lost when
        // leaving.
        if (_files.Any(f => f.Value.Status.In("SIGN", "ADDD")))
          return MsgBox.ShowYesNoConfirmBox(
              ParentForm,
              "Имеются неотправленные файлы. При выходе из раздела они будут потеряны. Продолжить?");
      }
      catch (Exception exception)
      {
        ApplicationLogger.Error(exception);
      }
      return true;
    }

    private bool SaveData()
    {
      // Тут ничего не происходит, сохранение статусов записей хранилища происходит в других местах
      return true;
    }

    /// <summary>
    /// Обновляет состояние кнопок действия над записью хранилища
    /// </summary>
    private void UpdateButtonsState()
    {
      // Flags start from the focused row and are OR-ed over every chosen row, so one eligible row
      // among many enables an action. The loop stops once all three flags are true. Example:
      // chosen rows in ADDD and RECV make read, write and sign all true.
      var focusedFile = FocusedStorageFile;

      // Нет активной записи - прячем все кнопки действия
      if (focusedFile == null)
      {
        m_btnComments.Visible = false;
        m_btnSign.Visible = false;
        m_btnDelete.Visible = false;
        m_btnOpen.Visible = false;
        return;
      }

      // In the loop, ACTI also enables read even though it does not enable read here for the
      // focused row alone.
      var allowRead = focusedFile.Status == "RECV"; // - отправлен - чтение
      var allowWrite = focusedFile.Status == "ADDD" || focusedFile.Status == "SIGN"; // - добавлен - чтение/запись/удаление; - подписан - чтение/удаление
      var allowSign = focusedFile.Status == "ADDD"; // - подписан

      foreach (var col in ChoosenRows)
      {
        var sf = (ReserveTemplateFileInfo)m_gv.GetRow(col);

        if (sf.Status == "RECV" || sf.Status == "ACTI")
          allowRead = true;
        if (sf.Status == "ADDD" || sf.Status == "SIGN")
          allowWrite = true;
        if (sf.Status == "ADDD")
          allowSign = true;

        if (allowRead & allowWrite & allowSign)
          break;
      }
      m_btnSign.Visible = true;
      // Open is offered only for a single focused row in ADDD or SIGN.
      m_btnOpen.Visible = !IsMultiSelect && focusedFile.Status.In("ADDD", "SIGN");

      m_btnDelete.Enabled = allowWrite;
      m_btnDelete.Visible = allowWrite;
      // Sign also stays usable for a single RECV row; for that row the click handler copies the
      // GUID to the clipboard instead of signing.
      m_btnSign.Enabled = m_btnSign.Visible = allowSign || (!IsMultiSelect && focusedFile.Status == "RECV");
      // Comments, and the popup host that anchors them, are available only for a single ADDD row.
      m_btnComments.Visible = !IsMultiSelect && focusedFile.Status == "ADDD";
      m_pop.Visible = !IsMultiSelect && focusedFile.Status == "ADDD";

      if (!IsMultiSelect)
      {
        m_btnOpen.Text = "   Открыть...";
        m_btnOpen.Image = Properties.Resources.symbol_document_20_75;
        m_btnSign.Text = "    Подписать";
        m_btnSign.Width = 116;
      }
      else
      {
        m_btnSign.Text = "    Подписать";
        // In multi-select the sign button takes the delete button's size instead of the fixed 116
        // width.
        m_btnSign.Size = m_btnDelete.Size;
      }
      m_btnComments.Text = "    Комментарий";
    }

    /// <summary>
    /// Устанавливает цвет в ячейке хранилища.
    /// </summary>
    private void OnRowCellStyle(RowCellStyleEventArgs e)
    {
      // Returns early for invalid handles and for the auto-filter row, so neither gets a status
      // color.
      if (!m_gv.IsValidRowHandle(e.RowHandle) || e.RowHandle == GridControl.AutoFilterRowHandle)
        return;

      if (m_gv.IsDataRow(e.RowHandle))
      {
        var file = (ReserveTemplateFileInfo)m_gv.GetRow(e.RowHandle);

        if (file != null)
          AdjustRowAppearance(file.Status, e.Appearance);
      }

      // The focused or selected highlight is applied on top of the status color, so a selected row
      // keeps a tint of its status.
      if (!m_gv.IsRowSelected(e.RowHandle) && (m_gv.FocusedRowHandle != e.RowHandle)) return;

      e.Appearance.BackColor = ColorHelper.SetColorMoreIntensive(e.Appearance.BackColor, 200);
      e.Appearance.BackColor = ColorHelper.SetColorDarker(e.Appearance.BackColor, 10);
    }

    private void AdjustRowAppearance(string state, AppearanceObject appearance)
    {
      // RECV and PRDN share a color. Any code not listed, including null, falls to NotImportant.
      appearance.BackColor = ColorHelper.DefaultGridColor;

      switch (state)
      {
        case "ADDD":
          appearance.BackColor = ColorHelper.DefaulLightChemeColors.Ok;
          break;
        case "SIGN":
          appearance.BackColor = ColorHelper.DefaulLightChemeColors.NotTotalError;
          break;
        case "RECV":
        case "PRDN":
          appearance.BackColor = ColorHelper.DefaulLightChemeColors.Recieved;
          break;
        case "PROC":
          appearance.BackColor = ColorHelper.DefaulLightChemeColors.LightBlue;
          break;
        case "ERRS":
          appearance.BackColor = ColorHelper.DefaulLightChemeColors.Error;
          break;
        default:
          appearance.BackColor = ColorHelper.DefaulLightChemeColors.NotImportant;
          break;
      }

      appearance.ForeColor = ColorHelper.DefaultFontDarkColor;
    }

    private void FocusStorageFileRow(string guid = null, bool resetFileToFocus = true)
    {
      // Row handles are visual positions in the date-sorted view, so GetDataSourceRowIndex maps
      // each handle back to its index in the bound list before the GUIDs are compared. A match
      // gets focus and becomes the only selected row.
      if (string.IsNullOrEmpty(guid))
        guid = _fileGuidToFocus;

      if (string.IsNullOrEmpty(guid))
        return;

      // Works only while the grid is bound to a List of ReserveTemplateFileInfo, which every
      // rebind in this class provides.
      var lfiles = m_gv.DataSource as List<ReserveTemplateFileInfo>;

      if (lfiles == null)
        return;

      for (var i = 0; i < m_gv.RowCount; i++)
      {
        var di = m_gv.GetDataSourceRowIndex(i);
        if (lfiles[di].GUID.ToString() != guid)
          continue;
        m_gv.FocusedRowHandle = i;
        m_gv.ClearSelection();
        m_gv.SelectRow(i);
        if (resetFileToFocus)
          _fileGuidToFocus = null;
        return;
      }

      // The pending GUID is cleared even when no row matches, so a missing file is not searched
      // for again.
      if (resetFileToFocus)
        _fileGuidToFocus = null;
    }

    #endregion

    #region Event Handlers

    protected override void OnLeftButtonClick()
    {
      // After a successful login the left button simply goes back. Otherwise it confirms the end
      // of the session, clears the input parameters, navigates to the login page and then logs off
      // the reserve server.
      if (PageData.AfterSuccessLogin)
        MainForm.Global.NavigateBack();
      else if (MsgBox.ShowYesNoConfirmBox(ParentForm, "Вы действительно желаете завершить текущий сеанс?"))
      {
        Program.InputParametrs = null;
        MainForm.Global.NavigateTo(LoginPage.NavItem, false);
        MainForm.Global.ServerManager.ReserveServer.Logoff();
      }
    }

    protected override void OnRightButtonClick()
    {
      // At least one SIGN row is required before any work starts.
      if (GetFilesToUpload(_files.Values) == 0)
      {
        MsgBox.ShowErrorBox(ParentForm, @"Нет ни одного файла со статусом ""Подписан"".");
        return;
      }

      if (!SaveData())
        return;

      try
      {
        // Returns silently while another async operation is running, so two uploads cannot
        // overlap.
        if (AsyncManager.IsOperationProcessingNow)
          return;

        AsyncManager.StartAsyncTask(
            true,
            taskData =>
            {
              try
              {
                taskData.SetStatus("Отправка отчетов на резервную платформу...");

                // This is a deferred query, so _CalcTotals, _GetTransState and the loop each
                // re-read current statuses. A file that turns RECV during the loop drops out of
                // later enumerations.
                var storageFiles =
                  _files.Values.Where(f => f.Status.In("SIGN")).OfType<ReservePlatformFile>();

                _CalcTotals(storageFiles);

                var uploadedFilesCount = 0;

                // When every SIGN file already has TransferState DONE, the loop is skipped and the
                // reported count is 0.
                if (_GetTransState(storageFiles) != "DONE")
                  try
                  {
                    _CalcTotals(storageFiles);
                    taskData.SetStatus($"Отправка файлов: {_GetCurrentProgress():N2}%");
                    if (taskData.IsCancelled)
                      return;

                    // Традиционный способ создания параллельных программ нам не подходит, так как мы обращаемся к удаленному серверу по 1-му соединению, 
                    // если делать асинхронные запросы, то мы словим ошибку, что прошлое соединение еще активно (когда запрашиваем части файла).
                    // Поделить их на части тоже нельзя, так как мы не знаем какие файлы приняты сервером за 1 соединение, а какие - нет. 
                    // Также у сервера скорее всего будет ограничение на кол-во одновременных операций. Отправлять файлы по одному побуду через соединения.

                    // Отправляем данные на сервер
                    foreach (var rf in storageFiles)
                    {
                      // _UploadReserveFile throws on a failed part, signature or corrupt transfer.
                      // The catch below stores the exception and stops the loop, yet Result is
                      // still set to the count reached so far.
                      _UploadReserveFile(taskData, rf);
                      if (taskData.IsCancelled)
                        return;
                      // считаем отправлееные файлы
                      if (rf.Status.Equals("RECV") && rf.TransferState != "CRPT")
                        uploadedFilesCount++;
                    }
                  }
                  catch (Exception e)
                  {
                    taskData.ResultException = e;
                  }

                taskData.Result = uploadedFilesCount;
              }
              catch (Exception e)
              {
                taskData.ResultException = e;
              }
              finally
              {
                taskData.Done();
              }
            },
            result =>
            {
              // The done message's callback reloads the list from the server, which replaces local
              // statuses with the server's.
              var uploadedFilesCount = result.ToObject<int>();
              AsyncManager.ShowDoneMessage(
                $"Отправлено {uploadedFilesCount} файлов.",
                dr => ShowStorage());
            },
            errorMessage: "Ошибка при отправке файлов.");
      }
      catch (Exception exception)
      {
        // This catch covers failures in starting the task, not errors raised inside it.
        ApplicationLogger.Error(exception.FormatError());
        MsgBox.ShowErrorBox(ParentForm, "Ошибка при сохранении отчетов на резервной платформе.", exception);
      }
    }

    private int GetFilesToUpload(IEnumerable<ReserveTemplateFileInfo> files)
    {
      // A null sequence gives 0.
      return files?.Count(file => file.Status == "SIGN") ?? 0;
    }

    private string _GetTransState(IEnumerable<ReservePlatformFile> stFiles)
    {
      // Only the first SIGN file not yet DONE is inspected, in enumeration order; DONE is returned
      // when there is none.
      foreach (var file in stFiles.Where(sf => sf.Status == "SIGN" && sf.TransferState != "DONE"))
      {
        return file.TransferState;
      }
      return "DONE";
    }

    private void _UploadReserveFile(TaskData taskData, ReservePlatformFile rf)
    {
      // Files in any status other than SIGN are skipped.
      if (rf.Status != "SIGN")
        return;

      taskData.SetStatus($"Отправка файлов: {_GetCurrentProgress():N2}%\r\n'{rf.FileName}'");

      Ticket ticket;
      // This is true only when resuming under a stored ticket. With false, a failed part or
      // signature throws instead of re-initialising the ticket and retrying.
      var termiratedTicketInvoking = !(rf.TransferState == "CRPT" || Utils.IsEmpty(rf.TransferTicket));

      // A CRPT file, or one with no stored ticket, gets a fresh ticket, and _InitTransferTicket
      // resets its done parts to 0. Otherwise the stored ticket text is parsed as a GUID and the
      // upload resumes from TransferDonePartsCount.
      if (rf.TransferState == "CRPT" || Utils.IsEmpty(rf.TransferTicket))
      {
        // Если файл в битом состоянии, или тикет транспортного уровня почему-то ме задан
        // сначала получаем глобальный тикет 
        ticket = _InitTransferTicket(rf);
      }
      else
        ticket = new Ticket { TicketId = new Guid(rf.TransferTicket) };

      // The flag is passed by ref: if _UploadContent spends the retry, the signature step below
      // sees false and throws on a second failure.
      _UploadContent(taskData, rf, ref ticket, ref termiratedTicketInvoking);
      if (taskData.IsCancelled)
        return;

      // The signature is sent only after all parts are done. Missing content also sets the counts
      // equal in _UploadContent, so the signature step still runs for such a file.
      if (rf.TransferDonePartsCount == rf.TransferTotalPartsCount)
      {
        bool fileCorrupted;
        if (!_UploadSignature(ticket, rf, out fileCorrupted))
        {
          // With a resumed ticket, a failed end call gets one full retry: a new ticket, all parts
          // sent again with refresh disabled, and a second signature attempt that throws if it
          // fails.
          if (!termiratedTicketInvoking)
            throw new Exception(@"Ошибка при попытке отправки подписи.");

          // Делаем попытку еще раз
          ticket = _InitTransferTicket(rf);
          termiratedTicketInvoking = false;
          _UploadContent(taskData, rf, ref ticket, ref termiratedTicketInvoking);
          if (taskData.IsCancelled)
            return;
          if (!_UploadSignature(ticket, rf, out fileCorrupted))
            throw new Exception(@"Ошибка при попытке отправки подписи.");
        }

        // Success moves the file to RECV and DONE. A corrupt result sets CRPT while the status
        // stays SIGN, so the next run restarts that file from part 0 under a new ticket.
        if (!fileCorrupted)
        {
          rf.TransferState = "DONE";
          rf.Status = "RECV";
          rf.IsContentLoaded = false;
        }
        else
        {
          rf.TransferState = "CRPT";
          throw new Exception(@"Файл передан с ошибкой.");
        }
      }
    }

    private Ticket _InitTransferTicket(ReservePlatformFile rf)
    {
      // The part size comes from settings only when it is unset. The done count is reset to 0 and
      // the state set to INPR before the server call, so a retry always resends from the first
      // slice.
      if (rf.TransferPartSize == 0)
      {
        rf.TransferPartSize = AppSettings.Global.Common.FileUploadPartSize;
      }
      rf.TransferDonePartsCount = 0;
      rf.TransferState = "INPR";

      try
      {
        return MainForm.Global.ServerManager.StartReserveFileUpload(rf, rf.TransferContentHash).Ticket;
      }
      catch (Exception e)
      {
        ApplicationLogger.Error(e.FormatError());
        // Marks the file FAIL and rethrows, so the caller's loop stops on this file.
        rf.TransferState = "FAIL";
        throw;
      }
    }

    private void _UploadContent(TaskData taskData, ReservePlatformFile rf, ref Ticket ticket,
                                ref bool tryToRefreshTicket)
    {
      // Sends TransferContent in TransferPartSize slices, starting at TransferDonePartsCount and
      // advancing that count after each accepted part, so a later call resumes where the last one
      // stopped.
      var dataBlock = rf.TransferContent;
      if (dataBlock == null || dataBlock.Length == 0)
      {
        // перепрыгиваем, если не смогли прочитать поток 
        rf.TransferState = "DONE";
        rf.TransferDonePartsCount = rf.TransferTotalPartsCount;
        // When running on the upload task's thread, Invoke marshals the message box to the UI
        // thread; the lambda ignores its int argument.
        if (InvokeRequired)
          Invoke(
              new Action<int>(
                  i =>
                  MsgBox.ShowWarningBox(
                      this,
                      "Содержимое файла " + rf.FileName +
                      " отсутствует или повреждено. Удалите файл из хранилища и загрузите снова.")),
              0);
        else
          MsgBox.ShowWarningBox(
              this,
              "Содержимое файла " + rf.FileName +
              " отсутствует или повреждено. Удалите файл из хранилища и загрузите снова.");

        return;
      }

      if ((rf.TransferDonePartsCount < rf.TransferTotalPartsCount))
        rf.TransferState = "INPR";

      while (rf.TransferDonePartsCount < rf.TransferTotalPartsCount)
      {
        var partSize = rf.TransferPartSize;
        // The offset is part size times parts done. Example: part size 1000, 2500 bytes and 3
        // parts give offsets 0, 1000 and 2000, and the last slice shrinks to 500 bytes.
        var block = rf.TransferPartSize * (int)(rf.TransferDonePartsCount);

        if ((dataBlock.Length - block) < partSize)
          partSize = dataBlock.Length - (int)block;

        var part = new byte[partSize];
        Buffer.BlockCopy(dataBlock, (int)block, part, 0, partSize);

        var partUploadingResult = MainForm.Global.ServerManager.UploadReserveFilePart(ticket, part);

        // A rejected part re-initialises the ticket once, which resets the done count to 0, so the
        // loop restarts from the first slice. A second rejection throws because the flag has been
        // cleared.
        if (!partUploadingResult)
        {
          if (!tryToRefreshTicket)
            throw new Exception("Ошибка при попытке отправки части файла.");

          if (taskData.IsCancelled)
            return;

          ticket = _InitTransferTicket(rf);

          if (taskData.IsCancelled)
            return;

          tryToRefreshTicket = false;
          continue;
        }

        rf.TransferDonePartsCount++;

        // The progress total counts parts across all files, and the status text is refreshed after
        // each accepted part.
        _totalTransferredPartsCount++;
        taskData.SetStatus($"Отправка файлов: {_GetCurrentProgress():N2}%\r\n'{rf.FileName}'");
        if (taskData.IsCancelled)
          return;
      }
    }

    private bool _UploadSignature(Ticket ticket, ReservePlatformFile rf, out bool fileCorrupted)
    {
      try
      {
        // Returns EndReserveFileUpload's result and passes its corruption flag through. Any
        // exception marks the file FAIL and is rethrown.
        return MainForm.Global.ServerManager.EndReserveFileUpload(ticket, rf.FileSignature, out fileCorrupted);
      }
      catch
      {
        rf.TransferState = "FAIL";
        throw;
      }
    }

    private void _CalcTotals(IEnumerable<ReservePlatformFile> storageFiles)
    {
      // подсчитываем общее кол-во частей, Которые нужно отправить, 
      // а так же кол-во отправленных (в случае перезапуска - что бы не посылать все с 0
      _totalTransferredPartsCount = _totalPartsCount = 0;
      foreach (var lfile in storageFiles.Where(lfile => lfile.Status == "SIGN"))
      {
        lfile.TransferPartSize = AppSettings.Global.Common.FileUploadPartSize;
        // в случае если редактировали не файл - транспортные данные (размер куска, кол-во отправленных кусков) - нужно отправлять снова ВСЕ части
        if (lfile.TransferState != "CRPT")
          _totalTransferredPartsCount += lfile.TransferDonePartsCount;
        else
          lfile.TransferDonePartsCount = 0;
        _totalPartsCount += lfile.TransferTotalPartsCount;
      }
    }

    private decimal _GetCurrentProgress()
    {
      // Returns 0 when there are no parts, which avoids dividing by zero. Example: 4 of 15 gives
      // 26.666…, shown as 26.67 by the N2 format.
      return _totalPartsCount > 0 ? (_totalTransferredPartsCount * 100) / _totalPartsCount : 0;
    }

    protected override void OnCenterButtonClick()
    {
      // The refresh merges the server list into _files again and keeps local rows.
      ShowStorage();
    }

    /// <summary>
    /// Обрабатывает щелчок по кнопке добавления\чтения комментариев для записи Хранилища.
    /// </summary>
    private void m_btnComments_Click(object sender, EventArgs e)
    {
      // The button toggles the popup: a second click closes it. Opening it loads the focused row's
      // comment, and later edits go back to the row through EditValueChanged.
      if (m_pop.IsPopupOpen)
      {
        m_pop.ClosePopup();
        return;
      }

      m_edtComments.Text = FocusedStorageFile.StatusComment;

      m_pop.ShowPopup();
      m_edtComments.Focus();
      _commentsAreShown = true;
    }

    private void m_btnOpen_Click(object sender, EventArgs e)
    {
      // Nothing happens when the conversion yields null.
      var focusedFile = FocusedStorageFile.To<ReservePlatformFile>();
      if (focusedFile != null)
        PageHelper.SaveAndOpenFile(ParentForm, focusedFile);
    }

    /// <summary>
    /// Обрабатывает щелчок по кнопке подписания записи хранилища.
    /// </summary>
    private void m_btnSign_Click(object sender, EventArgs e)
    {
      if (ChoosenRows.Count == 0)
        return;

      // The signing path runs for several chosen rows or for a single ADDD row. A single row in
      // any other status falls to the else branch below.
      if (IsMultiSelect || FocusedStorageFile.Status == "ADDD")
      {
        // Rows not in ADDD are only counted for the warning; the loop skips them.
        var signedCount =
            ChoosenRows.Select(handle => (ReserveTemplateFileInfo)m_gv.GetRow(handle)).Count(file => file.Status != "ADDD");

        if (signedCount > 0)
          MsgBox.ShowWarningBox(
              ParentForm,
              $"Среди выделеных файлов есть ({signedCount}) файлов, которые подписать нельзя. Они будут пропущены");

        var cred = MainForm.Global.ServerManager.ReserveServer.ClientCertificateCredentials;
        var errCount = 0;
        var sinedCount = 0;
        // A failed certificate check raises errCount, so the loop is skipped and no row is signed.
        if (!CryptoHelper.CheckCertificate(ParentForm, true, cred, MainForm.Global.ServerManager.ReserveServer.SysTime))
          errCount++;

        Cursor.Current = Cursors.WaitCursor;
        if (errCount == 0)
          foreach (var row in ChoosenRows)
          {
            var lfile = (ReserveTemplateFileInfo)m_gv.GetRow(row);
            if (lfile.Status != "ADDD")
              continue;
            try
            {
              var sf = lfile.To<ReservePlatformFile>();
              var data = sf.Content;
              if (data != null)
                try
                {
                  // The signature covers the uncompressed content, or is empty when the server
                  // allows signing without a certificate. TransferContent holds the compressed
                  // bytes that the upload later sends in parts.
                  var lsign = MainForm.Global.ServerManager.ReserveServer.CanSignWithoutCert
                                ? new byte[0]
                                : CryptoHelper.SignContent(data, cred);
                  var fileToSend = Compression.CompressData(data);
                  sf.TransferContent = fileToSend;
                  sf.FileSignature = lsign;
                  sf.Certificate = CryptoHelper.GetLocalCertificate(cred).RawData;

                  if (!IsMultiSelect)
                    MsgBox.ShowInfoBox(
                        ParentForm,
                        "Файл '" + lfile.FileName + "' успешно подписан сертификатом s/n:'" +
                        cred.SerialNumberString + "'.");
                  // A row becomes SIGN only after signing succeeds, and that status makes it
                  // eligible for upload and deletion.
                  lfile.Status = "SIGN";
                  lfile.StatusName = "Подписан";
                  Parent.Invalidate();
                  sinedCount++;
                }
                catch (Exception exception)
                {
                  errCount++;
                  Logger.Certificates.Error("Ошибка при подписи или шифровании файла", exception);
                }
              else
              {
                if (!IsMultiSelect)
                  MsgBox.ShowErrorBox(ParentForm, "Содержимое файла отсутствует.");
                errCount++;
              }
            }
            catch (Exception exception)
            {
              ApplicationLogger.Error(exception.FormatError());
              if (!IsMultiSelect)
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при подписании файла.", exception);
              errCount++;
            }
          }
        Cursor.Current = Cursors.Default;
        // Refreshes the grid so the new statuses and colors show, then recomputes which buttons
        // apply.
        m_gv.RefreshData();

        UpdateButtonsState();

        // Summary messages appear only in multi-select; a single file is reported inside the loop.
        if (IsMultiSelect)
        {
          if (errCount > 0)
            if (sinedCount == 0)
              MsgBox.ShowErrorBox(ParentForm, "Ошибки при подписании файлов. Файлы не были подписаны.");
            else
              MsgBox.ShowWarningBox(
                  ParentForm, $"Не все файлы были подписаны. Подписано: {sinedCount}; Ошибки при подписывании: {errCount}");

          if (sinedCount > 0 && errCount == 0)
            MsgBox.ShowInfoBox(ParentForm, "Все файлы были успешно подписаны");
        }
      }
      else
      {
        var lfile = FocusedStorageFile;
        // For a single RECV row, the sign button copies the row's GUID to the clipboard.
        if (lfile.Status == "RECV")
          try // пробуем скопировать идентификатор файла в буфер обмена, если не получилось не страшно.
          {
            Clipboard.SetText(lfile.GUID.ToString());
          }
          catch (Exception exception)
          {
            Logger.Application.Error(exception);
          }
      }
    }

    private void m_btnDelete_Click(object sender, EventArgs e)
    {
      // Deletion is local: ADDD and SIGN rows are removed from _files and the grid is rebound.
      // This method makes no server call, and rows in other statuses are skipped.
      if (ChoosenRows.Count == 0)
        return;

      // This first pass only counts rows, so the confirmation can state how many will be deleted.
      var deletedCount = 0;
      var skippedCount = 0;
      foreach (var file in ChoosenRows.Select(handle => (ReserveTemplateFileInfo)m_gv.GetRow(handle)))
      {
        if (file == null || (file.Status != "ADDD" && file.Status != "SIGN"))
          skippedCount++;
        else
          deletedCount++;
      }

      if (skippedCount > 0)
        MsgBox.ShowWarningBox(
            ParentForm, $"Среди выделеных файлов есть ({skippedCount}) файлов, которые удалить нельзя. Они будут пропущены.");

      var question = IsMultiSelect
                       ? $"Удалить ({deletedCount}) файлов?"
                       : "Удалить файл \"" + FocusedStorageFile.FileName + "\"?";
      // The mode is captured before rows are removed and the grid is rebound, after which the
      // selection may differ.
      var isMulti = IsMultiSelect;

      if (!MsgBox.ShowYesNoConfirmBox(this, question))
        return;

      Cursor.Current = Cursors.WaitCursor;
      var errCount = 0;
      var trueDelCount = 0;
      foreach (var row in ChoosenRows)
        try
        {
          var lfile = (ReserveTemplateFileInfo)m_gv.GetRow(row);
          if (lfile == null || (lfile.Status != "ADDD" && lfile.Status != "SIGN"))
            continue;

          _files.Remove(lfile.GUID);

          trueDelCount++;
        }
        catch (Exception exception)
        {
          errCount++;
          ApplicationLogger.Error(exception.FormatError());
          if (!isMulti)
            MsgBox.ShowErrorBox(ParentForm, "Ошибка при удалении файла.", exception);
        }

      // обновляем список файлов
      Parent.Invalidate();
      m_gv.RefreshData();
      // A rebind is needed because the grid holds a copied list, not _files itself.
      try
      {
        m_gd.BeginUpdate();
        m_gd.DataSource = _files.Values.ToList();
      }
      finally
      {
        m_gd.EndUpdate();
      }

      Cursor.Current = Cursors.Default;

      // Single-row errors were already shown in the loop; the summary is shown only in
      // multi-select and only when there were errors.
      if (!isMulti)
        return;

      if (errCount <= 0)
        return;

      if (trueDelCount == 0)
        MsgBox.ShowErrorBox(ParentForm, "Ошибки при удалении файлов. Файлы не были удалены.");
      else
        MsgBox.ShowWarningBox(ParentForm, $"Не все файлы были удалены. Удалено: {trueDelCount}; Ошибки при удалении: {errCount}");
    }

    /// <summary>
    /// Обработчик клика по кнопке выгрузки данных о шаблонах хранилища в Excel.
    /// </summary>
    private void m_btnExport_Click(object sender, EventArgs e)
    {
      try
      {
        // Only rows that pass the grid's current filter are exported, not every entry in _files.
        // Afterwards the user can open the file with its associated program.
        using (var sfd = new SaveFileDialog
        {
          Filter =
                  Properties.Resources.PageHelper_SaveAndOpenFile_Книга_Microsoft_Office_Excel_Все_файлы,
          FilterIndex = 1,
          RestoreDirectory = true,
          CheckPathExists = true,
          OverwritePrompt = false
        })
        {
          if (sfd.ShowDialog() != DialogResult.OK)
            return;

          Cursor.Current = Cursors.WaitCursor;

          var records =
              m_gv.GetFilteredDataObjects().Cast<ReserveTemplateFileInfo>().Where(file => file != null).ToList();

          OfficeHelpers.ExportStorageFilesReport(new TaskData(null), sfd.FileName, records);

          if (MsgBox.ShowYesNoConfirmBox(
              ParentForm, $"Данные успешно экспортированы в файл \"{sfd.FileName}\" \nОткрыть файл?"))
            Process.Start(sfd.FileName);
        }
      }
      catch (Exception ex)
      {
        Logger.StoreFiles.Error("", ex);
        MsgBox.ShowErrorBox(Parent, ex);
      }
    }

    private void m_btnLoadFiles_Click(object sender, EventArgs e)
    {
      // UpdateButtonsState runs in finally, so the buttons match the rows even after an error.
      try
      {
        using (var fd = new OpenFileDialog
        {
          Filter = Properties.Resources.Все_книги_Microsoft_Excel,
          FilterIndex = 1,
          Multiselect = true,
          RestoreDirectory = true,
          CheckFileExists = true,
          CheckPathExists = true
        })
        {
          if (fd.ShowDialog(ParentForm) == DialogResult.OK)
          {
            Cursor.Current = Cursors.WaitCursor;
            _LoadExclFiles(fd.FileNames.ToList());
            Cursor.Current = Cursors.Default;
          }
        }
      }
      catch (Exception exception)
      {
        ApplicationLogger.Error(exception.FormatError());
        MsgBox.ShowErrorBox(ParentForm, "Ошибка при загрузке файлов.", exception);
      }
      finally
      {
        UpdateButtonsState();
      }
    }

    /// <summary>
    /// Загружает файлы, которые обрабатывает ReservePlatformFile
    /// </summary>
    private void _LoadExclFiles(IEnumerable<string> list)
    {
      // Each path must exist and carry a non-empty Version custom property, which becomes the
      // template code. Accepted files are read fully into memory, hashed and added as ADDD rows
      // with fresh GUIDs, so loading the same workbook twice adds two rows.
      var files = new List<string>();
      var errFiles = new Dictionary<string, string>();
      var newFiles = new List<ReservePlatformFile>();
      foreach (var filePath in list)
      {
        if (!System.IO.File.Exists(filePath))
        {
          errFiles.Add(filePath, "NOT_EXISTS");
          continue;
        }
        var templateCode = OfficeHelpers.GetCustomProperty(this, filePath, "Version");
        if (Utils.IsEmpty(templateCode))
        {
          errFiles.Add(filePath, "NOT_TMPL");
          continue;
        }

        files.Add(filePath);
        var data = System.IO.File.ReadAllBytes(filePath);
        var name = Path.GetFileName(filePath);
        var fileHash = Hashing.GetHash(data);
        var distitFile = new ReservePlatformFile
        {
          UserName = MainForm.Global.ServerManager.ReserveServer.UserDescription,
          Content = data,
          FileDate = DateTime.Now,
          ContentHash = fileHash,
          FileName = name,
          FileSignature = null,
          FileSize = data.Length,
          TemplateCode = templateCode,
          Status = "ADDD",
          StatusName = "Добавлен",
          GUID = Guid.NewGuid(),
          Mime = MimeType.GetMimeType(Path.GetExtension(name))
        };

        newFiles.Add(distitFile);
      }

      // New rows reach _files only after every path has been processed, so an exception while
      // reading a file leaves _files unchanged.
      foreach (var file in newFiles)
      {
        _files.Add(file.GUID, file);
      }

      // Only files rejected for a missing path or template code are counted here.
      if (errFiles.Count > 0)
        MsgBox.ShowWarningBox(MainForm.Global, $"Не обработано {errFiles.Count} файлов.");

      try
      {
        m_gd.BeginUpdate();
        m_gd.DataSource = _files.Values.ToList();
      }
      finally
      {
        m_gd.EndUpdate();
      }
    }

    private void m_edtComments_Leave(object sender, EventArgs e)
    {
      // Leaving the editor closes the popup only if the comment button opened it.
      if (_commentsAreShown)
      {
        m_pop.ClosePopup();
        _commentsAreShown = false;
      }
    }

    private void m_edtComments_EditValueChanged(object sender, EventArgs e)
    {
      // Every edit writes the trimmed text to the focused row's StatusComment.
      if (FocusedStorageFile != null)
        FocusedStorageFile.StatusComment = m_edtComments.Text.Trim();
    }

    private void m_pop_CloseUp(object sender, CloseUpEventArgs e)
    {
      _commentsAreShown = false;
    }

    private void m_gv_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
    {
      // Only get requests for the type column are answered, so the column is read-only.
      if (e.Column != m_gc_mime || !e.IsGetData)
        return;

      // The list index is turned into a row handle so the row object can be read, and the icon is
      // chosen by the file name's extension.
      var readerData = (ReserveTemplateFileInfo)m_gv.GetRow(m_gv.GetRowHandle(e.ListSourceRowIndex));

      e.Value = FileIcon.GetIconByExtension(Path.GetExtension(readerData.FileName), FileIconSize.Size16);
    }

    private void m_gv_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
    {
      UpdateButtonsState();
    }

    private void m_gv_RowCellStyle(object sender, RowCellStyleEventArgs e)
    {
      OnRowCellStyle(e);
    }

    private void toolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
    {
      // Shows a tooltip only over data cells of this grid: the row's comment, or a placeholder
      // when it is empty, titled with the file name and a large file icon.
      if (e.SelectedControl != m_gd)
        return;

      ToolTipControlInfo info = null;
      GridView view = m_gd.GetViewAt(e.ControlMousePosition) as GridView;
      if (view == null) return;
      GridHitInfo hitInfo = view.CalcHitInfo(e.ControlMousePosition);

      if (hitInfo.HitTest == GridHitTest.RowCell)
      {
        var sf = (ReserveTemplateFileInfo)m_gv.GetRow(hitInfo.RowHandle);
        if (sf == null)
          return;
        info = new ToolTipControlInfo(
            sf, Utils.IsEmpty(sf.StatusComment) ? @"(комментарии не указаны)" : sf.StatusComment)
        {
          Title = sf.FileName,
          ToolTipImage = FileIcon.GetIconByExtension(Path.GetExtension(sf.FileName), FileIconSize.Size48)
        };
      }

      // e.Info is left untouched unless a cell was hit, so other grid areas get no tooltip.
      if (info != null)
        e.Info = info;
    }

    private void m_gv_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
    {
      // Uses the largest unit whose value is at least 3 units. Example: 2048 bytes is 2 KB, under
      // 3, so it is shown in bytes. 5,000,000 bytes is about 4.77 MB, under 3 GB, so it is shown
      // as 4.77 MB.
      if (e.Column != m_gc_size || e.CellValue == null)
        return;

      var size = e.CellValue.To<long>();

      var toK = 3;

      if ((size / 1024d) < toK)
      {
        e.DisplayText = $"{size:N2} байт";
        return;
      }

      if ((size / 1024d / 1024d) < toK)
      {
        e.DisplayText = $"{size / 1024d:N2} Кб";
        return;
      }

      if ((size / 1024d / 1024d / 1024d) < toK)
      {
        e.DisplayText = $"{size / 1024d / 1024d:N2} Мб";
        return;
      }

      if ((size / 1024d / 1024d / 1024d / 1024d) < toK)
      {
        e.DisplayText = $"{size / 1024d / 1024d / 1024d:N2} Гб";
        return;
      }

      e.DisplayText = $"{size / 1024d / 1024d / 1024d / 1024d:N2} Тб";
    }
    #endregion
    #endregion

    #region Component Designer generated code

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and wires the controls. m_panelContent, m_panelButtons, m_btnRight and m_btnCenter
    /// are not declared in this class. Column bindings other than the type column are assigned
    /// later in Init.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      var resources = new ComponentResourceManager(typeof(ReservePlatformFilePage));
      m_gd = new GridControl();
      m_gv = new GridView();
      m_gc_id = new GridColumn();
      m_gc_mime = new GridColumn();
      repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
      m_gc_name = new GridColumn();
      m_gc_template = new GridColumn();
      m_gc_size = new GridColumn();
      m_gc_state = new GridColumn();
      m_gc_date = new GridColumn();
      m_gc_author = new GridColumn();
      toolTipController1 = new ToolTipController(components);
      m_panel_buttons = new PanelControl();
      m_btnExport = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
      flowLayoutPanel1 = new FlowLayoutPanel();
      m_pop = new PopupContainerEdit();
      m_popComments = new PopupContainerControl();
      m_edtComments = new MemoEdit();
      m_btnComments = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
      m_btnOpen = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
      m_btnSign = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
      m_btnDelete = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
      m_btnLoadFiles = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
      ((ISupportInitialize)m_panelContent).BeginInit();
      m_panelContent.SuspendLayout();
      ((ISupportInitialize)m_panelButtons).BeginInit();
      m_panelButtons.SuspendLayout();
      ((ISupportInitialize)m_gd).BeginInit();
      ((ISupportInitialize)m_gv).BeginInit();
      ((ISupportInitialize)repositoryItemPictureEdit1).BeginInit();
      ((ISupportInitialize)m_panel_buttons).BeginInit();
      m_panel_buttons.SuspendLayout();
      flowLayoutPanel1.SuspendLayout();
      ((ISupportInitialize)m_pop.Properties).BeginInit();
      ((ISupportInitialize)m_popComments).BeginInit();
      m_popComments.SuspendLayout();
      ((ISupportInitialize)m_edtComments.Properties).BeginInit();
      SuspendLayout();
      // 
      // m_panelContent
      // 
      m_panelContent.Controls.Add(m_popComments);
      m_panelContent.Controls.Add(m_gd);
      m_panelContent.Controls.Add(m_panel_buttons);
      // 
      // m_btnRight
      // 
      m_btnRight.Image = (Image)resources.GetObject("m_btnRight.Image");
      m_btnRight.Text = "Отправить...";
      // 
      // m_btnCenter
      // 
      m_btnCenter.Image = Properties.Resources.symbol_reload_20_75_withe;
      m_btnCenter.Text = "Обновить";
      // 
      // m_gd
      // 
      m_gd.Dock = DockStyle.Fill;
      m_gd.Location = new Point(0, 36);
      m_gd.MainView = m_gv;
      m_gd.Name = "m_gd";
      m_gd.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { repositoryItemPictureEdit1 });
      m_gd.Size = new Size(904, 400);
      m_gd.TabIndex = 0;
      m_gd.ToolTipController = toolTipController1;
      m_gd.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { m_gv });
      // 
      // m_gv
      // 
      m_gv.ColumnPanelRowHeight = 26;
      m_gv.Columns.AddRange(new[] { m_gc_id, m_gc_mime, m_gc_name, m_gc_template, m_gc_size, m_gc_state, m_gc_date, m_gc_author });
      m_gv.GridControl = m_gd;
      m_gv.Name = "m_gv";
      m_gv.OptionsBehavior.Editable = false;
      m_gv.OptionsCustomization.AllowColumnMoving = false;
      m_gv.OptionsCustomization.AllowColumnResizing = false;
      m_gv.OptionsCustomization.AllowGroup = false;
      m_gv.OptionsCustomization.AllowQuickHideColumns = false;
      m_gv.OptionsSelection.EnableAppearanceFocusedCell = false;
      m_gv.OptionsSelection.MultiSelect = true;
      m_gv.OptionsView.ShowAutoFilterRow = true;
      m_gv.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
      m_gv.OptionsView.ShowGroupPanel = false;
      m_gv.OptionsView.ShowIndicator = false;
      m_gv.OptionsView.ShowVerticalLines = DefaultBoolean.False;
      m_gv.RowHeight = 26;
      m_gv.RowSeparatorHeight = 2;
      m_gv.CustomDrawCell += m_gv_CustomDrawCell;
      m_gv.RowCellStyle += m_gv_RowCellStyle;
      m_gv.SelectionChanged += m_gv_SelectionChanged;
      m_gv.CustomUnboundColumnData += m_gv_CustomUnboundColumnData;
      // 
      // m_gc_id
      // 
      m_gc_id.AppearanceCell.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
      m_gc_id.AppearanceCell.Options.UseFont = true;
      m_gc_id.AppearanceCell.Options.UseTextOptions = true;
      m_gc_id.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
      m_gc_id.AppearanceHeader.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 204);
      m_gc_id.AppearanceHeader.Options.UseFont = true;
      m_gc_id.AppearanceHeader.Options.UseTextOptions = true;
      m_gc_id.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
      m_gc_id.Name = "m_gc_id";
      m_gc_id.OptionsFilter.AllowFilter = false;
      m_gc_id.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
      // 
      // m_gc_mime
      // 
      m_gc_mime.AppearanceCell.Options.UseTextOptions = true;
      m_gc_mime.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
      m_gc_mime.AppearanceHeader.Font = new Font("Tahoma", 8.25f, FontStyle.Bold);
      m_gc_mime.AppearanceHeader.Options.UseFont = true;
      m_gc_mime.Caption = "Тип";
      m_gc_mime.ColumnEdit = repositoryItemPictureEdit1;
      m_gc_mime.FieldName = "Image";
      m_gc_mime.FieldNameSortGroup = "Image";
      m_gc_mime.FilterMode = ColumnFilterMode.DisplayText;
      m_gc_mime.MinWidth = 10;
      m_gc_mime.Name = "m_gc_mime";
      m_gc_mime.OptionsColumn.FixedWidth = true;
      m_gc_mime.OptionsFilter.AllowAutoFilter = false;
      m_gc_mime.OptionsFilter.AllowFilter = false;
      m_gc_mime.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
      m_gc_mime.UnboundType = UnboundColumnType.Object;
      m_gc_mime.Visible = true;
      m_gc_mime.VisibleIndex = 0;
      m_gc_mime.Width = 30;
      // 
      // repositoryItemPictureEdit1
      // 
      repositoryItemPictureEdit1.Name = "repositoryItemPictureEdit1";
      // 
      // m_gc_name
      // 
      m_gc_name.AppearanceCell.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
      m_gc_name.AppearanceCell.Options.UseFont = true;
      m_gc_name.AppearanceCell.Options.UseTextOptions = true;
      m_gc_name.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
      m_gc_name.AppearanceHeader.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 204);
      m_gc_name.AppearanceHeader.Options.UseFont = true;
      m_gc_name.AppearanceHeader.Options.UseTextOptions = true;
      m_gc_name.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
      m_gc_name.Caption = "Имя файла";
      m_gc_name.Name = "m_gc_name";
      m_gc_name.OptionsFilter.AllowFilter = false;
      m_gc_name.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
      m_gc_name.OptionsFilter.ShowEmptyDateFilter = true;
      m_gc_name.Visible = true;
      m_gc_name.VisibleIndex = 1;
      m_gc_name.Width = 296;
      // 
      // m_gc_template
      // 
      m_gc_template.AppearanceHeader.Font = new Font("Tahoma", 8.25f, FontStyle.Bold);
      m_gc_template.AppearanceHeader.Options.UseFont = true;
      m_gc_template.AppearanceHeader.Options.UseTextOptions = true;
      m_gc_template.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
      m_gc_template.Caption = "Код шаблона";
      m_gc_template.Name = "m_gc_template";
      m_gc_template.OptionsFilter.AllowFilter = false;
      m_gc_template.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
      m_gc_template.Visible = true;
      m_gc_template.VisibleIndex = 2;
      m_gc_template.Width = 120;
      // 
      // m_gc_size
      // 
      m_gc_size.AppearanceCell.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
      m_gc_size.AppearanceCell.Options.UseFont = true;
      m_gc_size.AppearanceCell.Options.UseTextOptions = true;
      m_gc_size.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
      m_gc_size.AppearanceHeader.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 204);
      m_gc_size.AppearanceHeader.Options.UseFont = true;
      m_gc_size.AppearanceHeader.Options.UseTextOptions = true;
      m_gc_size.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
      m_gc_size.Caption = "Размер";
      m_gc_size.MinWidth = 10;
      m_gc_size.Name = "m_gc_size";
      m_gc_size.OptionsColumn.FixedWidth = true;
      m_gc_size.OptionsFilter.AllowFilter = false;
      m_gc_size.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
      m_gc_size.Visible = true;
      m_gc_size.VisibleIndex = 3;
      // 
      // m_gc_state
      // 
      m_gc_state.AppearanceCell.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
      m_gc_state.AppearanceCell.Options.UseFont = true;
      m_gc_state.AppearanceCell.Options.UseTextOptions = true;
      m_gc_state.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
      m_gc_state.AppearanceHeader.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 204);
      m_gc_state.AppearanceHeader.Options.UseFont = true;
      m_gc_state.AppearanceHeader.Options.UseTextOptions = true;
      m_gc_state.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
      m_gc_state.Caption = "Состояние файла";
      m_gc_state.MinWidth = 10;
      m_gc_state.Name = "m_gc_state";
      m_gc_state.OptionsColumn.FixedWidth = true;
      m_gc_state.OptionsFilter.AllowFilter = false;
      m_gc_state.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
      m_gc_state.Visible = true;
      m_gc_state.VisibleIndex = 4;
      m_gc_state.Width = 125;
      // 
      // m_gc_date
      // 
      m_gc_date.AppearanceCell.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
      m_gc_date.AppearanceCell.Options.UseFont = true;
      m_gc_date.AppearanceCell.Options.UseTextOptions = true;
      m_gc_date.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
      m_gc_date.AppearanceHeader.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 204);
      m_gc_date.AppearanceHeader.Options.UseFont = true;
      m_gc_date.AppearanceHeader.Options.UseTextOptions = true;
      m_gc_date.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
      m_gc_date.Caption = "Дата загрузки";
      m_gc_date.MinWidth = 10;
      m_gc_date.Name = "m_gc_date";
      m_gc_date.OptionsColumn.FixedWidth = true;
      m_gc_date.OptionsFilter.AllowFilter = false;
      m_gc_date.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
      m_gc_date.Visible = true;
      m_gc_date.VisibleIndex = 5;
      m_gc_date.Width = 115;
      // 
      // m_gc_author
      // 
      m_gc_author.AppearanceHeader.Font = new Font("Tahoma", 8.25f, FontStyle.Bold);
      m_gc_author.AppearanceHeader.Options.UseFont = true;
      m_gc_author.AppearanceHeader.Options.UseTextOptions = true;
      m_gc_author.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
      m_gc_author.Caption = "Автор";
      m_gc_author.Name = "m_gc_author";
      m_gc_author.OptionsColumn.FixedWidth = true;
      m_gc_author.OptionsFilter.AllowFilter = false;
      m_gc_author.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
      m_gc_author.Visible = true;
      m_gc_author.VisibleIndex = 6;
      m_gc_author.Width = 190;
      // 
      // toolTipController1
      // 
      toolTipController1.Rounded = true;
      toolTipController1.GetActiveObjectInfo += toolTipController1_GetActiveObjectInfo;
      // 
      // m_panel_buttons
      // 
      m_panel_buttons.BorderStyle = BorderStyles.NoBorder;
      m_panel_buttons.Controls.Add(m_btnExport);
      m_panel_buttons.Controls.Add(flowLayoutPanel1);
      m_panel_buttons.Dock = DockStyle.Top;
      m_panel_buttons.Location = new Point(0, 0);
      m_panel_buttons.Name = "m_panel_buttons";
      m_panel_buttons.Size = new Size(904, 36);
      m_panel_buttons.TabIndex = 3;
      // 
      // m_btnExport
      // 
      m_btnExport.AllowHtmlTextInToolTip = DefaultBoolean.True;
      m_btnExport.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      m_btnExport.BackColor = Color.Green;
      m_btnExport.Enabled = false;
      m_btnExport.Flag = null;
      m_btnExport.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel, 204);
      m_btnExport.Image = Properties.Resources.file_xls_16;
      m_btnExport.ImageAlign = ContentAlignment.MiddleLeft;
      m_btnExport.ImageAlignToText = ImageAlignToText.None;
      m_btnExport.Location = new Point(704, 6);
      m_btnExport.Name = "m_btnExport";
      m_btnExport.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
      m_btnExport.ShowToolTips = false;
      m_btnExport.Size = new Size(193, 26);
      m_btnExport.TabIndex = 33;
      m_btnExport.Text = "Выгрузить в Excel";
      m_btnExport.ToolTip = null;
      m_btnExport.ToolTipIconType = ToolTipIconType.None;
      m_btnExport.ToolTipTitle = null;
      m_btnExport.Click += m_btnExport_Click;
      // 
      // flowLayoutPanel1
      // 
      flowLayoutPanel1.Controls.Add(m_pop);
      flowLayoutPanel1.Controls.Add(m_btnComments);
      flowLayoutPanel1.Controls.Add(m_btnOpen);
      flowLayoutPanel1.Controls.Add(m_btnSign);
      flowLayoutPanel1.Controls.Add(m_btnDelete);
      flowLayoutPanel1.Controls.Add(m_btnLoadFiles);
      flowLayoutPanel1.Cursor = Cursors.Default;
      flowLayoutPanel1.Location = new Point(2, 2);
      flowLayoutPanel1.Name = "flowLayoutPanel1";
      flowLayoutPanel1.Size = new Size(696, 31);
      flowLayoutPanel1.TabIndex = 32;
      flowLayoutPanel1.WrapContents = false;
      // 
      // m_pop
      // 
      m_pop.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      m_pop.Location = new Point(3, 3);
      m_pop.Name = "m_pop";
      m_pop.Properties.Buttons.AddRange(new[] { new EditorButton(ButtonPredefines.Combo) });
      m_pop.Properties.PopupControl = m_popComments;
      m_pop.Size = new Size(0, 20);
      m_pop.TabIndex = 32;
      m_pop.Visible = false;
      m_pop.CloseUp += m_pop_CloseUp;
      // 
      // m_popComments
      // 
      m_popComments.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      m_popComments.Controls.Add(m_edtComments);
      m_popComments.Location = new Point(11, 109);
      m_popComments.Name = "m_popComments";
      m_popComments.Size = new Size(360, 226);
      m_popComments.TabIndex = 27;
      m_popComments.UseDisabledStatePainter = false;
      // 
      // m_edtComments
      // 
      m_edtComments.Dock = DockStyle.Fill;
      m_edtComments.EditValue = "";
      m_edtComments.Location = new Point(0, 0);
      m_edtComments.Name = "m_edtComments";
      m_edtComments.Properties.Appearance.BackColor = Color.White;
      m_edtComments.Properties.Appearance.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
      m_edtComments.Properties.Appearance.Options.UseBackColor = true;
      m_edtComments.Properties.Appearance.Options.UseFont = true;
      m_edtComments.Properties.AppearanceDisabled.BackColor = Color.White;
      m_edtComments.Properties.AppearanceDisabled.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
      m_edtComments.Properties.AppearanceDisabled.ForeColor = Color.Black;
      m_edtComments.Properties.AppearanceDisabled.Options.UseBackColor = true;
      m_edtComments.Properties.AppearanceDisabled.Options.UseFont = true;
      m_edtComments.Properties.AppearanceDisabled.Options.UseForeColor = true;
      m_edtComments.Properties.MaxLength = 2000;
      m_edtComments.Properties.NullValuePrompt = "Введите комментарий к загруженному файлу";
      m_edtComments.Properties.NullValuePromptShowForEmptyValue = true;
      m_edtComments.Size = new Size(360, 226);
      m_edtComments.TabIndex = 1;
      m_edtComments.EditValueChanged += m_edtComments_EditValueChanged;
      m_edtComments.Leave += m_edtComments_Leave;
      // 
      // m_btnComments
      // 
      m_btnComments.AllowHtmlTextInToolTip = DefaultBoolean.True;
      m_btnComments.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      m_btnComments.Cursor = Cursors.Hand;
      m_btnComments.Flag = (Image)resources.GetObject("m_btnComments.Flag");
      m_btnComments.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel, 204);
      m_btnComments.Image = (Image)resources.GetObject("m_btnComments.Image");
      m_btnComments.ImageAlign = ContentAlignment.MiddleLeft;
      m_btnComments.ImageAlignToText = ImageAlignToText.None;
      m_btnComments.Location = new Point(9, 3);
      m_btnComments.Name = "m_btnComments";
      m_btnComments.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
      m_btnComments.ShowToolTips = false;
      m_btnComments.Size = new Size(116, 26);
      m_btnComments.TabIndex = 31;
      m_btnComments.TabStop = false;
      m_btnComments.Text = "   Комментарий";
      m_btnComments.ToolTip = null;
      m_btnComments.ToolTipIconType = ToolTipIconType.None;
      m_btnComments.ToolTipTitle = null;
      m_btnComments.Visible = false;
      m_btnComments.Click += m_btnComments_Click;
      // 
      // m_btnOpen
      // 
      m_btnOpen.AllowHtmlTextInToolTip = DefaultBoolean.True;
      m_btnOpen.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      m_btnOpen.Cursor = Cursors.Hand;
      m_btnOpen.Flag = (Image)resources.GetObject("m_btnOpen.Flag");
      m_btnOpen.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel, 204);
      m_btnOpen.Image = (Image)resources.GetObject("m_btnOpen.Image");
      m_btnOpen.ImageAlign = ContentAlignment.MiddleLeft;
      m_btnOpen.ImageAlignToText = ImageAlignToText.None;
      m_btnOpen.Location = new Point(131, 3);
      m_btnOpen.Name = "m_btnOpen";
      m_btnOpen.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
      m_btnOpen.ShowToolTips = false;
      m_btnOpen.Size = new Size(116, 26);
      m_btnOpen.TabIndex = 28;
      m_btnOpen.TabStop = false;
      m_btnOpen.Text = "   Открыть...";
      m_btnOpen.ToolTip = null;
      m_btnOpen.ToolTipIconType = ToolTipIconType.None;
      m_btnOpen.ToolTipTitle = null;
      m_btnOpen.Visible = false;
      m_btnOpen.Click += m_btnOpen_Click;
      // 
      // m_btnSign
      // 
      m_btnSign.AllowHtmlTextInToolTip = DefaultBoolean.True;
      m_btnSign.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      m_btnSign.Cursor = Cursors.Hand;
      m_btnSign.Flag = (Image)resources.GetObject("m_btnSign.Flag");
      m_btnSign.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel, 204);
      m_btnSign.Image = (Image)resources.GetObject("m_btnSign.Image");
      m_btnSign.ImageAlign = ContentAlignment.MiddleLeft;
      m_btnSign.ImageAlignToText = ImageAlignToText.None;
      m_btnSign.Location = new Point(253, 3);
      m_btnSign.Name = "m_btnSign";
      m_btnSign.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
      m_btnSign.ShowToolTips = false;
      m_btnSign.Size = new Size(116, 26);
      m_btnSign.TabIndex = 29;
      m_btnSign.TabStop = false;
      m_btnSign.Text = "    Подписать...";
      m_btnSign.ToolTip = null;
      m_btnSign.ToolTipIconType = ToolTipIconType.None;
      m_btnSign.ToolTipTitle = null;
      m_btnSign.Visible = false;
      m_btnSign.Click += m_btnSign_Click;
      // 
      // m_btnDelete
      // 
      m_btnDelete.AllowHtmlTextInToolTip = DefaultBoolean.True;
      m_btnDelete.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      m_btnDelete.Cursor = Cursors.Hand;
      m_btnDelete.Flag = (Image)resources.GetObject("m_btnDelete.Flag");
      m_btnDelete.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel, 204);
      m_btnDelete.Image = (Image)resources.GetObject("m_btnDelete.Image");
      m_btnDelete.ImageAlign = ContentAlignment.MiddleLeft;
      m_btnDelete.ImageAlignToText = ImageAlignToText.None;
      m_btnDelete.Location = new Point(375, 3);
      m_btnDelete.Name = "m_btnDelete";
      m_btnDelete.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
      m_btnDelete.ShowToolTips = false;
      m_btnDelete.Size = new Size(116, 26);
      m_btnDelete.TabIndex = 30;
      m_btnDelete.TabStop = false;
      m_btnDelete.Text = "   Удалить...";
      m_btnDelete.ToolTip = null;
      m_btnDelete.ToolTipIconType = ToolTipIconType.None;
      m_btnDelete.ToolTipTitle = null;
      m_btnDelete.Visible = false;
      m_btnDelete.Click += m_btnDelete_Click;
      // 
      // m_btnLoadFiles
      // 
      m_btnLoadFiles.AllowHtmlTextInToolTip = DefaultBoolean.True;
      m_btnLoadFiles.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      m_btnLoadFiles.Cursor = Cursors.Hand;
      m_btnLoadFiles.Flag = (Image)resources.GetObject("m_btnLoadFiles.Flag");
      m_btnLoadFiles.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel, 204);
      m_btnLoadFiles.Image = (Image)resources.GetObject("m_btnLoadFiles.Image");
      m_btnLoadFiles.ImageAlign = ContentAlignment.MiddleLeft;
      m_btnLoadFiles.ImageAlignToText = ImageAlignToText.None;
      m_btnLoadFiles.Location = new Point(497, 3);
      m_btnLoadFiles.Name = "m_btnLoadFiles";
      m_btnLoadFiles.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
      m_btnLoadFiles.ShowToolTips = false;
      m_btnLoadFiles.Size = new Size(193, 26);
      m_btnLoadFiles.TabIndex = 33;
      m_btnLoadFiles.TabStop = false;
      m_btnLoadFiles.Text = "    Загрузить файлы...";
      m_btnLoadFiles.ToolTipIconType = ToolTipIconType.None;
      m_btnLoadFiles.Click += m_btnLoadFiles_Click;
      // 
      // ReservePlatformFilePage
      // 
      AutoScaleDimensions = new SizeF(6f, 13f);
      Name = "ReservePlatformFilePage";
      ((ISupportInitialize)m_panelContent).EndInit();
      m_panelContent.ResumeLayout(false);
      ((ISupportInitialize)m_panelButtons).EndInit();
      m_panelButtons.ResumeLayout(false);
      ((ISupportInitialize)m_gd).EndInit();
      ((ISupportInitialize)m_gv).EndInit();
      ((ISupportInitialize)repositoryItemPictureEdit1).EndInit();
      ((ISupportInitialize)m_panel_buttons).EndInit();
      m_panel_buttons.ResumeLayout(false);
      flowLayoutPanel1.ResumeLayout(false);
      ((ISupportInitialize)m_pop.Properties).EndInit();
      ((ISupportInitialize)m_popComments).EndInit();
      m_popComments.ResumeLayout(false);
      ((ISupportInitialize)m_edtComments.Properties).EndInit();
      ResumeLayout(false);
    }

    #endregion
  }
}
