/*
 * A single selectable file row made of a check box caption, a right-aligned state label and a
 * bordered background. Clicking anywhere on the row checks it. The check then recolours the row,
 * unchecks sibling rows that share its radio group index, and switches its height between 28 and
 * 58 pixels. The new height is reported to a hosting LayoutControl through IXtraResizableControl.
 * Derived rows must override UpdateButtonsState and may use _CreateSuperTip and FileStateChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Tools.Common.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
	public partial class BaseFileRow : XtraUserControl, IXtraResizableControl
	{
		/// <summary>
		/// Light blue highlight used for a checked row when UseFocusedColor is set.
		/// </summary>
		private Color _focusedBackColor = Color.FromArgb(197, 220, 244);
		private Color _normalBackColor = Color.Transparent;

		public virtual bool UseFocusedColor { get; set; }

		protected virtual Color FocusedBackColor
		{
			get {
				// With UseFocusedColor off, a checked row keeps the normal colour, so no highlight
				// is shown.
				return !UseFocusedColor ? NormalBackColor : _focusedBackColor; }
			set { _focusedBackColor = value; }
		}

		protected virtual Color NormalBackColor
		{
			get { return _normalBackColor; }
			set { _normalBackColor = value; }
		}

		public BaseFileRow()
		{
			InitializeComponent();
		}

		#region Обработка фокуса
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
				// Under the WindowsXP style, the row takes the skin's Control colour instead of
				// NormalBackColor.
				if (UserLookAndFeel.Default.ActiveStyle == ActiveLookAndFeelStyle.WindowsXP)
				{
					var s = CommonSkins.GetSkin(UserLookAndFeel.Default);
					BackColor = s.Colors.GetColor(CommonColors.Control);
				}
				else
				{
					BackColor = NormalBackColor;
				}

				// Sizes must be calculated before they are applied, because _SetControlSize reads
				// the fields that _CalculateMinMaxSize fills.
				_CalculateMinMaxSize();
				_SetControlSize();
			}
		}
		#endregion

		#region Состояние управляющей кнопки
		[System.ComponentModel.DefaultValue(false)]
		public bool Checked
		{
			get { return m_edtFile.Checked; }
			set
			{
				// At run time the check box's CheckedChanged handler does the follow-up work, so
				// the layout is adjusted directly only in the designer.
				if (m_edtFile.Checked != value)
				{
					m_edtFile.Checked = value;
					if (DesignMode)
						_AdjustButtonsVisibility();
				}
			}
		}

		public event EventHandler CheckedChanged;

		private void _OnCheckedChanged(EventArgs e)
		{
			if (CheckedChanged != null)
				CheckedChanged.Invoke(this, e);
		}


		[System.ComponentModel.DefaultValue(-1)]
		public int RadioGroupIndex
		{
			get { return m_edtFile.Properties.RadioGroupIndex; }
			set
			{
				// A changed index can make this checked row conflict with siblings, so the group
				// is re-checked.
				if (m_edtFile.Properties.RadioGroupIndex != value)
				{
					m_edtFile.Properties.RadioGroupIndex = value;
					_AdjustRadioGroup();
				}
			}
		}
		#endregion

		#region Обслуживание контрола
		/// <summary>
		/// When the parent is a LayoutControl, its root is held in BeginUpdate so the radio
		/// adjustment and resizing are applied as one update. The finally block makes sure
		/// EndUpdate still runs if UpdateButtonsState throws.
		/// </summary>
		protected virtual void _AdjustButtonsVisibility()
		{
			LayoutControl layout = Parent as LayoutControl;

			try
			{
				if (layout != null)
					layout.Root.BeginUpdate();

				_AdjustRadioGroup();

				UpdateButtonsState();
				_CalculateMinMaxSize();
				_SetControlSize();
			}
			finally
			{
				if (layout != null)
					layout.Root.EndUpdate();
			}

		}


		/// <summary>
		/// Called on every check change, so each derived row must override it; the base version
		/// throws.
		/// </summary>
		protected virtual void UpdateButtonsState()
		{
			throw new NotImplementedException(CommonResources.ErrorMethodNotRealized);
		}

		private void _AdjustRadioGroup()
		{
			// Index 0 turns off the exclusive behaviour, and only a checked row clears the others.
			if (m_edtFile.Checked && (m_edtFile.Properties.RadioGroupIndex != 0))
			{
				foreach (Control c1 in Parent.Controls)
				{
					BaseFileRow c2 = c1 as BaseFileRow;
					// Unchecking a sibling raises its own CheckedChanged, which recolours and
					// shrinks that row.
					if ((c2 != null) && (c2 != this) && (c2.RadioGroupIndex == RadioGroupIndex))
						c2.Checked = false;
				}
			}
		}

		/// <summary>
		/// Wired to the row, the state label and the check box, so a click anywhere on the row
		/// selects it.
		/// </summary>
		protected void _Control_MouseDown(object sender, MouseEventArgs e)
		{
			m_edtFile.Focus();
			m_edtFile.Checked = true;
		}

		protected virtual void m_edtFile_CheckedChanged(object sender, EventArgs e)
		{
			// The colour is set first, and subscribers to CheckedChanged are notified last, after
			// the layout and sizes are already updated.
			BackColor = (m_edtFile.Checked) ? FocusedBackColor : NormalBackColor;

			_AdjustButtonsVisibility();

			_OnCheckedChanged(EventArgs.Empty);
		}
		#endregion

		#region Обработка минимального и максимального размера

		// Событие изменения размеров компонента
		private event EventHandler _Changed;

		private Size _maxSize;
		private Size _minSize;

		private void _CalculateMinMaxSize()
		{
			if (m_edtFile.Checked)
			{
				// A checked row is 58 pixels tall to make room for extra content, and an unchecked
				// row is 28; a max width of 0 leaves the width unlimited.
				_maxSize = new System.Drawing.Size(0, 58);
				_minSize = new System.Drawing.Size(200, 58);
			}
			else
			{
				_maxSize = new System.Drawing.Size(0, 28);
				_minSize = new System.Drawing.Size(200, 28);
			}
		}

		private void _OnSizeChanged()
		{
			if (_Changed != null)
				_Changed.Invoke(this, EventArgs.Empty);
		}

		#region IXtraResizableControl Members

		/// <summary>
		/// The LayoutControl subscribes here and re-reads MinSize and MaxSize whenever
		/// _OnSizeChanged fires.
		/// </summary>
		event EventHandler IXtraResizableControl.Changed
		{
			add { _Changed += value; }
			remove { _Changed -= value; }
		}

		bool IXtraResizableControl.IsCaptionVisible
		{
			get { return false; }
		}

		Size IXtraResizableControl.MaxSize
		{
			get { return _maxSize; }
		}

		Size IXtraResizableControl.MinSize
		{
			get { return _minSize; }
		}

		#endregion

		// установка минимального и максимального размера контрола
		private void _SetControlSize()
		{
			// MinimumSize and MaximumSize pin the WinForms height to the same values, and raising
			// Changed then tells the hosting layout to re-measure.
			MinimumSize = ((IXtraResizableControl) this).MinSize;
			MaximumSize = ((IXtraResizableControl) this).MaxSize;
			_OnSizeChanged();
		}
		#endregion

		#region Обработка SuperTips
        /// <summary>
        /// Создать SuperToolTip с информацией о файле
        /// </summary>
        /// <param name="title">Заголовок SuperToolTip</param>
        /// <param name="fileExtension">Расширение файла</param>
        /// <param name="text">Текст обращения в тултипе</param>
		/// <returns>Объект SuperToolTip</returns>
		protected SuperToolTip _CreateSuperTip(string title, string fileExtension, string text)
		{
			// The tooltip has a title, a 48-pixel icon chosen from the file extension, and the
			// given text.
			var toolTip = new SuperToolTip();
			var setup = new SuperToolTipSetupArgs
				{
					Title = { Text = title },
                    Contents = { Image = global::DRAMEVAN.Reporting.Client.Desk.Controls.Pages.FileIcon.GetIconByExtension(fileExtension, FileIconSize.Size48), Text = text },
				};
			toolTip.Setup(setup);

			return toolTip;
		}

		#endregion

		#region События
		/// <summary>
		/// Событие изменения состояния файла
		/// </summary>
		public event EventHandler FileStateChanged;


		/// <summary>
		/// Сгенерировать событие
		/// </summary>
		protected void _OnFileStateChanged()
		{
			// Derived rows call this to report a change in a file's state; it does nothing when
			// there are no subscribers.
			if (FileStateChanged != null)
				FileStateChanged.Invoke(this, EventArgs.Empty);
		}
		#endregion
	}
}
