/*
 * Shows the attachments of one stored message and lets the user reply to it or forward it. Init
 * loads the message into its own unit of work and hands it to the file list. Every change to the
 * file list commits that unit of work and rebuilds the bottom buttons. For messages of type
 * "INBX", the single right button is hidden and replaced by two half-width buttons, "reply" and
 * "forward". Each of these creates a new message in the same unit of work, commits it and
 * navigates to the page that edits it. The left button commits and goes back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Messages
{
  /// <summary>
  ///   Страница с вложениями отдельного сообщения
  /// </summary>
  internal class MessageAttachementPage : BasePageControl
  {
    #region Поля

    /// <summary>
    ///   Редактируемое сообщение
    /// </summary>
    private DataSource.Message _message;

    /// <summary>
    ///   UoW используемый для сообщений
    /// </summary>
    private DevExpress.Xpo.UnitOfWork _messagesUoW;

    /// <summary>
    /// Half-width buttons that stand in for m_btnRight on "INBX" messages. They are null whenever
    /// m_btnRight is shown on its own, and _InitButtons sets them back to null before each rebuild.
    /// </summary>
    private XtraGlassButton _rightButton1;
    private XtraGlassButton _rightButton2;

    #endregion

    #region Открытые свойства

    internal override NavigationItem ThisNavItem
    {
      // Every instance returns the same static NavItem declared at the end of the class.
      get { return NavItem; }
    }

    /// <summary>
    ///   Данные переданные в страницу
    /// </summary>
    internal MessageDetailsPageData PageData
    {
      // Null when the base page data is of another type, a case Init rejects with an exception.
      get { return base.PageData as MessageDetailsPageData; }
    }

    #endregion

    #region Constructor

    public MessageAttachementPage()
    {
      InitializeComponent();
    }
    #endregion
    #region Открытые методы

    /// <summary>
    /// The order matters: base.Init stores the data before PageData is checked, and the message
    /// must be loaded before the file list and buttons can use it. Throws ArgumentException for
    /// data of the wrong type or a Guid with no matching message.
    /// </summary>
    internal override void Init(object pageData)
    {
      base.Init(pageData);

      if (PageData == null)
      {
        throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
      }

      _messagesUoW = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork();
      // The message is loaded into this page's unit of work, so later commits here persist edits
      // made through it as well as the replies and copies created from it.
      _message = MainForm.Global.DataAccess.LoadObject<DataSource.Message>(_messagesUoW, PageData.MessageGuid);

      if (_message == null)
      {
        throw new ArgumentException("Передано неизвестное сообщение.");
      }
      m_messageFileList.Init(_message);
      _UpdateControls();
      UpdateBottomButtons();
    }

    #endregion

    #region Защищенные методы overriden

    /// <summary>
    ///   Записать данные в объекты бизнеса
    /// </summary>
    private bool _SaveData()
    {
      // Commits only when a transaction is open; otherwise there is nothing to write. On failure
      // it logs, shows an error box and rethrows, so callers such as OnLeftButtonClick stop before
      // navigating. Both paths that return give true.
      if (_messagesUoW.InTransaction)
      {
        try
        {
          _messagesUoW.CommitTransaction();
        }
        catch (Exception ex)
        {
          ApplicationLogger.Error(Tools.Common.Helpers.Errors.FormatError(ex, "Application"));
          MsgBox.ShowErrorBox(ParentForm, "Ошибка при сохранении деталей сообщения.", ex);
          throw;
        }
        return true;
      }
      return true;
    }

    protected override void UpdateBottomRightButton()
    {
      // Removes split buttons left by an earlier call first, so repeated calls (one per file list
      // change) do not stack extra buttons on the panel.
      _InitButtons();
      if (_message != null)
      {
        if (_message.MessageType == "INBX")
        {
          m_btnRight.Enabled = true;
          _CreateSplittedBottomRightButton(out _rightButton1, out _rightButton2);
          _SetButton(_rightButton1, _OnRightButton1Click, "Ответить ...", Color.DarkOrange, null);
          _SetButton(_rightButton2, _OnRightButton2Click, "Переслать ...", Color.Green, null);
          // m_btnRight stays hidden behind the split buttons, but its Enabled state and both
          // halves follow ReplyAllowed.
          m_btnRight.Enabled = _message.ReplyAllowed;
          if (_rightButton1 != null)
            _rightButton1.Enabled = _message.ReplyAllowed;
          if (_rightButton2 != null)
            _rightButton2.Enabled = _message.ReplyAllowed;
        }
        else
        {
          // Any other message type gets back the single forward-arrow "Далее" button.
          m_btnRight.BackColor = RightBottomButtonBackColor;
          m_btnRight.Text = @"Далее";
          m_btnRight.Enabled = true;
          m_btnRight.Image = Resources.arrow_forward_24_75;
        }
      }
    }

    private void _OnRightButton1Click(object sender, EventArgs e)
    {
      // Creates the reply in the shared unit of work and commits it before navigating, so
      // MessagePage can load the new message by its Guid.
      if (_message.MessageType != "INBX")
        throw new InvalidOperationException("Неверная операция на этом типе сообщения");
      var newMessage = MessagePage.CreateReplyMessage(_messagesUoW, _message);
      _messagesUoW.CommitTransaction();
      MainForm.Global.NavigateTo(MessagePage.NavItem, true,
        new MessagePageData(newMessage.Guid, MainForm.GetServer(newMessage)));
    }

    private void _OnRightButton2Click(object sender, EventArgs e)
    {
      if (_message.MessageType != "INBX")
        throw new InvalidOperationException("Неверная операция на этом типе сообщения");
      // A forward needs at least one file; a null or empty file list raises an exception before
      // anything is created.
      if (_message.Files == null || _message.Files.Count == 0)
      {
        throw new Exception("Пустое или поврежденнное сообщение");
      }
      var newMessage = MessagePage.CreateCopyMessage(_messagesUoW, _message);
      _messagesUoW.CommitTransaction();
      // Unlike the reply path, this passes the server from the current page data instead of asking
      // MainForm for it.
      MainForm.Global.NavigateTo(MessageDetailsPage.NavItem, true,
        new MessageDetailsPageData(newMessage.Guid, PageData.Server));
    }

    /// <summary>
    /// Hides the single right button and puts two half-width buttons in its place, copying its
    /// anchor, cursor, font, image alignment and padding so they look alike. The first takes the left
    /// half of m_btnRight's bounds and the second the rest.
    /// </summary>
    private void _CreateSplittedBottomRightButton(out XtraGlassButton rightButton1, out XtraGlassButton rightButton2)
    {
      
      try
      {
        // The matching EndInit calls sit in finally, so the panels leave init mode even if
        // building the buttons throws.
        m_panelContent.BeginInit();
        m_panelButtons.BeginInit();
        m_btnRight.Visible = false;
        rightButton1 = new XtraGlassButton();
        rightButton2 = new XtraGlassButton();
        rightButton1.Anchor = rightButton2.Anchor = m_btnRight.Anchor;
        rightButton1.Cursor = rightButton2.Cursor = m_btnRight.Cursor;
        rightButton1.Font = rightButton2.Font = m_btnRight.Font;
        rightButton1.ImageAlign = rightButton2.ImageAlign = m_btnRight.ImageAlign;
        rightButton1.ImageAlignToText = rightButton2.ImageAlignToText = m_btnRight.ImageAlignToText;
        rightButton1.Padding = rightButton2.Padding = m_btnRight.Padding;
        // Integer division can drop a pixel, so the second button takes the remainder. For
        // example, a width of 201 gives 100 and 101, and the full width is kept.
        var half = m_btnRight.Width / 2;
        rightButton1.Bounds = new Rectangle(m_btnRight.Left, m_btnRight.Top, half, m_btnRight.Height);
        rightButton2.Bounds = new Rectangle(m_btnRight.Left + half, m_btnRight.Top, m_btnRight.Width - half, m_btnRight.Height);
        m_panelButtons.Controls.AddRange(new Control[] { rightButton1, rightButton2 });
      }
      finally
      {
        m_panelContent.EndInit();
        m_panelButtons.EndInit();
      }
    }

    private void _InitButtons()
    {
      // Does nothing unless split buttons exist. When they do, it removes them from the panel,
      // clears the fields and shows m_btnRight again.
      if (_rightButton1 != null || _rightButton2 != null)
      {
        try
        {
          m_panelContent.BeginInit();
          m_panelButtons.BeginInit();
          if (m_panelButtons.Controls.Contains(_rightButton1))
            m_panelButtons.Controls.Remove(_rightButton1);
          if (m_panelButtons.Controls.Contains(_rightButton2))
            m_panelButtons.Controls.Remove(_rightButton2);
          _rightButton1 = _rightButton2 = null;
          m_btnRight.Visible = true;
        }
        finally
        {
          m_panelContent.EndInit();
          m_panelButtons.EndInit();
        }
      }
    }

    private void _SetButton(XtraGlassButton button, EventHandler onClick, string text, Color backColor, Image image)
    {
      // The buttons are newly created on each rebuild, so each one gets exactly one Click
      // subscription.
      button.Click += onClick;
      _SetButton(button, text, backColor, image);
    }

    private void _SetButton(XtraGlassButton button, string text, Color backColor, Image image)
    {
      button.Text = text;
      button.BackColor = backColor;
      button.Image = image;
    }

    #endregion

    private void m_messageFileList_FileListChanged(object sender, EventArgs e)
    {
      // Each add or remove in the file list is committed at once rather than when the page is
      // left, and the buttons are refreshed afterwards.
      _SaveData();
      UpdateBottomButtons();
    }

    #region overrides
    protected override void OnLeftButtonClick()
    {
      // If _SaveData rethrows, navigation back does not happen and the page stays open.
      _SaveData();
      MainForm.Global.NavigateBack();
    }

    protected override void OnRightButtonClick()
    {
      // Follows the same steps as _OnRightButton1Click: create a reply, commit, open MessagePage.
      // It does not check the message type first.
      var newMessage = MessagePage.CreateReplyMessage(_messagesUoW, _message);
      _messagesUoW.CommitTransaction();
      MainForm.Global.NavigateTo(MessagePage.NavItem, true,
        new MessagePageData(newMessage.Guid, MainForm.GetServer(newMessage)));
    }
    #endregion overrides

    #region Контролы
    private void _UpdateControls()
    {
      // Right now the only control that needs refreshing is the bottom right button.
      UpdateBottomRightButton();
    }
    #endregion

    #region Component Designer generated code

    /// <summary>
    ///   Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    ///   Clean up any resources being used.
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
    ///   Required method for Designer support - do not modify
    ///   the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      m_messageFileList = new Controls.Content.MessageFileList();

      layoutControlItem2 = new LayoutControlItem();
      m_layout = new LayoutControl();
      m_layoutControlGroup = new LayoutControlGroup();

      layoutControlItem3 = new LayoutControlItem();

      ((System.ComponentModel.ISupportInitialize)(m_panelContent)).BeginInit();
      m_panelContent.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(m_panelButtons)).BeginInit();
      m_panelButtons.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(m_layout)).BeginInit();
      m_layout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(m_layoutControlGroup)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).BeginInit();

      SuspendLayout();

      // m_panelContent
      //
      m_panelContent.Controls.Add(m_layout);

      // m_btnRight
      // 
      m_btnRight.Text = "Отправить...";

      // m_messageFileList
      // 
      this.m_messageFileList.Location = new System.Drawing.Point(3, 3);
      this.m_messageFileList.Name = "m_messageFileList";
      this.m_messageFileList.Size = new System.Drawing.Size(898, 430);
      this.m_messageFileList.TabIndex = 1;
      this.m_messageFileList.FileListChanged += new System.EventHandler(this.m_messageFileList_FileListChanged);
      layoutControlItem2.CustomizationFormText = "layoutControlItem2";
      layoutControlItem2.Location = new System.Drawing.Point(0, 0);
      layoutControlItem2.Name = "layoutControlItem2";
      layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
      layoutControlItem2.Size = new System.Drawing.Size(896, 30);
      layoutControlItem2.Text = "Тема: ";
      layoutControlItem2.TextSize = new System.Drawing.Size(39, 16);
      layoutControlItem2.TextToControlDistance = 5;
      // 
      // m_layout
      // 
      m_layout.AllowCustomization = false;
      m_layout.Appearance.Control.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
      m_layout.Appearance.Control.Options.UseFont = true;
      m_layout.Controls.Add(this.m_messageFileList);
      m_layout.Dock = DockStyle.Fill;
      m_layout.Location = new Point(0, 0);
      m_layout.Name = "m_layout";
      m_layout.Root = m_layoutControlGroup;
      m_layout.Size = new Size(904, 436);
      m_layout.TabIndex = 2;
      m_layout.Text = "layoutControl1";
      // 
      // m_layoutControlGroup
      // 
      m_layoutControlGroup.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
      m_layoutControlGroup.AppearanceGroup.Options.UseFont = true;
      m_layoutControlGroup.CustomizationFormText = "layoutControlGroup1";
      m_layoutControlGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
      m_layoutControlGroup.GroupBordersVisible = false;
      m_layoutControlGroup.Items.AddRange(new BaseLayoutItem[] { layoutControlItem3 });
      m_layoutControlGroup.Location = new Point(0, 0);
      m_layoutControlGroup.Name = "m_layoutControlGroup";
      m_layoutControlGroup.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
      m_layoutControlGroup.Size = new Size(904, 436);
      m_layoutControlGroup.Text = "m_layoutControlGroup";
      m_layoutControlGroup.TextVisible = false;
      // 
      // layoutControlItem3
      // 
      layoutControlItem3.Control = this.m_messageFileList;
      layoutControlItem3.CustomizationFormText = "layoutControlItem3";
      layoutControlItem3.Location = new Point(0, 0);
      layoutControlItem3.Name = "layoutControlItem3";
      layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
      layoutControlItem3.Size = new Size(904, 436);
      layoutControlItem3.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 3, 3);
      layoutControlItem3.Text = "layoutControlItem3";
      layoutControlItem3.TextSize = new Size(0, 0);
      layoutControlItem3.TextToControlDistance = 0;
      layoutControlItem3.TextVisible = false;
      // 
      // MessageAttachementPage
      // 
      Name = "MessageAttachementPage";

      ((System.ComponentModel.ISupportInitialize)(m_panelContent)).EndInit();
      m_panelContent.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(m_panelButtons)).EndInit();
      m_panelButtons.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(m_layout)).EndInit();
      m_layout.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(m_layoutControlGroup)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).EndInit();
      ResumeLayout(false);
    }

    #endregion
    #region Components
    /// <summary>
    /// A static item shared by all instances, used by other pages to navigate here and returned by
    /// ThisNavItem.
    /// </summary>
    internal static NavigationItem NavItem = new NavigationItem(
      typeof(MessageAttachementPage).Name, "Переписка", "Откройте и сохраните необходимые Вам вложенные файлы", Resources.mail_up_64);
    private Controls.Content.MessageFileList m_messageFileList;
    private LayoutControlItem layoutControlItem2;
    private LayoutControl m_layout;
    private LayoutControlGroup m_layoutControlGroup;
    private LayoutControlItem layoutControlItem3;
    #endregion Components
  }
}
