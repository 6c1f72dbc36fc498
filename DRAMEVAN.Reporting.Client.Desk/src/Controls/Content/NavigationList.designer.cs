using System;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.Data;
using DevExpress.Utils;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using System.ComponentModel;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Controls;
using DRAMEVAN.Tools.Common.Properties;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DevExpress.XtraLayout;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    public partial class NavigationList : XtraUserControl, DevExpress.Utils.Controls.IXtraResizableControl
    {
        // Цвета для отображения состояния
        protected Color _focusedBackColor;
        protected Color _normalBackColor;
        // Размеры контрола
        private Size _maxSize;
        private Size _minSize;

        #region Конструктор

        public NavigationList()
        {
            InitializeComponent();
        }

        #endregion

        #region Overrides

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Invalidate();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!DesignMode)
            {

                _focusedBackColor = Color.FromArgb(197, 220, 244);
                if (UserLookAndFeel.Default.ActiveStyle == ActiveLookAndFeelStyle.Skin)
                {
                    Skin skin = CommonSkins.GetSkin(UserLookAndFeel.Default);
                    BackColor = _normalBackColor = skin.Colors.GetColor(CommonColors.Control);
                }
                else 
                {
                    BackColor = _normalBackColor = Color.Transparent;
                }

                // Установить размеры
                _CalculateMinMaxSize();
                _SetControlSize();
            }
        }

        #endregion

        #region Properties

        #region Checked

        [DefaultValue(false)]
        public bool Checked
        {
            get { return true; }
            set
            {
                //базовый класс постоянно сам пытается устанавливать это свойство - игнорируем его
            }
        }

        #endregion

        #region RadioGroupIndex

        [DefaultValue(-1)]
        public int RadioGroupIndex
        {
            get { return 0; }
            set
            {
                //базовый класс постоянно сам пытается устанавливать это свойство - игнорируем его
            }
        }

        #endregion

        #endregion

        #region Events

        #region CheckedChanged

        public event EventHandler CheckedChanged;

        private void _OnCheckedChanged(EventArgs e)
        {
            if (CheckedChanged != null)
            {
                CheckedChanged(this, e);
            }
        }

        #endregion

        #endregion

        #region Methods

        #region группировка

        #region _AdjustButtonsVisibility

        /// <summary>
        /// проверка видимых кнопок при группировке и последующая корректировка радио группы
        /// </summary>
        protected virtual void _AdjustButtonsVisibility()
        {
            LayoutControl parentLayout = Parent as LayoutControl;
            try
            {
                if (parentLayout != null) parentLayout.Root.BeginUpdate();
                _AdjustRadioGroup();
                _UpdateButtonsState();
                _CalculateMinMaxSize();
                _SetControlSize();
            }
            finally
            {
                if (parentLayout != null) parentLayout.Root.EndUpdate();
            }
        }

        #endregion

        #region _UpdateButtons

        protected virtual void _UpdateButtonsState()
        {
            throw new NotImplementedException(CommonResources.ErrorMethodNotRealized);
        }

        #endregion

        #region _AdjustRadioGroup

        private void _AdjustRadioGroup()
        {
        }
        #endregion

        #endregion

        #region Control_MouseDown

        protected void _Control_MouseDown(object sender, MouseEventArgs e)
        {
        }

        #endregion

        #region m_edtFile_CheckedChanged

        protected virtual void m_edtFile_CheckedChanged(object sender, EventArgs e)
        {
            BackColor = _focusedBackColor;
            _AdjustButtonsVisibility();
            _OnCheckedChanged(EventArgs.Empty);
        }

        #endregion

        #region IResizableControl

        // Расчет минимального и максимального размеров контрола
        private void _CalculateMinMaxSize()
        {
            _maxSize = new Size(0, 58);
            _minSize = new Size(200, 58);
        }

        // Генерация события OnSizeChanged
        private event EventHandler _Changed;
        private void _OnSizeChanged()
        {
            if (_Changed != null)
            {
                _Changed(this, EventArgs.Empty);
            }
        }

        // Реализация интерфейсов

        #region IXtraResizableControl.Changed

        event EventHandler IXtraResizableControl.Changed
        {
            add { _Changed += value; }
            remove { _Changed -= value; }
        }
        #endregion

        #region IXtraResizableControl.IsCaptionVisible

        bool IXtraResizableControl.IsCaptionVisible
        {
            get { return false; }
        }
        #endregion

        #region IXtraResizableControl.MaxSize

        Size IXtraResizableControl.MaxSize
        {
            get { return _maxSize; }
        }
        #endregion

        #region IXtraResizableControl.MinSize

        Size IXtraResizableControl.MinSize
        {
            get { return _minSize; }
        }
        #endregion

        #region _SetControlSize

        private void _SetControlSize()
        {
            MinimumSize = ((IXtraResizableControl)this).MinSize;
            MaximumSize = ((IXtraResizableControl)this).MaxSize;
            _OnSizeChanged();
        }

        #endregion

        #endregion

        #region _CreateSuperTip

        // Метод заполнени Super Tip
        protected SuperToolTip _CreateSuperTip(string title, string fileExtension, string text)
        {
            SuperToolTip superTip = new SuperToolTip();
            SuperToolTipSetupArgs tipArgs = new SuperToolTipSetupArgs();
            tipArgs.Title.Text = title;
            tipArgs.Contents.Image = FileIcon.GetIconByExtension(fileExtension, FileIconSize.Size48);
            tipArgs.Contents.Text = text;
            superTip.Setup(tipArgs);
            return superTip;
        }
        #endregion

        #region Обработка события FileStateChanged

        public event EventHandler FileStateChanged;

        protected void _OnFileStateChanged()
        {
            if (FileStateChanged != null)
                FileStateChanged(this, EventArgs.Empty);
        }

        #endregion

        #endregion
    }
}
