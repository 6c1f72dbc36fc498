using System;
using System.ComponentModel;
using System.Windows.Forms;
using DRAMEVAN.Reporting.Client.API.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.WinForms;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	/// <summary>
	/// Page for an unsolicited response: it only supplies its navigation item and the request flag,
	/// and all file handling comes from the base page.
	/// </summary>
	internal class TariffSetResponsesPage : BaseMultipleResponsesPage
	{
		/// <summary>
		/// The field is not readonly, so the navigation entry can be replaced at run time.
		/// </summary>
		internal static NavigationItem NavItem = new NavigationItem("TariffSetResponsesPage", "Набор шаблонов",
																	"Добавьте, пожалуйста, в ответ без запроса набор заполненных файлов шаблонов.",
																	Resources.files_up_64);

		internal override NavigationItem ThisNavItem { get { return NavItem; } }
		/// <summary>
		/// False tells the base page that this set of files belongs to a response without a
		/// request.
		/// </summary>
		internal override Boolean IsRequest { get { return false; } }
		public TariffSetResponsesPage()
		{
			InitializeComponent();
		}
		#region Component Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( Boolean disposing )
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
		#endregion
	}
}
