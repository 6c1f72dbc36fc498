/*
 * Shows one decision record read-only: its header fields and a grid of buttons for its attached
 * files. Init loads the decision by the guid in the page data, then _ShowDecision fills the
 * editors and calls _ShowFiles, which rebuilds m_layoutFiles with one button per file laid out in
 * two columns. Clicking a button first downloads the file's content if it is not loaded yet,
 * commits the unit of work, and then opens the file. ProcessDataUpdates simply re-runs Init, so
 * any update reloads the whole page. OnLoad disables the editors and the right button outside the
 * designer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using ErrorHelpers = DRAMEVAN.Tools.Common.Helpers.Errors;
using MimeTypeHelpers = DRAMEVAN.Tools.Common.Helpers.MimeType;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Common.Helpers.Logging;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
  internal partial class DecisionPage : BasePageControl
  {
    internal static NavigationItem NavItem = new NavigationItem("DecisionPage", "Принятое решение", "Подробная информация по принятому решению", Properties.Resources.stamp_paper_ok_64);
    internal override NavigationItem ThisNavItem { get { return NavItem; } }

    /// <summary>
    /// The "as" cast gives null when the base page data is of another type; Init relies on that to
    /// reject unknown data.
    /// </summary>
    internal DecisionPageData PageData { get { return base.PageData as DecisionPageData; } }
    private Decision _decision;

    // файлы
    private const Int32 _filesColumnsCount = 2;
    /// <summary>
    /// Each file cell is a third of the layout's height; rows past the third are placed below that
    /// height rather than shrinking the cells.
    /// </summary>
    private const Int32 _filesRowsCount = 3;

    public DecisionPage()
    {
      InitializeComponent();
    }

    internal override Color RightBottomButtonBackColor
    {
      get { return Color.Green; }
    }

    internal override void Init(object pageData)
    {
      base.Init(pageData);

      if (PageData == null)
        throw new ArgumentException("Данные для страницы имеют неизвестный формат.");

      // A null result is treated as an unknown request, so the page never renders without a
      // decision.
      _decision = MainForm.Global.DataAccess.LoadObject<Decision>(Uow, PageData.DecisionGuid);
      if (_decision == null)
        throw new ArgumentException("Передан неизвестный запрос.");

      _ShowDecision();
      UpdateBottomButtons();
    }

    public override void ProcessDataUpdates(UpdateType type)
    {
      // Every update type reloads the decision and rebuilds the file grid from scratch.
      Init(PageData);
    }

    private void _ShowDecision()
    {
      m_edtName.Text = _decision.DesName;
      m_edtName.ToolTip = _decision.DesName;
      m_edtYear.Text = _decision.DesYear.ToString();
      // DateTime.MinValue stands for "no date" and shows as an empty field.
      m_edtDate.Text = _decision.DesDate == DateTime.MinValue ? "" : _decision.DesDate.ToShortDateString();
      m_edtAbout.Text = _decision.DesAbout;
      m_edtAbout.SuperTip = _CreateSuperTip("Описание", _decision.DesAbout);
      m_edtRegulationType.Text = _decision.RegulationType;

      _ShowFiles();
    }

    private void _ShowFiles()
    {
      try
      {
        m_layoutFiles.BeginUpdate();
        // Clearing first keeps a reload from stacking duplicate buttons; EndUpdate sits in finally
        // so the layout resumes even if building fails.
        m_layoutFiles.Clear();

        foreach (DecisionFile file in _decision.Files)
          _AddFileButton(file);

        if (m_layoutFiles.Root.Count > 0)
        {
          // The caption uses the file count taken before the empty padding cell is added.
          m_groupFiles.Text = String.Format("Файлы принятого решения ({0:d0} {1})",
            m_layoutFiles.Root.Count,
            Tools.Client.Helpers.RusNumberCore.Case(
              m_layoutFiles.Root.Count,
              "файл",
              "файла",
              "файлов")
            );

          // избавимся от последней пустой колонки
          for (int i = 0; i < m_layoutFiles.Root.Count % _filesColumnsCount; i++)
            _AddEmptyFileSpace();
        }
        else
        {
          m_groupFiles.Text = "Файлы принятого решения  (0 файлов)";
          _AddNoFilesLabel("(К документу не прикреплен ни один файл)");
        }
      }
      finally
      {
        m_layoutFiles.EndUpdate();
      }
    }

    private void _AddFileButton(DecisionFile file)
    {
      int panelWidth = m_layoutFiles.Width / _filesColumnsCount;
      // Example: a 892x268 layout gives 446x89 cells.
      int panelHeight = m_layoutFiles.Height / _filesRowsCount;
      // n is read before this item is added, so it is the item's zero-based index.
      int n = m_layoutFiles.Root.Count;
      // LayoutControlItem для размещения кнопки
      LayoutControlItem item = new LayoutControlItem();
      item.BeginInit();
      // само размещение кнопки
      Control c = _CreateFileSelectButton(file);
      m_layoutFiles.Controls.Add(c);
      c.TabIndex = n;
      // настроим LayoutControlItem
      item.Control = c;
      // Index to grid cell: n=3 gives column 3%2=1 and row 3/2=1, so with 446x89 cells the button
      // sits at (446, 89).
      item.Location = new Point(panelWidth * (n % _filesColumnsCount), panelHeight * (n / _filesColumnsCount));
      item.MaxSize = new Size(panelWidth, panelHeight);
      item.MinSize = new Size(0, panelHeight);
      item.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
      item.Size = new Size(panelWidth, panelHeight);
      item.SizeConstraintsType = SizeConstraintsType.Custom;
      item.TextLocation = DevExpress.Utils.Locations.Left;
      item.TextSize = Size.Empty;
      item.TextToControlDistance = 0;
      item.TextVisible = false;
      // добавим его в Layout
      m_layoutFiles.Root.Items.AddRange(new BaseLayoutItem[] { item });
      // успешно
      item.EndInit();
    }

    private Control _CreateFileSelectButton(DecisionFile fv)
    {
      XtraGlassButton result = new XtraGlassButton();
      result.Cursor = Cursors.Hand;
      result.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      result.Size = new Size(256, 64);
      result.TabIndex = 0;
      // The click handler reads the file back from Tag.
      result.Tag = fv;
      result.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
      result.ImageAlign = ContentAlignment.MiddleLeft;
      result.AllowHtmlString = true;
      // With AllowHtmlString on, the comment is rendered bold and the file name goes on the next
      // line.
      result.Text = "<b>" + fv.Comments + "</b>\r\n" + fv.FileName;
      result.BackColor = Color.Green;
      result.Image = FileIcon.GetIconByExtension(MimeTypeHelpers.GetExtension(fv.MimeType), FileIconSize.Size32);
      result.Click += new EventHandler(_btnFile_Click);
      return result;
    }

    private void _btnFile_Click(object sender, EventArgs e)
    {
      Control control = sender as Control;
      if (control != null)
      {
        DecisionFile file = control.Tag as DecisionFile;
        if (file == null)
          return;

        bool result = true;

        //тут если еще ничего не загружали, то надо загрузить содержимое
        if (file.Content == null)
        {
          // Content is null until the file is first downloaded; the dialog's result decides
          // whether the file is opened.
          result = DownloadDecisionFileForm.Execute(ParentForm, file);

          try
          {
            // The commit runs after the dialog whatever its result; a failure is logged and shown
            // but does not change result.
            Uow.CommitChanges();
          }
          catch (Exception ex)
          {
            ApplicationLogger.Error(ErrorHelpers.FormatError(ex, "Application"));
            MsgBox.ShowErrorBox(ParentForm, "Ошибка при сохранении файла.", ex);
          }
        }

        // If the content was already loaded, result stays true and the file opens directly.
        if (result)
          PageHelper.OpenFile(ParentForm, file);

      }
    }

    private void _AddEmptyFileSpace()
    {
      int panelWidth = m_layoutFiles.Width / _filesColumnsCount;
      int panelHeight = m_layoutFiles.Height / _filesRowsCount;
      int n = m_layoutFiles.Root.Count;
      EmptySpaceItem item = new EmptySpaceItem();
      item.BeginInit();
      // With an odd file count this fills the last row's right cell, e.g. 3 files put the empty
      // item at n=3, column 1, row 1.
      item.Location = new Point(panelWidth * (n % _filesColumnsCount), panelHeight * (n / _filesColumnsCount));
      item.Size = new Size(panelWidth, panelHeight);
      item.TextSize = Size.Empty;
      m_layoutFiles.Root.Items.AddRange(new BaseLayoutItem[] { item });
      item.EndInit();
    }

    private void _AddNoFilesLabel(string text)
    {
      int panelHeight = m_layoutFiles.Height / _filesRowsCount;
      SimpleLabelItem item = new SimpleLabelItem();
      item.BeginInit();
      item.AppearanceItemCaption.Options.UseTextOptions = true;
      item.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      item.AppearanceItemCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
      item.Location = new Point(0, 0);
      item.MaxSize = Size.Empty;
      item.MinSize = new Size(0, panelHeight);
      // The label takes one row's height and starts at a fixed width of 700.
      item.Size = new Size(700, panelHeight);
      item.SizeConstraintsType = SizeConstraintsType.Custom;
      item.Text = text;
      m_layoutFiles.Root.Items.AddRange(new BaseLayoutItem[] { item });
      item.EndInit();
    }

    private void _textEdit_Enter(object sender, EventArgs e)
    {
      if (sender is TextEdit)
        ((TextEdit)sender).DeselectAll();
    }

    protected override void UpdateBottomRightButton()
    {
      // The right button stays disabled whatever the page state.
      m_btnRight.Enabled = false;
    }

    protected override void OnLeftButtonClick()
    {
      MainForm.Global.NavigateBack();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      if (!DesignMode)
      {
        m_btnRight.Enabled = false;
        // The editors only display the decision; they are not meant for editing.
        EditorHelpers.EnableEditControl(false, m_edtName, m_edtDate, m_edtYear, m_edtAbout, m_edtRegulationType);

        _ViewCustomizations();
      }
    }

    private void _ViewCustomizations()
    {
      // Forces the regulation type item to be shown regardless of its earlier visibility.
      lci_regulationType.Visibility = LayoutVisibility.Always;
    }
  }
}
