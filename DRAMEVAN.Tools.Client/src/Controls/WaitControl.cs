/*
 * Shows a wait panel with a status line and the elapsed time while a background job runs.
 * StartTask stores the job and completion handlers, starts a one-second timer and invokes the job
 * asynchronously. The job receives a TaskData carrying _TaskDone and _SetStatus as callbacks.
 * _SetStatus stores new status text and refreshes the label at once. _TaskDone stops the timer,
 * runs the completion handler and clears both handlers so another task can start.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Client.Helpers;
using TaskData = PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;


namespace DRAMEVAN.Tools.Client.Controls
{
	/// <summary>
	/// Summary description for WaitControl.
	/// </summary>
	public class WaitControl : DevExpress.XtraEditors.XtraUserControl
	{
		/// <summary>
		/// Non-null while a task runs; StartTask refuses a new task until _TaskDone clears it.
		/// </summary>
		private AsyncTaskHandler _asyncTaskHandler = null;
		private AsyncTaskHandler _doneTaskHandler = null;
		DateTime _dtStart = DateTime.MinValue;
		string _statusText = "";

		private PanelControl m_panel;
		private LabelControl m_lblPrompt;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Timer m_timer;

    public WaitControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

		/// <summary>
		/// Runs the job on a thread-pool thread and starts the elapsed-time display. A failure after
		/// the handlers are set clears them and stops the timer; a start refused while a task runs
		/// leaves that task as it is. Each failure is rethrown wrapped.
		/// </summary>
		public bool StartTask(AsyncTaskHandler asyncTaskHandler, AsyncTaskHandler doneTaskHandler, object parameters)
		{
			bool isStarted = false;
			try
			{
				if (_asyncTaskHandler != null)
					throw new Exception("Уже запущена другая операция.");
				if (_doneTaskHandler != null)
					throw new Exception("Не указана функция завершения обработки результата.");

				_asyncTaskHandler = asyncTaskHandler;
				_doneTaskHandler = doneTaskHandler;
				isStarted = true;

				TaskData taskData = new TaskData(parameters,
					new SendOrPostCallback(_TaskDone),
					new SendOrPostCallback(_SetStatus));

				// The start time is set before the timer is enabled, so the first tick measures
				// from it.
				_dtStart = DateTime.Now;
				m_timer.Enabled = true;

				// Handlers and timer are set before the job is invoked, so a job that finishes at
				// once finds them in place.
				_asyncTaskHandler.BeginInvoke(taskData, null, null);

				return true;
			}
			catch(Exception ex) 
			{
				if (isStarted)
				{
					m_timer.Enabled = false;
					_asyncTaskHandler = null;
					_doneTaskHandler = null;
				}
				throw new Exception("Непредвиденная ошибка при старте операции.\r\nОбратитесь к Администратору системы.", ex);
			}
		}

		private void _TaskDone(object state)
		{
			m_timer.Enabled = false;
			_asyncTaskHandler = null;

			if (_doneTaskHandler != null)
			{
				_doneTaskHandler(state as TaskData);
				// Cleared only after the handler returns; if the handler throws, the field stays
				// set and the next StartTask fails.
				_doneTaskHandler = null;
			}
		}

		private void _SetStatus(object status)
		{
			lock (_statusText)
			{
				_statusText = SafeConvert.ToString(status);
			}
			// Calls the tick handler directly so the new status appears without waiting up to a
			// second.
			m_timer_Tick(m_timer, System.EventArgs.Empty);
		}

		private void m_timer_Tick(object sender, System.EventArgs e)
		{
			lock (_statusText)
			{
				// Elapsed seconds are added to a zero DateTime for formatting, so 3725 s shows as
				// "1:02:05".
				m_lblPrompt.Text = _statusText + "\r\n" + (new DateTime().AddSeconds((DateTime.Now - _dtStart).TotalSeconds)).ToString("H:mm:ss");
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
      this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitControl));
			this.m_panel = new DevExpress.XtraEditors.PanelControl();
			this.m_lblPrompt = new DevExpress.XtraEditors.LabelControl();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.m_timer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.m_panel)).BeginInit();
			this.m_panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// m_panel
			// 
			this.m_panel.Appearance.BackColor = System.Drawing.Color.White;
			this.m_panel.Appearance.Options.UseBackColor = true;
			this.m_panel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.m_panel.Controls.Add(this.m_lblPrompt);
			this.m_panel.Controls.Add(this.pictureBox1);
			this.m_panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_panel.Location = new System.Drawing.Point(0, 0);
			this.m_panel.LookAndFeel.UseDefaultLookAndFeel = false;
			this.m_panel.LookAndFeel.UseWindowsXPTheme = true;
			this.m_panel.Name = "m_panel";
			this.m_panel.Size = new System.Drawing.Size(256, 64);
			this.m_panel.TabIndex = 1;
			// 
			// m_lblPrompt
			// 
			this.m_lblPrompt.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.m_lblPrompt.Appearance.Options.UseFont = true;
			this.m_lblPrompt.Appearance.Options.UseTextOptions = true;
			this.m_lblPrompt.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_lblPrompt.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.m_lblPrompt.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
			this.m_lblPrompt.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.m_lblPrompt.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_lblPrompt.Location = new System.Drawing.Point(49, 1);
			this.m_lblPrompt.Name = "m_lblPrompt";
			this.m_lblPrompt.Size = new System.Drawing.Size(206, 62);
			this.m_lblPrompt.TabIndex = 8;
			this.m_lblPrompt.Text = "Пожалуйста, подождите...";
			this.m_lblPrompt.UseMnemonic = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(1, 1);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 62);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox1.TabIndex = 7;
			this.pictureBox1.TabStop = false;
			// 
			// m_timer
			// 
			this.m_timer.Interval = 1000;
			this.m_timer.Tick += new System.EventHandler(this.m_timer_Tick);
			// 
			// WaitControl
			// 
			this.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.Appearance.Options.UseBackColor = true;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_panel);
			this.Name = "WaitControl";
			this.Size = new System.Drawing.Size(256, 64);
			((System.ComponentModel.ISupportInitialize)(this.m_panel)).EndInit();
			this.m_panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
