using System;
using System.Windows.Forms;


namespace DRAMEVAN.Tools.Client.Controls
{
	/// <summary>
	/// Summary description for TransparentPanel.
	/// </summary>
	public class TransparentPanel : System.Windows.Forms.Panel
	{
		public TransparentPanel()
		{
			// Opaque keeps the background from being erased, so nothing under the panel gets
			// covered.
			SetStyle(ControlStyles.Opaque, true);
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= 0x20;			// make sure we have WS_EX_TRANSPARENT extended window style set, so that
                                    // all child controls will be painted BEFORE we paint our form
				return cp;
			}
		}

		/// <summary>
		/// The panel paints nothing itself, so the parent must redraw the area it covers.
		/// </summary>
		protected override void OnResize(EventArgs e) 
		{
			if ( Parent != null )
				Parent.Invalidate( Bounds, true );
		}

		protected override void OnMove(EventArgs e) 
		{
			if ( Parent != null )
				Parent.Invalidate( Bounds, true );
		}

		protected override void OnPaint(PaintEventArgs e)
		{
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
	}
}
