/*
 * Shows the configured connections as link presenters and turns clicks on them into page commands
 * that the settings window acts on. The list shows the default connection first, then the others
 * in name order; in edit mode a separator and a link built from a null item follow, and edit,
 * delete, import and export become active. The Edit and Select flags of Mode decide which buttons
 * are visible and whether clicking a link finishes with Ok or moves on with GoNext. Handlers pass
 * their choice on through the shared CurrentItem and PrevItem: PrevItem is null for a new
 * connection and refers to the listed object when one is edited.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using PELMEDOR.Tools.Client.CoreWpf.Helpers;
using PELMEDOR.Tools.Client.CoreWpf.Windows.Settings;
using PELMEDOR.Tools.Common.DataSource.Configuration;


namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
    /// <summary>
    /// Страница управления настройкой подключения списка соединений
    /// </summary>
	public partial class ConnectionItemListPage: BaseConnectionSettingsPage {
        /// <summary>
        /// Признак того, что разрешено редактировать страницу (управление соединениями и т.д.)
        /// </summary>
        private bool _CanEdit {
            // Mode is a flag set; Edit and Select can both be on at once.
            get { return (Mode & ConnectionSettingsWindowMode.Edit) != 0; }
        }


        /// <summary>
        /// Признак того, что разрешен выбор соединения
        /// </summary>
        private bool _CanSelect {
            get { return (Mode & ConnectionSettingsWindowMode.Select) != 0; }
        }
        

        /// <summary>
        /// Конструктор класса
        /// </summary>
		public ConnectionItemListPage() {
			InitializeComponent();
		}


        /// <summary>
        /// Метод полной инициализации страницы
        /// </summary>
        protected override void DoInit() {
            try {
                // Batches the child changes until EndInit, which runs in finally even if building
                // the list throws.
                connectionListPanel.BeginInit();

                // Sorted first so the non-default links appear in name order.
                Connection.Items.SortByName();
                connectionListPanel.Children.Clear();
                // The default link is added first so it sits at Children[0]; the delete handler
                // relies on this position.
                if (Connection.Default != null) {
                    _AddItemLink(Connection.Default, true);
                }
                foreach (var item in Connection.Items) {
                    // Reference comparison skips the default so it is not listed twice.
                    if (item != Connection.Default) {
                        _AddItemLink(item);
                    }
                }

                // Edit with Select hides OK because clicking a link already selects; edit alone
                // keeps OK and changes the prompt; without Edit, import, export and OK are all
                // hidden.
                if (_CanEdit) {
                    connectionListPanel.Children.Add(new ConnectionItemLinkSeparator());
                    _AddItemLink(null);

                    if (_CanSelect) {
                        okButton.Visibility = Visibility.Collapsed;
                    }
                    else {
                        pagePrompt.Text = "Доступные соединения";
                    }
                }
                else {
                    importButton.Visibility = exportButton.Visibility = okButton.Visibility = Visibility.Collapsed;
                }
            }
            finally {
                connectionListPanel.EndInit();
            }
        }


        /// <summary>
        /// Метод добавления ссылки на соединение на странице
        /// </summary>
        private void _AddItemLink(ConnectionItemSettingsSection item, bool isDefault=false) {
            // Edit and delete handlers are attached only in edit mode, so those clicks do nothing
            // otherwise.
            var presenter = new ConnectionItemLinkPresenter(item, isDefault, _CanEdit);
            presenter.ItemClick += _OnItemClick;
            if (_CanEdit) {
                presenter.EditItemClick += _OnEditItemClick;
                presenter.DeleteItemClick += _OnDeleteItemClick;
            }

            connectionListPanel.Children.Add(presenter);
        }


        /// <summary>
        /// Метод-обработчик нажатия ссылки выбора соединения из списка
        /// </summary>
        private void _OnItemClick(object sender, RoutedEventArgs e) {
            var connectionLink = sender as ConnectionItemLinkPresenter;
            if (connectionLink == null) {
                return;
            }

            // A new item with PrevItem null tells the later name page to add it to the list rather
            // than replace an existing entry.
            if (connectionLink.IsNewConnection) {
                CurrentItem = ConnectionSettingsSection.CreateNewItem("Новое соединение");
                PrevItem = null;
                OnCommandAction(ConnectionSettingsPageCommand.GoNext);                
                return;
            }

            // In this path CurrentItem is the listed object itself, found by connection name.
            CurrentItem = Connection.Items[connectionLink.ConnectionName];
            // In select mode Ok ends the dialog with CurrentItem as the choice; otherwise the same
            // object also becomes PrevItem and the next page is opened.
            if (_CanSelect) {
                PrevItem = null;
                OnCommandAction(ConnectionSettingsPageCommand.Ok);                                
            }
            else {
                PrevItem = Connection.Items[connectionLink.ConnectionName];
                OnCommandAction(ConnectionSettingsPageCommand.GoNext);
            }
        }


        /// <summary>
        /// Метод-обработчик нажатия ссылки редактирования соединения из списка
        /// </summary>
        private void _OnEditItemClick(object sender, RoutedEventArgs e) {
            var connectionLink = sender as ConnectionItemLinkPresenter;
            if (connectionLink == null || ! _CanEdit) {
                return;
            }

            if (connectionLink.IsNewConnection) {
                CurrentItem = ConnectionSettingsSection.CreateNewItem("Новое соединение");
                PrevItem = null;
            }
            else {
                // CurrentItem is a separate object built from PrevItem, so the two references
                // differ; the name page later puts it in PrevItem's place in the list.
                PrevItem = Connection.Items[connectionLink.ConnectionName];
                CurrentItem = new ConnectionItemSettingsSection(PrevItem);
            }
            OnCommandAction(ConnectionSettingsPageCommand.GoNext);
        }


        /// <summary>
        /// Метод-обработчик нажатия ссылки удаления соединения из списка
        /// </summary>
        private void _OnDeleteItemClick(object sender, RoutedEventArgs e) {
            var connectionLink = sender as ConnectionItemLinkPresenter;
            if (connectionLink == null || connectionLink.IsNewConnection || ! _CanEdit) {
                return;
            }
            var item = Connection.Items[connectionLink.ConnectionName];
            
            if (! MsgBox.ShowYesNoConfirmBox(this, string.Format("Удалить соединение {0}?", item.Name))) {
                return;
            }

            // Checked before removal, since the removed item can no longer be compared with the
            // default afterwards.
            var isDefault = Connection.Default == item;
            Connection.Items.Remove(item);
            connectionListPanel.Children.Remove(connectionLink);
            if (isDefault) {
                if (Connection.Items.Count > 0) {
                    // After the default link is removed, the first remaining link becomes the
                    // default; e.g. default B with A and C gives children B, A, C, and then A is
                    // made default and redrawn with the default marking.
                    connectionLink = connectionListPanel.Children[0] as ConnectionItemLinkPresenter;
                    if (connectionLink == null) {
                        return;
                    }
                    item = Connection.Items[connectionLink.ConnectionName];
                    Connection.Default = item;
                    connectionLink.SetConnection(item, true, _CanEdit);
                }
                else {
                    // With no connections left, child 0 is the separator (delete exists only in
                    // edit mode), so only the trailing link remains.
                    connectionListPanel.Children.RemoveAt(0);
                    Connection.Default = null;
                }
            }
        }


        /// <summary>
        /// Метод-обработчик нажатия кнопки импорта настроек соединений
        /// </summary>
        private void importButton_Click(object sender, RoutedEventArgs e) {
            if (!_CanEdit) {
                return;
            }

            try {
                var dlg = new Microsoft.Win32.OpenFileDialog {
                                                               InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                                                               Title = "Выберите файл для импорта настроек",
                                                               Filter = "Файл настроек приложения (*.appsettings)|*.appsettings|Все файлы (*.*)|*.*",
                                                               FilterIndex = 1,
                                                               Multiselect = false,
                                                               RestoreDirectory = true,
                                                               CheckFileExists = true,
                                                               CheckPathExists = true
                                                             };

                // ShowDialog returns a nullable bool; false means the user cancelled.
                if (!dlg.ShowDialog(Window.GetWindow(this)).Value) {
                    return;
                }

                // "Yes" appends the imported connections to the existing ones, "No" replaces them
                // all.
                var append = MsgBox.ShowYesNoConfirmBox(this, "Добавить новые соединения к списку существующих соединений или заменить все соединения новыми?\r\n\"Да\" - добавить новые соединения, \"Нет\" - заменить все соединения новыми.", true);
                try {
                    // The wait cursor is cleared on both the success and the failure path.
                    Mouse.OverrideCursor = Cursors.Wait;
                    BaseApplication.AppSettings.Load(dlg.FileName, append, Connection);
                    // Rebuilds the whole list from the connections loaded by the import.
                    DoInit();
                    Mouse.OverrideCursor = null;
                }                
                catch (Exception ex) {
                    Mouse.OverrideCursor = null;
                    MsgBox.ShowErrorBox(this, "Не удалось импортировать настройки соединения.", ex);
                }
            }
            catch (Exception ex) {
                // The outer handler catches failures outside the load itself, such as in opening
                // the file dialog.
                MsgBox.ShowErrorBox(this, "Ошибка при попытке импорта настроек соединения.", ex);
            }
        }


        /// <summary>
        /// Метод-обработчик нажатия кнопки экспорта настроек соединений
        /// </summary>
        private void exportButton_Click(object sender, RoutedEventArgs e) {
            if (!_CanEdit) {
                return;
            }

            try {
                var dlg = new Microsoft.Win32.SaveFileDialog {
                                                               Title = "Выберите файл для экспорта настроек",
                                                               Filter = "Файл настроек приложения (*.appsettings)|*.appsettings|Все файлы (*.*)|*.*",
                                                               FilterIndex = 1,
                                                               OverwritePrompt = true,
                                                               CheckPathExists = true,
                                                               AddExtension = true,
                                                               FileName = BaseApplication.AppSettings.SettingsFileName
                                                             };

                if (! dlg.ShowDialog(Window.GetWindow(this)).Value) {
                    return;
                }

                try {
                    Mouse.OverrideCursor = Cursors.Wait;
                    BaseApplication.AppSettings.Save(dlg.FileName, Connection);
                    Mouse.OverrideCursor = null;
                    MsgBox.ShowInfoBox(this, "Настройки соединения успешно экспортированы.");
                }
                catch (Exception ex) {
                    Mouse.OverrideCursor = null;
                    MsgBox.ShowErrorBox(this, "Не удалось экспортировать настройки соединения.", ex);                    
                }
            }
            catch (Exception ex) {
                MsgBox.ShowErrorBox(this, "Ошибка при попытке экспорта настроек соединения.", ex);
            }
        }


        /// <summary>
        /// Метод-обработчик нажатия кнопки принятия
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e) {
            // OK acts only outside select mode; with both references cleared, Ok carries no chosen
            // connection.
            if (!_CanSelect) {
                CurrentItem = null;
                PrevItem = null;
                OnCommandAction(ConnectionSettingsPageCommand.Ok);
            }
        }


        /// <summary>
        /// Метод-обработчик нажатия кнопки отмены
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e) {
            // Cancel is raised in every mode with no checks.
            OnCommandAction(ConnectionSettingsPageCommand.Cancel);
        }
    }
}
