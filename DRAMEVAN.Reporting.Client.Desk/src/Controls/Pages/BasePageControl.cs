using System;

using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.Utils;


using DRAMEVAN.Tools.Common.Helpers.IO;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Common.Helpers.User;
using System.ServiceModel;
using DRAMEVAN.Tools.Client;
using DRAMEVAN.Tools.Common.XmlSerialization;
using DRAMEVAN.Tools.Common.Properties;
using DRAMEVAN.Tools.Common.Helpers;
using DevExpress.Data.Filtering;

using DevExpress.XtraLayout.Utils;

using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Xpo.DB;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Tools.Common.DataManipulation.UserSettings;
using DevExpress.Utils.Menu;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraLayout;
using System.Security.Cryptography;
using DevExpress.XtraPrinting;
using DevExpress.Office.Utils;
using DevExpress.XtraGrid.Views.Layout;
using DRAMEVAN.Reporting.Client.API.DataSource;
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages {
	/// <summary>
	/// Базовый класс для страницы. Класс также соответствует отображаемому контролу.
	/// </summary>
	internal partial class BasePageControl : BaseAsyncControl {
		#region Свойства
		/// <summary>
		/// Навигационный объект, которому соответствует текущая страница.
		/// </summary>
		internal virtual NavigationItem ThisNavItem { get { throw new Exception(CommonResources.ErrorMethodNotRealized); } }

		/// <summary>
		/// Наименование страницы на панели навигации.
		/// </summary>
		internal virtual string Caption { get { return ThisNavItem.Caption; } }

		/// <summary>
		/// Описание страницы. Обычно расположено под наименованием, но высота панели изменяется в зависимости
		/// от кол-ва строк.
		/// </summary>
		internal virtual string Description { get { return ThisNavItem.Description; } }

		/// <summary>
		/// Изображение на панели навигации.
		/// </summary>
		internal virtual Image Image { get { return ThisNavItem.Image; } }

		/// <summary>
		/// Кнопка, которая будет нажата при нажатии Enter в любом месте формы. Для отмены - null.
		/// </summary>
		internal virtual IButtonControl AcceptButton { get { return null; } }

		/// <summary>
		/// Цвет фона левой кнопки внизу страницы.
		/// </summary>
		internal virtual Color LeftBottomButtonBackColor { get { return PageHelper.DefaultButtonBackColor; } }

		/// <summary>
		/// Цвет фона центральной кнопки внизу страницы.
		/// </summary>
		internal virtual Color CenterBottomButtonBackColor { get { return Color.DarkRed; } }

		/// <summary>
		/// Цвет фона правой кнопки внизу страницы.
		/// </summary>
		internal virtual Color RightBottomButtonBackColor { get { return PageHelper.DefaultButtonBackColor; } }
		#endregion

		#region Данные страницы (объектная модель)
		/// <summary>
		/// Данные страницы.
		/// </summary>
		private object _pageData;
		/// <summary>
		/// Set only by Init, so it stays null until Init is called.
		/// </summary>
		internal virtual object PageData {
			get { return _pageData; }
		}

		/// <summary>
		/// Блок транзакціи для асинхронной загрузки данных.
		/// </summary>
		private UnitOfWork _uow;
		/// <summary>
		/// Created in Init and disposed together with the control. It is null before Init and after
		/// disposal.
		/// </summary>
		protected UnitOfWork Uow {
			get { return _uow; }
		}
		#endregion
		/// <summary>
		/// Guid участника рынка.
		/// </summary>
		protected string ParticipantGuid;
		#region Конструкторы
		public BasePageControl() {
			InitializeComponent();
		}
		#endregion
		#region Методы
		/// <summary>
		/// Page data and the unit of work are set before the bottom buttons are updated, so
		/// overrides of the Update*Button methods can already read PageData and Uow.
		/// </summary>
		internal virtual void Init(object pageData) {
			_pageData = pageData;
			_uow = MainForm.Global.DataAccess.CreateUnitOfWork();

			UpdateBottomButtons();
		}

		/// <summary>
		/// Попытка пользователя перейти на другую страницу. Здесь можно предотвратить это действие.
		/// </summary>
		/// <returns>Разрешен ли переход.</returns>
		public virtual bool CanLeave() {
			// By default the user may leave every page. Return false from an override to keep the
			// user on the page.
			return true;
		}

		/// <summary>
		/// Метод вызывается после того, как произошли изменения в данных.
		/// </summary>
		/// <param name="type">Тип обновления.</param>
		public virtual void ProcessDataUpdates(UpdateType type) { }

		/// <summary>
		/// Метод вызывается после того, как сформировалась страница.
		/// </summary>
		public virtual void AfterPageNavigationProcecessed() { }

		/// <summary>
		/// Обновить левую кнопку внизу страницы.
		/// </summary>
		protected virtual void UpdateBottomLeftButton() {
			// The base version always enables the button. Overrides decide when it should be
			// disabled.
			m_btnLeft.Enabled = true;
		}

		/// <summary>
		/// Обновить ценральную кнопку внизу страницы.
		/// </summary>
		protected virtual void UpdateBottomCenterButton() {
			m_btnCenter.Enabled = true;
		}

		/// <summary>
		/// Обновить правую кнопку внизу страницы.
		/// </summary>
		protected virtual void UpdateBottomRightButton() {
			m_btnRight.Enabled = true;
		}

		/// <summary>
		/// Обновить кнопки внизу страницы.
		/// </summary>
		protected void UpdateBottomButtons() {
			// Buttons are updated left, center, right. All three overrides always run, whatever
			// the earlier ones did.
			UpdateBottomLeftButton();
			UpdateBottomCenterButton();
			UpdateBottomRightButton();
		}

		/// <summary>
		/// Метод может быть использован для обновления состояний страницы - активное/не активное.
		/// </summary>
		public virtual void UpdateStates() { }

		/// <summary>
		/// Обновить меню на странице (контекстное меню страницы). Сама же непосредственно страница должна заниматься
		/// показом меню. Таким образом будет сохранена иерархия страниц, причем можно сделать так, что несколько страниц
		/// будут использовать 1 меню, к примеру: общее меню справочников. 
		/// </summary>
		public virtual void UpdateMenus() { }
		#endregion
		#region Приватные методы
		/// <summary>
		/// Вызывается при нажатии на левую кнопку на странице.
		/// </summary>
		protected virtual void OnLeftButtonClick() {
			MainForm.Global.NavigateBack();
		}

		/// <summary>
		/// Вызывается при нажатии на центральную кнопку на странице.
		/// </summary>
		protected virtual void OnCenterButtonClick() {
			MainForm.Global.NavigateTo(MainMenuPage.NavItem, false, null);
		}

		/// <summary>
		/// Вызывается при нажатии на правую кнопку на странице.
		/// </summary>
		protected virtual void OnRightButtonClick() {
			// The right button has no default target. Unless a page overrides this, every click
			// throws, and the click handler logs the error and shows it in a message box.
			throw new Exception(CommonResources.ErrorMethodNotRealized);
		}
		#endregion
		#region Обработчики событий
		/// <summary>
		/// Navigation errors are logged and shown to the user here. They are never passed on to the
		/// caller of the click event.
		/// </summary>
		private void m_btnLeft_Click(object sender, EventArgs e) {
			try {
				OnLeftButtonClick();
			}
			catch (Exception ex) {
				ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
				MsgBox.ShowErrorBox(ParentForm, "Ошибка при переходе на страницу.", ex);
			}
		}

		private void m_btnCenter_Click(object sender, EventArgs e) {
			try {
				OnCenterButtonClick();
			}
			catch (Exception ex) {
				ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
				MsgBox.ShowErrorBox(ParentForm, "Ошибка при переходе на страницу.", ex);
			}
		}

		private void m_btnRight_Click(object sender, EventArgs e) {
			try {
				OnRightButtonClick();
			}
			catch (Exception ex) {
				ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
				MsgBox.ShowErrorBox(ParentForm, "Ошибка при переходе на страницу.", ex);
			}
		}
		#endregion
		#region Перегрузки

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Skipped in the designer, so that the overridden colour properties and placeholder
			// hooks of a derived page do not run there.
			if (!DesignMode) {
				// Colours are read only once, at load. Later changes to the colour properties do
				// not reach the buttons.
				m_btnLeft.BackColor = LeftBottomButtonBackColor;
				m_btnCenter.BackColor = CenterBottomButtonBackColor;
				m_btnRight.BackColor = RightBottomButtonBackColor;

				// Runs after base.OnLoad and after the colours are applied. Both placeholder hooks
				// are empty in the base class.
				_HandlePlaceholdersCustomization();
			}
		}
		/// <summary>
		/// Метод создающий экземпляр SuperTip для заданных параметров.
		/// </summary>
		/// <param name="title"></param>
		/// <param name="text"></param>
		/// <returns></returns>
		protected virtual SuperToolTip _CreateSuperTip( string title, string text ) {
			// Same as the three-argument overload with no image.
			return _CreateSuperTip( title, text, null );
		}

		/// <summary>
		/// Метод создающий экземпляр SuperTip для заданных параметров. Кроме того, есть возможность задать элемент Image
		/// для элемента SuperTip.
		/// </summary>
		/// <param name="title"></param>
		/// <param name="text"></param>
		/// <param name="image"></param>
		/// <returns></returns>
		protected virtual SuperToolTip _CreateSuperTip( string title, string text, Image image ) {
			var superTip = new SuperToolTip();
			var superTipSetupArgs = new SuperToolTipSetupArgs();
			superTipSetupArgs.Title.Text = title;
			// A null image leaves the tooltip with title and text only.
			if( image != null )
				superTipSetupArgs.Contents.Image = image;
			superTipSetupArgs.Contents.Text = text;
			superTip.Setup( superTipSetupArgs );

			return superTip;
		}
		
		#endregion

		#region Создание и обработка placeholders
		/// <summary>
		/// Метод выполняет кастомизацию всех элементов Placeholders.
		/// </summary>
		private void _HandlePlaceholdersCustomization() {
			// Position 2 is customized before position 7.
			_HandlePlaceholderAtPos2Customization();
			_HandlePlaceholderAtPos7Customization();
		}
	
		/// <summary>
		/// Метод выполняет кастомизацию PlaceholderAtPos2.
		/// </summary>
		protected virtual void _HandlePlaceholderAtPos2Customization() {
		}

		
		/// <summary>
		/// Метод выполняет кастомизацию PlaceholderAtPos7.
		/// </summary>
		protected virtual void _HandlePlaceholderAtPos7Customization() {
		}
		#endregion
		

		/// <summary>
		/// Empty by default. Pages that load data override it.
		/// </summary>
		public virtual void LoadData() { }
	}
}
