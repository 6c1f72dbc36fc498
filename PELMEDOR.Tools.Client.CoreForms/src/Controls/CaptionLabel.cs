/*
 * Shows a bold caption strip with an icon docked on the left, the caption text filling the rest
 * and a dark gray bar along the bottom. Text and Image read and write the child label and picture
 * box directly.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using PELMEDOR.Tools.Client.CoreForms.Helpers;

namespace PELMEDOR.Tools.Client.CoreForms.Controls {
    public class CaptionLabel : UserControl {

        #region Designer ...

        private System.ComponentModel.IContainer components;
        private Label m_label;
        private Label m_line;
        private PictureBox m_picture;
        /// <summary>
        /// CTOR
        /// </summary>
        public CaptionLabel() {
            InitializeComponent();
        }

        /// <summary>
        /// Текст
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public override string Text {
            get { return m_label.Text; }
            set { m_label.Text = value; }
        }

        /// <summary>
        /// Иконка
        /// </summary>
        /// <value>The image.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public Image Image
        {
            get { return m_picture.Image; }
            set { m_picture.Image = value; }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Children are added fill-first because docking is laid out from the last-added control
        /// back, so the bar and icon take their edges before the label fills the rest.
        /// </summary>
        private void InitializeComponent() {
            this.m_line = new System.Windows.Forms.Label();
            this.m_label = new System.Windows.Forms.Label();
            this.m_picture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_picture)).BeginInit();
            this.SuspendLayout();
            // 
            // m_line
            // 
            this.m_line.BackColor = System.Drawing.Color.DarkGray;
            this.m_line.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_line.Location = new System.Drawing.Point(0, 20);
            this.m_line.Name = "m_line";
            this.m_line.Size = new System.Drawing.Size(534, 6);
            this.m_line.TabIndex = 1;
            // 
            // m_label
            // 
            this.m_label.AutoEllipsis = true;
            this.m_label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_label.ForeColor = System.Drawing.Color.Black;
            this.m_label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_label.Location = new System.Drawing.Point(20, 0);
            this.m_label.Name = "m_label";
            this.m_label.Size = new System.Drawing.Size(514, 20);
            this.m_label.TabIndex = 0;
            this.m_label.Text = "(Заголовок)";
            this.m_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_picture
            // 
            this.m_picture.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_picture.Location = new System.Drawing.Point(0, 0);
            this.m_picture.Name = "m_picture";
            this.m_picture.Size = new System.Drawing.Size(20, 20);
            this.m_picture.TabIndex = 5;
            this.m_picture.TabStop = false;
            // 
            // CaptionLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_label);
            this.Controls.Add(this.m_picture);
            this.Controls.Add(this.m_line);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "CaptionLabel";
            this.Size = new System.Drawing.Size(534, 26);
            ((System.ComponentModel.ISupportInitialize)(this.m_picture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
