/*
 * Acts as a clickable caption made of an icon, a narrow spacer, the text and a thin bottom bar,
 * all docked inside the control. Each child forwards its click to the control's own Click event
 * and turns the text background gold while the pointer is over it. AdjustState swaps the icon,
 * text color and cursor to match Enabled, and runs on load and on every Enabled change.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using PELMEDOR.Tools.Client.CoreForms.Helpers;

namespace PELMEDOR.Tools.Client.CoreForms.Controls {
    public class CaptionLinkLabel : UserControl {

        #region Designer ...

        private System.ComponentModel.IContainer components;
        private Label m_lblText;
        private Label m_lblLine;
        private Label m_lblSpace;
        private PictureBox m_picture;
        /// <summary>
        /// CTOR
        /// </summary>
        public CaptionLinkLabel() {
            InitializeComponent();
        }

        #endregion

        protected override void OnEnabledChanged(EventArgs e) {
            base.OnEnabledChanged(e);
            AdjustState();
        }

        /// <summary>
        /// Установка иконки, цвета и курсора а зависимости
        /// от того доступен ли компонент.
        /// </summary>
        protected void AdjustState() {
            // Both branches reset the text background to transparent, which also clears a gold
            // hover highlight left behind when the control is disabled under the pointer.
            if (this.Enabled) {
                m_picture.Image = global::PELMEDOR.Tools.Client.CoreForms.Properties.CommonResources.button_go_blue_16;
                m_lblText.ForeColor = Color.Black;
                m_lblText.BackColor = Color.Transparent;
                // The cursor is set on each child because the docked children cover the whole
                // surface, so the control's own cursor would not show.
                foreach (Control ctl in this.Controls) {
                    ctl.Cursor = EditorHelpers.HandCursor;
                }
            }
            else {
                m_picture.Image = global::PELMEDOR.Tools.Client.CoreForms.Properties.CommonResources.button_go_gray_16;
                m_lblText.ForeColor = Color.DarkGray;
                m_lblText.BackColor = Color.Transparent;
                foreach (Control ctl in this.Controls) {
                    ctl.Cursor = Cursors.Default;
                }
            }
        }

        #region Properties ...

        /// <summary>
        /// Текст
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public override string Text {
            get { return m_lblText.Text; }
            set { m_lblText.Text = value; }
        }

        #endregion

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            AdjustState();
        }

        private void _ctl_MouseEnter(object sender, EventArgs e) {
            if (this.Enabled) {
                m_lblText.BackColor = Color.Gold;
            }
        }

        private void _ctl_MouseLeave(object sender, EventArgs e) {
            if (this.Enabled) {
                m_lblText.BackColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Raises the control's own Click, so subscribers see clicks on any of the four children
        /// with the control, not the child, as sender.
        /// </summary>
        private void _ctl_Click(object sender, EventArgs e) {
            this.OnClick(e);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.m_lblLine = new System.Windows.Forms.Label();
            this.m_lblText = new System.Windows.Forms.Label();
            this.m_lblSpace = new System.Windows.Forms.Label();
            this.m_picture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_picture)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblLine
            // 
            this.m_lblLine.BackColor = System.Drawing.Color.DarkGray;
            this.m_lblLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_lblLine.Location = new System.Drawing.Point(20, 16);
            this.m_lblLine.Name = "m_lblLine";
            this.m_lblLine.Size = new System.Drawing.Size(438, 2);
            this.m_lblLine.TabIndex = 1;
            this.m_lblLine.MouseLeave += new System.EventHandler(this._ctl_MouseLeave);
            this.m_lblLine.Click += new System.EventHandler(this._ctl_Click);
            this.m_lblLine.MouseEnter += new System.EventHandler(this._ctl_MouseEnter);
            // 
            // m_lblText
            // 
            this.m_lblText.AutoEllipsis = true;
            this.m_lblText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblText.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_lblText.Location = new System.Drawing.Point(20, 0);
            this.m_lblText.Name = "m_lblText";
            this.m_lblText.Size = new System.Drawing.Size(438, 16);
            this.m_lblText.TabIndex = 0;
            this.m_lblText.Text = "(Заголовок)";
            this.m_lblText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_lblText.MouseLeave += new System.EventHandler(this._ctl_MouseLeave);
            this.m_lblText.Click += new System.EventHandler(this._ctl_Click);
            this.m_lblText.MouseEnter += new System.EventHandler(this._ctl_MouseEnter);
            // 
            // m_lblSpace
            // 
            this.m_lblSpace.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_lblSpace.Location = new System.Drawing.Point(16, 0);
            this.m_lblSpace.Name = "m_lblSpace";
            this.m_lblSpace.Size = new System.Drawing.Size(4, 18);
            this.m_lblSpace.TabIndex = 3;
            this.m_lblSpace.MouseLeave += new System.EventHandler(this._ctl_MouseLeave);
            this.m_lblSpace.Click += new System.EventHandler(this._ctl_Click);
            this.m_lblSpace.MouseEnter += new System.EventHandler(this._ctl_MouseEnter);
            // 
            // m_picture
            // 
            this.m_picture.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_picture.Location = new System.Drawing.Point(0, 0);
            this.m_picture.Name = "m_picture";
            this.m_picture.Size = new System.Drawing.Size(16, 18);
            this.m_picture.TabIndex = 4;
            this.m_picture.TabStop = false;
            this.m_picture.MouseLeave += new System.EventHandler(this._ctl_MouseLeave);
            this.m_picture.Click += new System.EventHandler(this._ctl_Click);
            this.m_picture.MouseEnter += new System.EventHandler(this._ctl_MouseEnter);
            // 
            // CaptionLinkLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_lblText);
            this.Controls.Add(this.m_lblLine);
            this.Controls.Add(this.m_lblSpace);
            this.Controls.Add(this.m_picture);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "CaptionLinkLabel";
            this.Size = new System.Drawing.Size(458, 18);
            ((System.ComponentModel.ISupportInitialize)(this.m_picture)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
