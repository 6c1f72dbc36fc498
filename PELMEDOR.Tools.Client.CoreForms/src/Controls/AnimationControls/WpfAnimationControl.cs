/*
 * Hosts a WPF waiting animation inside a Windows Forms control through an ElementHost. The
 * constructor keeps the host centred in this control on both axes whenever either one resizes. The
 * subclass builds the animation in CreateAnimation on the first Start. It then becomes the host's
 * child and is reused by later Start and Stop calls.
 */
using System.Windows.Forms;
using PELMEDOR.Tools.Client.CoreForms.Animation;
using System.Drawing;

namespace PELMEDOR.Tools.Client.CoreForms.Controls.AnimationControls
{
	public abstract partial class WpfAnimationControl : WaitingAnimation
	{
        /// <summary>
        /// Called only from Start while no animation exists; a null result leaves the host empty,
        /// and the next Start calls it again.
        /// </summary>
        protected abstract WpfWaitingAnimation CreateAnimation();

        /// <summary>
        /// Stays null until Start first gets an animation; only Start assigns it.
        /// </summary>
        protected WpfWaitingAnimation WpfAnimation
		{
			get;
			private set;
		}

		protected WpfAnimationControl()
		{
			// Must run first because it adds the host to this control. That sets the host's
			// Parent, which the centring methods read; with no parent they attach nothing.
			InitializeComponent();
            _EnableCenterXPlacement(m_el_host);
            _EnableCenterYPlacement(m_el_host);
        }

        public override void Start()
        {
            if (WpfAnimation == null)
            {
                WpfAnimation = CreateAnimation();
                m_el_host.Child = WpfAnimation;
            }

            if (WpfAnimation != null)
            {
                WpfAnimation.Start();
            }
        }

		/// <summary>
		/// Before any successful Start the animation is null, so Stop does nothing.
		/// </summary>
		public override void Stop()
		{
            if (WpfAnimation != null)
            {
                WpfAnimation.Stop();
            }
		}

        private void _EnableCenterXPlacement(System.Windows.Forms.Control control)
        {
            if (control == null)
            {
                return;
            }

            System.Windows.Forms.Control parentControl = control.Parent;

            if (parentControl == null)
            {
                return;
            }

            // Both handlers are needed because resizing the parent and resizing the host each
            // change the centred position.
            parentControl.Resize += (sender, e) =>
            {
                _SetToParentCenterX(control);
            };

            control.Resize += (sender, e) =>
            {
                _SetToParentCenterX(control);
            };

            _SetToParentCenterX(control);
        }

        private void _EnableCenterYPlacement(System.Windows.Forms.Control control)
        {
            if (control == null)
            {
                return;
            }

            System.Windows.Forms.Control parentControl = control.Parent;

            if (parentControl == null)
            {
                return;
            }

            parentControl.Resize += (sender, e) =>
            {
                _SetToParentCenterY(control);
            };

            control.Resize += (sender, e) =>
            {
                _SetToParentCenterY(control);
            };

            _SetToParentCenterY(control);
        }

        private void _SetToParentCenterX(System.Windows.Forms.Control control)
        {
            if (control == null)
            {
                return;
            }

            System.Windows.Forms.Control parentControl = control.Parent;

            if (parentControl == null)
            {
                return;
            }

            // With the designer sizes (parent width 60, host width 50, no padding), X = (60 - 50 +
            // 0) / 2 = 5; integer division drops an odd half pixel.
            control.Location = new Point(
                (parentControl.Width - control.Width + parentControl.Padding.Horizontal) / 2,
                control.Location.Y);
        }

        private void _SetToParentCenterY(System.Windows.Forms.Control control)
        {
            if (control == null)
            {
                return;
            }

            System.Windows.Forms.Control parentControl = control.Parent;

            if (parentControl == null)
            {
                return;
            }
    
            control.Location = new Point(
                control.Location.X,
                (parentControl.Height - control.Height + parentControl.Padding.Vertical) / 2);
        }
    }
}
