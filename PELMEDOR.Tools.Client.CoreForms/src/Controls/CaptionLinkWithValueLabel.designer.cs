namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
    partial class CaptionLinkWithValueLabel 
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            m_lblLine = new System.Windows.Forms.Label();
            m_lblText = new System.Windows.Forms.Label();
            m_lblSpace = new System.Windows.Forms.Label();
            m_picture = new System.Windows.Forms.PictureBox();
            m_lblValue2 = new System.Windows.Forms.Label();
            m_lblValue = new System.Windows.Forms.Label();
            m_lblSlash = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)m_picture).BeginInit();
            SuspendLayout();
            // 
            // m_lblLine
            // 
            m_lblLine.BackColor = System.Drawing.Color.DarkGray;
            m_lblLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            m_lblLine.Location = new System.Drawing.Point(20, 16);
            m_lblLine.Name = "m_lblLine";
            m_lblLine.Size = new System.Drawing.Size(438, 2);
            m_lblLine.TabIndex = 1;
            m_lblLine.Click +=new System.EventHandler(_ctl_Click);
            m_lblLine.MouseEnter +=new System.EventHandler(_ctl_MouseEnter);
            m_lblLine.MouseLeave +=new System.EventHandler(_ctl_MouseLeave);
            // 
            // m_lblText
            // 
            m_lblText.AutoEllipsis = true;
            m_lblText.Dock = System.Windows.Forms.DockStyle.Fill;
            m_lblText.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_lblText.Location = new System.Drawing.Point(20, 0);
            m_lblText.Name = "m_lblText";
            m_lblText.Size = new System.Drawing.Size(438, 16);
            m_lblText.TabIndex = 0;
            m_lblText.Text = "(Заголовок)";
            m_lblText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_lblText.Click += new System.EventHandler(_ctl_Click);
            m_lblText.MouseEnter += new System.EventHandler(_ctl_MouseEnter);
            m_lblText.MouseLeave += new System.EventHandler(_ctl_MouseLeave);
            // 
            // m_lblSpace
            // 
            m_lblSpace.Dock = System.Windows.Forms.DockStyle.Left;
            m_lblSpace.Location = new System.Drawing.Point(16, 0);
            m_lblSpace.Name = "m_lblSpace";
            m_lblSpace.Size = new System.Drawing.Size(4, 18);
            m_lblSpace.TabIndex = 3;
            m_lblSpace.Click += new System.EventHandler(_ctl_Click);
            m_lblSpace.MouseEnter += new System.EventHandler(_ctl_MouseEnter);
            m_lblSpace.MouseLeave += new System.EventHandler(_ctl_MouseLeave);
            // 
            // m_picture
            // 
            m_picture.Dock = System.Windows.Forms.DockStyle.Left;
            m_picture.Location = new System.Drawing.Point(0, 0);
            m_picture.Name = "m_picture";
            m_picture.Size = new System.Drawing.Size(16, 18);
            m_picture.TabIndex = 4;
            m_picture.TabStop = false;
            m_picture.Click += new System.EventHandler(_ctl_Click);
            m_picture.MouseEnter += new System.EventHandler(_ctl_MouseEnter);
            m_picture.MouseLeave += new System.EventHandler(_ctl_MouseLeave);
            // 
            // m_lblValue2
            // 
            m_lblValue2.AutoSize = true;
            m_lblValue2.Dock = System.Windows.Forms.DockStyle.Right;
            m_lblValue2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            m_lblValue2.Location = new System.Drawing.Point(447, 0);
            m_lblValue2.Margin = new System.Windows.Forms.Padding(0);
            m_lblValue2.Name = "m_lblValue2";
            m_lblValue2.Size = new System.Drawing.Size(11, 14);
            m_lblValue2.TabIndex = 5;
            m_lblValue2.Text = "-";
            m_lblValue2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_lblValue2.Click += new System.EventHandler(_ctl_Click);
            m_lblValue2.MouseEnter += new System.EventHandler(_ctl_MouseEnter);
            m_lblValue2.MouseLeave += new System.EventHandler(_ctl_MouseLeave);
            // 
            // m_lblValue
            // 
            m_lblValue.AutoSize = true;
            m_lblValue.Dock = System.Windows.Forms.DockStyle.Right;
            m_lblValue.Location = new System.Drawing.Point(426, 0);
            m_lblValue.Margin = new System.Windows.Forms.Padding(0);
            m_lblValue.Name = "m_lblValue";
            m_lblValue.Size = new System.Drawing.Size(11, 14);
            m_lblValue.TabIndex = 6;
            m_lblValue.Text = "-";
            m_lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_lblValue.Click += new System.EventHandler(_ctl_Click);
            m_lblValue.MouseEnter += new System.EventHandler(_ctl_MouseEnter);
            m_lblValue.MouseLeave += new System.EventHandler(_ctl_MouseLeave);
            // 
            // m_lblSlash
            // 
            m_lblSlash.AutoSize = true;
            m_lblSlash.Dock = System.Windows.Forms.DockStyle.Right;
            m_lblSlash.Location = new System.Drawing.Point(437, 0);
            m_lblSlash.Margin = new System.Windows.Forms.Padding(0);
            m_lblSlash.Name = "m_lblSlash";
            m_lblSlash.Size = new System.Drawing.Size(10, 14);
            m_lblSlash.TabIndex = 7;
            m_lblSlash.Text = "/";
            m_lblSlash.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_lblSlash.Click += new System.EventHandler(_ctl_Click);
            m_lblSlash.MouseEnter += new System.EventHandler(_ctl_MouseEnter);
            m_lblSlash.MouseLeave += new System.EventHandler(_ctl_MouseLeave);
            // 
            // CaptionLinkWithValueLabel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            Controls.Add(m_lblValue);
            Controls.Add(m_lblSlash);
            Controls.Add(m_lblValue2);
            Controls.Add(m_lblText);
            Controls.Add(m_lblLine);
            Controls.Add(m_lblSpace);
            Controls.Add(m_picture);
            Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            ForeColor = System.Drawing.Color.Black;
            Name = "CaptionLinkWithValueLabel";
            Size = new System.Drawing.Size(458, 18);
            ((System.ComponentModel.ISupportInitialize)m_picture).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_lblText;
        private System.Windows.Forms.Label m_lblLine;
        private System.Windows.Forms.Label m_lblSpace;
        private System.Windows.Forms.PictureBox m_picture;
        private System.Windows.Forms.Label m_lblValue2;
        private System.Windows.Forms.Label m_lblValue;
        private System.Windows.Forms.Label m_lblSlash;
    }
}
