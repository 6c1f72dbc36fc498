/*
 * Displays an error message beside an icon, with an OK button and a details button. SetError
 * builds the label text from the caller's text plus one message taken from the exception chain. It
 * then resizes the label and the control and moves the buttons. It reads ParentForm, so the
 * control must already sit on a form. OK raises OkClick, and the details button passes the stored
 * text and exception to MsgBox.ShowErrorBox.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using DRAMEVAN.Tools.Client.Helpers;


namespace DRAMEVAN.Tools.Client.Controls
{
	/// <summary>
	/// Summary description for ErrorControl.
	/// </summary>
	public class ErrorControl : System.Windows.Forms.UserControl
	{
		private DevExpress.XtraEditors.SimpleButton m_btnOK;
		private DevExpress.XtraEditors.LabelControl m_lblError;
		private PictureBox m_pictError;
		private PanelControl m_panel;
		private SimpleButton m_btnInfo;
    private System.ComponentModel.IContainer components;

		private string _text = "";
		private Exception _ex = null;

		[Browsable(true)] public EventHandler OkClick;

		public ErrorControl()
		{
			InitializeComponent();
		}

		public void SetError(string text, Exception ex)
		{
			// Line breaks are unified to \r\n, so "a\nb\r\nc" becomes "a\r\nb\r\nc"; leading
			// breaks and surrounding whitespace are then removed.
			_text = text.Replace("\r\n", "\n").Replace("\n", "\r\n").TrimStart('\r', '\n').Trim();
			_ex = ex;

			if (_ex != null)
			{
				if (_text.Length > 0 && !_text.EndsWith("\r\n"))
				{
					_text += "\r\n";
				}

				string es = "";
				int level = 0;
				string s0 = "";
				for (Exception e = _ex; e != null; e = e.InnerException, level++)
				{
					if (s0 != e.Message)
					{
						s0 = e.Message;
						// Only one message is appended: the outermost one when no text was given,
						// otherwise the innermost. For example, text "Save failed" with chain "A"
						// then "B" gives "Save failed\r\nB". An innermost message equal to its
						// parent's adds nothing.
						if (_text.Length == 0 && level == 0 || e.InnerException == null)
						{
							es += (es.Length > 0 ? "\r\n" : "") + s0;
							break;
						}
					}
				}

				m_lblError.Text = _text + es;
				m_btnInfo.Visible = true;
			}
			else
			{
				m_lblError.Text = _text;
				m_btnInfo.Visible = false;
			}

			using (Graphics g = Graphics.FromHwnd(m_lblError.Handle))
			{
				// Text wraps at half the parent form's width, and the label only grows; it never
				// shrinks below its current size.
				SizeF sizef = g.MeasureString(m_lblError.Text, m_lblError.Font, this.ParentForm.Width / 2);
				Size size = sizef.ToSize();

				m_lblError.Size = new Size(
					Math.Max(size.Width, m_lblError.Size.Width) + 4,
					Math.Max(size.Height, m_lblError.Size.Height) + 4);
			}

			Size sizeN = new Size(this.Size.Width, this.Size.Height);

			sizeN.Width = Math.Max(this.Size.Width, m_lblError.Left + m_lblError.Width + 8);

			// Buttons sit 8 px below the lower of the icon and the label, with OK centred and
			// details right-aligned; the control's height ends 8 px below them.
			m_btnOK.Top = Math.Max(m_pictError.Top + m_pictError.Height, m_lblError.Top + m_lblError.Height) + 8;
			m_btnInfo.Top = m_btnOK.Top;
			m_btnOK.Left = (sizeN.Width - m_btnOK.Width) / 2;
			m_btnInfo.Left = sizeN.Width - m_btnInfo.Width - 8;

			sizeN.Height = m_btnInfo.Top + m_btnInfo.Height + 8;

			this.Size = sizeN;
		}

		private void m_btnInfo_Click(object sender, System.EventArgs e)
		{
			if (_ex != null)
			{
				MsgBox.ShowErrorBox(this.ParentForm, _text, _ex);
			}
			else
			{
				MsgBox.ShowErrorBox(this.ParentForm, _text);
			}
		}

    private void m_btnOK_Click(object sender, System.EventArgs e)
    {
      if (OkClick != null)
      {
        OkClick(this, EventArgs.Empty);
      }
    }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorControl));
			this.m_btnOK = new DevExpress.XtraEditors.SimpleButton();
			this.m_lblError = new DevExpress.XtraEditors.LabelControl();
			this.m_panel = new DevExpress.XtraEditors.PanelControl();
			this.m_btnInfo = new DevExpress.XtraEditors.SimpleButton();
			this.m_pictError = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.m_panel)).BeginInit();
			this.m_panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_pictError)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btnOK
			// 
			this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnOK.Location = new System.Drawing.Point(132, 44);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(116, 24);
			this.m_btnOK.TabIndex = 0;
			this.m_btnOK.Text = "OK";
			this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
			// 
			// m_lblError
			// 
			this.m_lblError.Appearance.Options.UseTextOptions = true;
			this.m_lblError.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_lblError.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.m_lblError.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.m_lblError.Location = new System.Drawing.Point(48, 8);
			this.m_lblError.Name = "m_lblError";
			this.m_lblError.Size = new System.Drawing.Size(328, 32);
			this.m_lblError.TabIndex = 10;
			this.m_lblError.Text = "(Текст ошибки)";
			// 
			// m_panel
			// 
			this.m_panel.Appearance.BackColor = System.Drawing.Color.White;
			this.m_panel.Appearance.Options.UseBackColor = true;
			this.m_panel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.m_panel.Controls.Add(this.m_btnInfo);
			this.m_panel.Controls.Add(this.m_btnOK);
			this.m_panel.Controls.Add(this.m_lblError);
			this.m_panel.Controls.Add(this.m_pictError);
			this.m_panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_panel.Location = new System.Drawing.Point(0, 0);
			this.m_panel.LookAndFeel.UseDefaultLookAndFeel = false;
			this.m_panel.LookAndFeel.UseWindowsXPTheme = true;
			this.m_panel.Name = "m_panel";
			this.m_panel.Size = new System.Drawing.Size(384, 74);
			this.m_panel.TabIndex = 1;
			// 
			// m_btnInfo
			// 
			this.m_btnInfo.Location = new System.Drawing.Point(340, 44);
			this.m_btnInfo.Name = "m_btnInfo";
			this.m_btnInfo.Size = new System.Drawing.Size(36, 24);
			this.m_btnInfo.TabIndex = 1;
			this.m_btnInfo.Text = "...";
			this.m_btnInfo.ToolTip = "Дополнительная информация";
			this.m_btnInfo.Click += new System.EventHandler(this.m_btnInfo_Click);
			// 
			// m_pictError
			// 
			this.m_pictError.Image = ((System.Drawing.Image)(resources.GetObject("m_pictError.Image")));
			this.m_pictError.Location = new System.Drawing.Point(8, 8);
			this.m_pictError.Name = "m_pictError";
			this.m_pictError.Size = new System.Drawing.Size(32, 32);
			this.m_pictError.TabIndex = 9;
			this.m_pictError.TabStop = false;
			// 
			// ErrorControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.m_panel);
			this.Name = "ErrorControl";
			this.Size = new System.Drawing.Size(384, 74);
			((System.ComponentModel.ISupportInitialize)(this.m_panel)).EndInit();
			this.m_panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_pictError)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
