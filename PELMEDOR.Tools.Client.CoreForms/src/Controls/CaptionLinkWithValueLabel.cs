/*
 * A clickable link row for WinForms: an icon, a caption and up to two values separated by a slash,
 * with a placeholder dash when a value is empty. Each value and its colour is stored in a field,
 * but it reaches its label only while the control is enabled. AdjustState runs on load and on
 * every Enabled change. It shows the stored values and colours with a blue icon and a hand cursor,
 * or, when disabled, dashes in dark gray with a gray icon. All child controls share one set of
 * handlers, so a click or hover anywhere on the row acts for the row as a whole.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Client.CoreForms.Helpers;
using PELMEDOR.Tools.Client.CoreForms.Properties;

namespace PELMEDOR.Tools.Client.CoreForms.Controls
{

    public partial class CaptionLinkWithValueLabel : UserControl
    {

        /// <summary>
        /// Placeholder shown when a value is empty or the control is disabled; it matches the
        /// initial text the designer gives the value labels.
        /// </summary>
        private const string _emptyValueString = "-";

        /// <summary>
        /// The stored values outlive a disabled period, because AdjustState writes only the dash to
        /// the labels and leaves these fields alone, so re-enabling restores them.
        /// </summary>
        private string _value = _emptyValueString;
        private string _value2 = _emptyValueString;

        /// <summary>
        /// Applied to the value labels only while enabled; when disabled the labels use DarkGray
        /// instead.
        /// </summary>
        private Color _valueForeColor = Color.Black;
        private Color _value2ForeColor = Color.Black;

        /// <summary>
        /// Конструктор
        /// </summary>
        public CaptionLinkWithValueLabel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies visibility and colours from the item's link; the caption and values are not set
        /// here and must be assigned separately.
        /// </summary>
        public CaptionLinkWithValueLabel(NavItemData navItem)
        {
            InitializeComponent();

            // Visibility is set before colours, but the two are independent; both visibility
            // setters recompute the slash from the other label's current state.
            ValueVisible  = navItem.Link.ValueVisible;
            Value2Visible = navItem.Link.Value2Visible;

            ValueForeColor  = navItem.Link.ValueForeColor;
            Value2ForeColor = navItem.Link.Value2ForeColor;

        }


        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            AdjustState();
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Value 
        {
            get 
            { 
                return _value; 
            }
            set 
            {
                _value = value;
                // While disabled only the field changes; AdjustState pushes it to the label later.
                // For example, setting "" while enabled shows "-".
                if (this.Enabled) m_lblValue.Text = !_value.IsEmpty() ? _value : _emptyValueString;
            }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Value2
        {
            get
            {
                return _value2;
            }
            set
            {
                _value2 = value;
                if (this.Enabled) m_lblValue2.Text = !_value2.IsEmpty() ? _value2 : _emptyValueString;
            }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ValueVisible 
        {
            get 
            {
                return m_lblValue.Visible;
            }
            set
            {
                // The slash is computed from the other label's visibility before this label
                // changes, so it appears only when both values are shown.
                m_lblSlash.Visible  = value && m_lblValue2.Visible;
                m_lblValue.Visible  = value;
            }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool Value2Visible
        {
            get
            {
                return m_lblValue2.Visible;
            }
            set
            {
                m_lblSlash.Visible  = value && m_lblValue.Visible;
                m_lblValue2.Visible = value;
            }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color ValueForeColor
        {
            get
            {
                return _valueForeColor;
            }
            set
            {
                _valueForeColor = value;
                if (this.Enabled) m_lblValue.ForeColor = _valueForeColor;
            }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color Value2ForeColor
        {
            get
            {
                return _value2ForeColor;
            }
            set
            {
                _value2ForeColor = value;
                if (this.Enabled) m_lblValue2.ForeColor = _value2ForeColor;
            }
        }


        /// <summary>
        /// Re-applies the full look for the current Enabled state, including hover backgrounds,
        /// which are reset to transparent.
        /// </summary>
        protected void AdjustState()
        {
            if (this.Enabled)
            {
                m_picture.Image = CommonResources.button_go_blue_16;

                m_lblText.ForeColor  = Color.Black;
                m_lblText.BackColor  = Color.Transparent;

                m_lblValue.ForeColor = _valueForeColor;
                m_lblValue.BackColor = Color.Transparent;
                m_lblValue.Text      = !_value.IsEmpty() ? _value : _emptyValueString;

                m_lblSlash.ForeColor = Color.Black;
                m_lblSlash.BackColor = Color.Transparent;

                m_lblValue2.ForeColor= _value2ForeColor;
                m_lblValue2.BackColor= Color.Transparent;
                m_lblValue2.Text     = !_value2.IsEmpty() ? _value2 : _emptyValueString;

                // Every child gets the hand cursor so the whole row reads as a link, not only the
                // caption.
                foreach(Control _ctl in this.Controls) _ctl.Cursor = EditorHelpers.HandCursor;

            }
            else
            {
                m_picture.Image      = CommonResources.button_go_gray_16;

                m_lblText.ForeColor  = Color.DarkGray;
                m_lblText.BackColor  = Color.Transparent;

                m_lblValue.ForeColor = Color.DarkGray;
                m_lblValue.BackColor = Color.Transparent;
                m_lblValue.Text      = _emptyValueString;

                m_lblSlash.ForeColor = Color.DarkGray;
                m_lblSlash.BackColor = Color.Transparent;

                m_lblValue2.ForeColor = Color.DarkGray;
                m_lblValue2.BackColor = Color.Transparent;
                m_lblValue2.Text      = _emptyValueString;

                foreach (Control _ctl in this.Controls) _ctl.Cursor = System.Windows.Forms.Cursors.Default;

            }
        }

        /// <summary>
        /// Maps the standard Text property onto the caption label so the designer and callers set
        /// the visible heading.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return m_lblText.Text; }
            set { m_lblText.Text = value; }
        }


        /// <summary>
        /// At load time the designer's default state is replaced with the icon, colours and cursor
        /// that match Enabled.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            AdjustState();
        }

        private void _ctl_MouseEnter(object sender, EventArgs e)
        {
            // Hovering any child highlights all labels together in gold; a disabled row gets no
            // highlight.
            if (this.Enabled)
            {
                m_lblText.BackColor  = Color.Gold;
                m_lblValue.BackColor = Color.Gold;
                m_lblSlash.BackColor = Color.Gold;
                m_lblValue2.BackColor= Color.Gold;
            }
        }

        private void _ctl_MouseLeave(object sender, EventArgs e)
        {
            if (this.Enabled)
            {
                m_lblText.BackColor  = Color.Transparent;
                m_lblValue.BackColor = Color.Transparent;
                m_lblSlash.BackColor = Color.Transparent;
                m_lblValue2.BackColor= Color.Transparent;
            }
        }

        /// <summary>
        /// Raises the control's own Click so subscribers receive clicks on any child, since child
        /// clicks do not reach the UserControl by themselves.
        /// </summary>
        private void _ctl_Click(object sender, EventArgs e)
        {
            OnClick(e);
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

}
