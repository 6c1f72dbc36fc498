/*
 * Borderless, semi-transparent (55% opacity) overlay with a circular progress animation;
 * StartProgress shows and starts the animation, StopProgress halts it.
 */
using System.Windows.Forms;

// Custom controls
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;


namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    public partial class OverlayWaitingForm : Form
    {
        public OverlayWaitingForm()
        {
            InitializeComponent();
        }

        public void StartProgress()
        {
            m_progress.Visible = true;
            m_progress.Start();
        }

        public void StopProgress()
        {
            // Halts the animation but leaves the control visible.
            m_progress.Stop();
        }
    }
}
