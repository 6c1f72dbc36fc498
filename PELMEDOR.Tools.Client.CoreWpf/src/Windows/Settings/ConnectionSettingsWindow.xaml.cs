/*
 * A modal wizard for editing connection settings: Execute builds the window, _LoadData makes a
 * working copy of the given section, and on OK the copy is written back into the caller's section.
 * Six page types are shown one at a time in mainLayout. Each page is created fresh when the centre
 * slot frees up and is given the mode, the working copy, the current and previous item and the
 * _OnPageCommand callback. Page commands and breadcrumb clicks change _curPageIdx and refresh the
 * breadcrumb before sending the old page away, so mainLayout_CenterGone builds the page at the new
 * index.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using PELMEDOR.Tools.Client.CoreWpf.Controls;
using PELMEDOR.Tools.Client.CoreWpf.Helpers;
using PELMEDOR.Tools.Common.DataSource.Configuration;

namespace PELMEDOR.Tools.Client.CoreWpf.Windows.Settings
{
	/// <summary>
	/// Interaction logic for ConnectionSettingsWindow.xaml
	/// </summary>
	public partial class ConnectionSettingsWindow : DXWindow
	{
		/// <summary>
		/// Breadcrumb controls in step order; index i belongs to the page at _pageTypes[i].
		/// </summary>
		private readonly		ContentControl[]						_breadcrumbItems;

		private					ConnectionSettingsWindowMode			_mode;
		private					List<Type>								_pageTypes;
		private					ConnectionSettingsSection				_prevConnection;
		private					ConnectionSettingsSection				_connection;
		private					ConnectionItemSettingsSection			_curItem;
		private					ConnectionItemSettingsSection			_prevItem;
		/// <summary>
		/// Index of the shown page in both _pageTypes and _breadcrumbItems; 0 is the list page.
		/// </summary>
		private					int										_curPageIdx			=  0;

		public ConnectionSettingsWindow()
		{
			InitializeComponent();

			_breadcrumbItems = new ContentControl[] { homeContent, step01Content, step02Content, step03Content, step04Content, step05Content };
		}

		/// <summary>
		/// Overload for callers that do not need the selected item back.
		/// </summary>
		public static bool Execute(Window owner, ConnectionSettingsWindowMode mode, ConnectionSettingsSection connection)
		{
			ConnectionItemSettingsSection item = null;
			return Execute(owner, mode, connection, ref item);
		}

		public static bool Execute(Window owner, ConnectionSettingsWindowMode mode, ConnectionSettingsSection connection, ref ConnectionItemSettingsSection selectedItem)
		{
			try
			{
				// Wait cursor covers construction and loading; the catch also clears it if either
				// throws.
				Mouse.OverrideCursor = Cursors.Wait;
				ConnectionSettingsWindow window = new ConnectionSettingsWindow();
				window._LoadData(mode, connection);
				Mouse.OverrideCursor = null;

				window.Owner = owner;
				// With no owner the dialog is centred on screen and kept topmost.
				if (owner == null)
				{
					window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
					window.Topmost = true;
				}

				if (window.ShowDialog() == true)
				{
					// The caller's section changes only on OK; on cancel it stays as it was,
					// because the pages edit the copy made in _LoadData. The selection is looked
					// up by name in the caller's Items, not taken from the working copy.
					connection.CopyFrom(window._connection);
					if (window._curItem != null)
						selectedItem	= connection.Items[window._curItem.Name];
					return true;
				}
			}
			catch (Exception ex)
			{
				Mouse.OverrideCursor = null;
				MsgBox.ShowErrorBox(owner, "Ошибка при открытии формы настроек параметров соединения.", ex);
			}

			// Reached on cancel, on any non-OK close and after an error.
			return false;
		}

		/// <summary>
		/// Загрузка данных
		/// </summary>
		/// <param name="mode">Режим формы</param>
		public void _LoadData(ConnectionSettingsWindowMode mode, ConnectionSettingsSection connection)
		{
			_mode		=  mode;

			// List order defines the wizard steps: list, type, server, database, additional, name.
			_pageTypes	=  new List<Type>();
			_pageTypes.Add(typeof(ConnectionItemListPage));
			_pageTypes.Add(typeof(ConnectionItemTypePage));
			_pageTypes.Add(typeof(ConnectionItemServerPage));
			_pageTypes.Add(typeof(ConnectionItemDatabasePage));
			_pageTypes.Add(typeof(ConnectionItemAdditionalPage));
			_pageTypes.Add(typeof(ConnectionItemNamePage));

			_prevConnection				= connection;
			// Pages work on this copy; _prevConnection keeps the caller's object.
			_connection					= new ConnectionSettingsSection(connection);
			_curItem					= null;
			_prevItem					= null;

			((BreadcrumbNavigatorItem)_breadcrumbItems[1].Content).Text = "Тип\r\nсоединения";
			((BreadcrumbNavigatorItem)_breadcrumbItems[3].Content).Text = "База\r\nданных";

			// With _curPageIdx at 0, only the home crumb shows and it cannot be clicked.
			_UpdateBreadcrumb();
		}

		/// <summary>
		/// Обновляем панели микронавигации
		/// </summary>
		private void _UpdateBreadcrumb()
		{
			// Crumbs up to the current step are visible, and only earlier ones are clickable. For
			// example, with _curPageIdx 2, crumbs 0–2 show and only 0 and 1 react.
			for (int i = 0; i < _breadcrumbItems.Length; i++)
			{
				_breadcrumbItems[i].Visibility				= (i <= _curPageIdx ? Visibility.Visible : Visibility.Collapsed);
				_breadcrumbItems[i].IsHitTestVisible			= (i <  _curPageIdx);
			}
		}

		/// <summary>
		/// Создаем страницу с указанным индексом
		/// </summary>
		private BaseConnectionSettingsPage _CreatePage(int idx)
		{
			// Every page type needs a public parameterless constructor.
			BaseConnectionSettingsPage page	= (BaseConnectionSettingsPage)_pageTypes[idx].GetConstructor(Type.EmptyTypes).Invoke(null);
			page.Init(_mode, _connection, _curItem, _prevItem, _OnPageCommand);
			return page;
		}

		private void mainLayout_RealyLoaded(object sender, EventArgs e)
		{
			// Builds the first page once the layout is loaded; errors are shown in a message box,
			// not thrown.
			BackgroundHelper.DoInBackground	(	null
												,	()	=> {	try
																{
																	BaseConnectionSettingsPage page	= _CreatePage(_curPageIdx);
																	mainLayout.CenterContent			= page;
																	mainLayout.CameCenter();
																}
																catch (Exception exc)
																{
																	MsgBox.ShowErrorBox(this, "Не удалось отобразить стартовую страницу.", exc);
																}
															}
												,	30
												);
		}

		/// <summary>
		/// Runs after the old page has left; by then _curPageIdx already holds the target step.
		/// </summary>
		private void mainLayout_CenterGone(object sender, EventArgs e)
		{
			BackgroundHelper.DoInBackground	(	null
												,	()	=> {	try
																{
																	BaseConnectionSettingsPage page	= _CreatePage(_curPageIdx);
																	mainLayout.CenterContent			= page;
																	mainLayout.CameCenter();
																}
																catch (Exception exc)
																{
																	MsgBox.ShowErrorBox(this, "Не удалось отобразить страницу.", exc);
																}
															}
												,	30
												);
		}

		/// <summary>
		/// Обрабатываем команды страницы
		/// </summary>
		/// <param name="sender">Страница</param>
		/// <param name="command">Команды</param>
		private void _OnPageCommand(BaseConnectionSettingsPage sender, ConnectionSettingsPageCommand command)
		{
			switch (command)
			{
				// On the last page (index 5) GoNext does nothing. The leaving page's items are
				// kept so the next page receives them in Init.
				case ConnectionSettingsPageCommand.GoNext		:	if (_curPageIdx >=  _pageTypes.Count -1)
																		break;
																	_curItem		= sender.CurrentItem;
																	_prevItem		= sender.PrevItem;
																	_curPageIdx++;
																	_UpdateBreadcrumb();
																	mainLayout.GoneCenter(SimpleMainLayoutControl.Direction.Back);
																	break;
				
				// Going back keeps the items saved earlier rather than taking them from the
				// leaving page.
				case ConnectionSettingsPageCommand.GoPrevious	:	if (_curPageIdx <= 0)
																		break;
																	_curPageIdx--;
																	_UpdateBreadcrumb();
																	mainLayout.GoneCenter(SimpleMainLayoutControl.Direction.Back);
																	break;

				// On the list page Cancel closes the dialog with false; from any later step it
				// returns to the list page.
				case ConnectionSettingsPageCommand.Cancel		:	if (_curPageIdx == 0)
																	{
																		DialogResult	= false;
																		Close();
																		break;
																	}
																	_curPageIdx		= 0;
																	_UpdateBreadcrumb();
																	mainLayout.GoneCenter(SimpleMainLayoutControl.Direction.Back);
																	break;

				// Only on the list page does Ok close the dialog, and that page's current item
				// becomes the selection Execute returns.
				case ConnectionSettingsPageCommand.Ok			:	if (_curPageIdx == 0)
																	{
																		_curItem		= sender.CurrentItem;
																		DialogResult	= true;
																		Close();
																		break;
																	}
																	_curPageIdx		= 0;
																	_UpdateBreadcrumb();
																	mainLayout.GoneCenter(SimpleMainLayoutControl.Direction.Back);
																	break;

			}
		}

		private void mainLayout_CenterCame(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// The clicked crumb's Grid column is taken as the target page index. Because only earlier
		/// crumbs are hit-testable, this moves backward, and clicking the current step is ignored.
		/// </summary>
		private void _BreadcrumbItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			ContentControl						item	= sender as ContentControl;
			BaseConnectionSettingsPage			page	= mainLayout.CenterContent as BaseConnectionSettingsPage;
			if (item == null || page == null || _curPageIdx == Grid.GetColumn(item))
				return;
			_curItem		= page.CurrentItem;
			_prevItem		= page.PrevItem;
			_curPageIdx		= Grid.GetColumn(item);
			_UpdateBreadcrumb();
			mainLayout.GoneCenter(SimpleMainLayoutControl.Direction.Back);
		}
	}
}
