/*
 * Lays an overlay waiting form over a control while work runs and keeps it aligned with that
 * control. StartProgress creates the overlay, follows Move and Resize of the control and its form,
 * or of the MDI parent for an MDI child, and shows the overlay owned by that form. StopProgress
 * closes and disposes the overlay, while _Unstick separately removes the handlers. For MDI
 * children the overlay covers the MDI client area and is hidden while the child is inactive.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DRAMEVAN.Reporting.Client.Desk.Forms;

namespace DRAMEVAN.Reporting.Client.Desk.Misc
{
    class TaskWrapper
    {
        /// <summary>
        /// controlToStick must not be null; a control that is not itself a form maps to its
        /// containing form, which is null if the control is not yet placed on one.
        /// </summary>
        public TaskWrapper(Control controlToStick)
        {
            _stickedToControl = controlToStick;
            _stickedToForm = controlToStick as Form ?? controlToStick.FindForm();
        }

        OverlayWaitingForm _mWaitForm;
        Form _stickedToForm;
        Control _stickedToControl;
        Control _anchorControl;

        public void StartProgress()
        {
            if (_mWaitForm == null)
                _mWaitForm = new OverlayWaitingForm();
            // Sized and placed before Show so that the overlay appears over the control at once.
            _AdjustWaitFormSizeAndLocation();
            _Stick();
            _mWaitForm.Show(_stickedToForm);
            _mWaitForm.StartProgress();
        }

        void _Stick()
        {
            if (_stickedToForm != null && _stickedToForm.MdiParent != null)
            {
                // The MDI client area is read from the non-public MdiClient property of the MDI
                // parent; if that property is not found, the anchor stays null and the control's
                // own client area is used.
                PropertyInfo mdiClientProp = typeof(Form).GetProperty("MdiClient", BindingFlags.Instance | BindingFlags.NonPublic);
                if (mdiClientProp != null)
                    _anchorControl = mdiClientProp.GetValue(_stickedToForm.MdiParent, null) as MdiClient;
            }
            _AdjustWaitFormSizeAndLocation();
            if (_stickedToForm != null)
            {
                if (_stickedToForm.MdiParent != null)
                {
                    // An MDI child moves with its parent frame, so the frame's events are
                    // followed, and the activation events toggle the overlay between children.
                    _stickedToForm.MdiParent.Move += _Parent_Move;
                    _stickedToForm.MdiParent.Resize += _Parent_Resize;
                    _stickedToForm.Activated += _ParentForm_Activated;
                    _stickedToForm.Deactivate += _ParentForm_Deactivate;
                }
                else
                {
                    _stickedToForm.Move += _Parent_Move;
                    _stickedToForm.Resize += _Parent_Resize;
                }
            }
            // A plain control can move or resize inside its form without the form moving, so its
            // own events are followed too.
            if (!(_stickedToControl is Form))
            {
                _stickedToControl.Move += _Parent_Move;
                _stickedToControl.Resize += _Parent_Resize;
            }
        }

        public void _Unstick()
        {
            if (_stickedToControl != null)
            {
                if (!(_stickedToControl is Form))
                {
                    _stickedToControl.Move -= _Parent_Move;
                    _stickedToControl.Resize -= _Parent_Resize;
                }
                _stickedToControl = null;
            }
            if (_stickedToForm != null)
            {
                if (_stickedToForm.MdiParent != null)
                {
                    _stickedToForm.MdiParent.Move -= _Parent_Move;
                    _stickedToForm.MdiParent.Resize -= _Parent_Resize;
                }
                else
                {
                    _stickedToForm.Move -= _Parent_Move;
                    _stickedToForm.Resize -= _Parent_Resize;
                }
                _stickedToForm.Activated -= _ParentForm_Activated;
                _stickedToForm.Deactivate -= _ParentForm_Deactivate;
                _stickedToForm = null;
            }
            _anchorControl = null;
        }

        public void StopProgress()
        {
            _CloseWaitingForm();
        }

        void _Parent_Move(object sender, EventArgs e)
        {
            _AdjustWaitFormSizeAndLocation();
        }

        void _Parent_Resize(object sender, EventArgs e)
        {
            _AdjustWaitFormSizeAndLocation();
        }

        void _AdjustWaitFormSizeAndLocation()
        {
            if (_mWaitForm != null && _stickedToControl != null)
            {
                // For an MDI child with an anchor, the overlay takes the MdiClient's client size;
                // otherwise it takes the control's, for example 300 x 200.
                _mWaitForm.Size = _stickedToForm != null && _stickedToForm.IsMdiChild && _anchorControl != null ? _anchorControl.ClientSize : _stickedToControl.ClientSize;
                // A form's client area starts at its own origin, as does a child control's when it is
                // mapped itself; against an anchor a child control is offset by its Location.
                Point parentClientAreaLocation = _stickedToControl is Form || _anchorControl == null ? Point.Empty : _stickedToControl.Location;
                // A non-form control at Location (10, 20) with an anchor has (10, 20) mapped
                // through the MdiClient to the screen; without an anchor, the control's own origin
                // is mapped.
                _mWaitForm.Location = (_anchorControl ?? _stickedToControl).PointToScreen(parentClientAreaLocation);
            }
        }

        void _ParentForm_Activated(object sender, EventArgs e)
        {
            var form = sender as Form;
            if (form != null && form.MdiParent != null)
                if (_mWaitForm != null)
                    _mWaitForm.Visible = true;
        }

        void _ParentForm_Deactivate(object sender, EventArgs e)
        {
            var form = sender as Form;
            if (form != null && form.MdiParent != null)
                if (_mWaitForm != null)
                    _mWaitForm.Visible = false;
        }

        private void _CloseWaitingForm()
        {
            if (_mWaitForm != null)
            {
                // If the overlay holds focus, its owner is remembered and activated after closing,
                // so that focus returns to that form.
                Form child = _mWaitForm.Focused ? _mWaitForm.Owner : null;
                _mWaitForm.StopProgress();
                _mWaitForm.Hide();
                _mWaitForm.Close();
                _mWaitForm.Dispose();
                // Cleared so that the next StartProgress creates a fresh overlay.
                _mWaitForm = null;
                if (child != null)
                    child.Activate();
            }
        }
    }
}
