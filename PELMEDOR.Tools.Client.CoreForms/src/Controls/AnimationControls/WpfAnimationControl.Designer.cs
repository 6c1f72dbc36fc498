namespace PELMEDOR.Tools.Client.CoreForms.Controls.AnimationControls
{
	partial class WpfAnimationControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_el_host = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();

            m_el_host.Location = new System.Drawing.Point(0, 0);
            m_el_host.Margin = new System.Windows.Forms.Padding(0);
            m_el_host.Name = "m_el_host";
            m_el_host.Size = new System.Drawing.Size(50, 50);
            m_el_host.TabIndex = 1;
            m_el_host.Text = "m_el_host";
            m_el_host.Child = null; 

            this.Controls.Add(m_el_host);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SquareAnimationControl";
            this.Size = new System.Drawing.Size(60, 60);
            this.ResumeLayout(false);
        }

		#endregion

        private System.Windows.Forms.Integration.ElementHost m_el_host;
    }
}
