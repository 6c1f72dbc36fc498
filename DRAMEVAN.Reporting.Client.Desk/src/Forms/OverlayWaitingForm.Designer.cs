namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    partial class OverlayWaitingForm
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_progress = new PELMEDOR.Tools.Client.CoreForms.Controls.AnimationControls.MatrixCircularProgressControl();
            this.SuspendLayout();
            // 
            // m_progress
            // 
            this.m_progress.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_progress.BackColor = System.Drawing.Color.Transparent;
            this.m_progress.Interval = 60;
            this.m_progress.Location = new System.Drawing.Point(12, 12);
            this.m_progress.MinimumSize = new System.Drawing.Size(28, 28);
            this.m_progress.Name = "m_progress";
            this.m_progress.Rotation = PELMEDOR.Tools.Client.CoreForms.Controls.AnimationControls.MatrixCircularProgressControl.Direction.Clockwise;
            this.m_progress.Size = new System.Drawing.Size(269, 236);
            this.m_progress.StartAngle = 270F;
            this.m_progress.TabIndex = 0;
            this.m_progress.TickColor = System.Drawing.Color.Black;
            // 
            // OverlayWaitingForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(293, 260);
            this.ControlBox = false;
            this.Controls.Add(this.m_progress);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "OverlayWaitingForm";
            this.Opacity = 0.55D;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "OverlayWaitingForm";
            this.ResumeLayout(false);

        }

        #endregion

        private PELMEDOR.Tools.Client.CoreForms.Controls.AnimationControls.MatrixCircularProgressControl m_progress;
    }
}
