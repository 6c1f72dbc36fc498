using System;
using System.ComponentModel;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	/// <summary>
	/// Страница набора ответов на запрос: несколько заполненных файлов шаблона, по ответу на файл.
	/// Работа с файлами, подписание и отправка - в базовой странице.
	/// </summary>
	internal class ResponsesPage : BaseMultipleResponsesPage
	{
		internal static NavigationItem NavItem = new NavigationItem("ResponsesPage", "Отправить отчеты",
																	"Добавьте, пожалуйста, в набор ответов на запрос заполненные файлы шаблона.",
																	Resources.files_up_64);

		internal override NavigationItem ThisNavItem { get { return NavItem; } }

		/// <summary>
		/// Ответы на запрос (не заявления).
		/// </summary>
		internal override Boolean IsRequest { get { return true; } }

		public ResponsesPage()
		{
			InitializeComponent();
		}

		#region Component Designer generated code

		private IContainer components = null;

		protected override void Dispose(Boolean disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}
}
