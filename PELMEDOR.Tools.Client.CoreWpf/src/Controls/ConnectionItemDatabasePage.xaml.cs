/*
 * Edits the database details of the connection held in CurrentItem, showing the local panel
 * (schema, user id, password) or the remote panel (application code) according to UseLocal. DoInit
 * fills the editors while _isLoadingNow is set, so the schema change handler ignores those
 * programmatic updates. When the user changes the local schema, the handler stores it in the item,
 * renames the connection if its name still matched the old default name, and carries the derived
 * login into the user id and password editors. The next-step button writes the editors back into
 * the item and runs CheckIntegrity; on any exception the error is shown and GoNext is not raised.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;

using PELMEDOR.Tools.Client.CoreWpf.Helpers;
using PELMEDOR.Tools.Common.DataSource.Configuration;


namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
    /// <summary>
    /// Страница управления настройкой подключения дополнительных настроек соединения
    /// </summary>
	public partial class ConnectionItemDatabasePage: BaseConnectionSettingsPage {
        /// <summary>
        /// Starts as true, so edit events raised before DoInit has run are ignored by the schema
        /// handler.
        /// </summary>
        private bool _isLoadingNow = true;


        /// <summary>
        /// Конструктор класса
        /// </summary>
		public ConnectionItemDatabasePage() {
			InitializeComponent();
		}


        /// <summary>
        /// Метод полной инициализации страницы
        /// </summary>
        protected override void DoInit() {
            try {
                // Assigning editor Text can raise EditValueChanged; with the flag set the handler
                // returns at once, so loading saved values does not rewrite the login fields.
                _isLoadingNow = true;

                connectionNameText.Text = CurrentItem.Name;
                if (CurrentItem.UseLocal) {
                    remoteSettingsPanel.Visibility = Visibility.Collapsed;
                    localSettingsPanel.Visibility = Visibility.Visible;

                    localDataSchemaEdit.Text = CurrentItem.Local.DefaultDataSchema;
                    localUserIdEdit.Text = CurrentItem.Local.UserId;
                    localPasswordEdit.Text = CurrentItem.Local.Password;
                }
                else {
                    localSettingsPanel.Visibility = Visibility.Collapsed;
                    remoteSettingsPanel.Visibility = Visibility.Visible;

                    remoteApplicationCodeEdit.Text = CurrentItem.Remote.ApplicationCode;
                }
            }
            finally {
                // Reset in finally so the page reacts to user edits even if loading threw.
                _isLoadingNow = false;
            }
        }


        /// <summary>
        /// Метод обновления имени соединения
        /// </summary>
        private void _UpdateConnectionName(string prevDefaultConnectionName) {
            // The name is replaced only when it is blank or equals the previous default name,
            // ignoring case and surrounding spaces; e.g. name "abc " against default "ABC" is
            // replaced, a name the user typed is kept.
            if (!string.IsNullOrWhiteSpace(CurrentItem.Name) &&
                string.Compare(CurrentItem.Name.Trim(), prevDefaultConnectionName.Trim(), true) != 0) {

                return;
            }

            // The caller reads DefaultConnectionName again only after storing the new schema in
            // the item.
            CurrentItem.Name = CurrentItem.DefaultConnectionName;
            connectionNameText.Text = CurrentItem.Name;
        }


        /// <summary>
        /// Метод-обработчик изменения имени схемы подключения для локального соединения
        /// </summary>
        private void localDataSchemaEdit_EditValueChanged(object sender, EditValueChangedEventArgs e) {
            // Also skipped for remote connections, where the schema editor is not shown.
            if (_isLoadingNow || ! CurrentItem.UseLocal) {
                return;
            }

            var oldDataSchema = CurrentItem.Local.DefaultDataSchema;
            // The login derived from a schema, e.g. "SALES" gives "SALES_CLIENT"; used to
            // recognise fields the user has not changed.
            var oldLoginText = string.Format("{0}_CLIENT", oldDataSchema);

            var newDataSchema = oldDataSchema;
            // The variable starts as the stored schema and is passed by ref; if the helper reports
            // failure the item and login fields stay as they were.
            if (!localDataSchemaEdit.OnEditorValidated(ref newDataSchema))
                return;

            // Captured before the schema is stored, so the name is compared against the default
            // that applied to the old schema.
            var prevDefaultConnectionName = CurrentItem.DefaultConnectionName;
            CurrentItem.Local.DefaultDataSchema = newDataSchema;
            _UpdateConnectionName(prevDefaultConnectionName);

            // A blank schema gives an empty login, clearing fields that held the old derived
            // value.
            var newLoginText = string.IsNullOrWhiteSpace(newDataSchema)
                                   ? string.Empty
                                   : string.Format("{0}_CLIENT", newDataSchema);
            // Replaced only when empty or still equal to the old derived login; e.g. schema SALES
            // to HR turns "SALES_CLIENT" into "HR_CLIENT", while "admin" stays.
            if (string.IsNullOrEmpty(localUserIdEdit.Text) || localUserIdEdit.Text == oldLoginText) {
                localUserIdEdit.Text = newLoginText;
            }
            if (string.IsNullOrEmpty(localPasswordEdit.Text) || localPasswordEdit.Text == oldLoginText) {
                localPasswordEdit.Text = newLoginText;
            }
            else if (localPasswordEdit.Text == oldLoginText.ToLower()) {
                localPasswordEdit.Text = newLoginText.ToLower();
            }
        }


        /// <summary>
        /// Метод-обработчик нажатия кнопки перехода к предыдущему шагу
        /// </summary>
        private void prevStepButton_Click(object sender, RoutedEventArgs e) {
        }


        /// <summary>
        /// Метод-обработчик нажатия кнопки перехода к следующему шагу
        /// </summary>
        private void nextStepButton_Click(object sender, RoutedEventArgs e) {
            try {
                if (CurrentItem.UseLocal) {
                    // Editor values are written straight into the item's fields by ref before the
                    // integrity check reads them.
                    localUserIdEdit.OnEditorValidated(ref CurrentItem.Local.UserId);
                    localPasswordEdit.OnEditorValidated(ref CurrentItem.Local.Password);
                    CurrentItem.Local.CheckIntegrity("Неправильные настройки базы данных.\r\n");
                }
                else {
                    remoteApplicationCodeEdit.OnEditorValidated(ref CurrentItem.Remote.ApplicationCode);
                    CurrentItem.Remote.CheckIntegrity("Неправильные настройки базы данных.\r\n");
                }
            }
            catch (Exception ex) {
                MsgBox.ShowErrorBox(this, ex);
                return;
            }

            // Reached only when validation and CheckIntegrity raised no exception.
            OnCommandAction(ConnectionSettingsPageCommand.GoNext);
        }


        /// <summary>
        /// Метод-обработчик нажатия кнопки отмены
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e) {
            OnCommandAction(ConnectionSettingsPageCommand.Cancel);
        }


        /// <summary>
        /// Метод-обработчик события, возникающего после загрузки элемента управления
        /// </summary>
        private void _OnLoaded(object sender, RoutedEventArgs e) {
            // Sets both the logical focus in this focus scope and the keyboard focus, on the
            // editor for the active mode.
            if (CurrentItem.UseLocal) {
                FocusManager.SetFocusedElement(this, localDataSchemaEdit);
                Keyboard.Focus(localDataSchemaEdit);
            }
            else {
                FocusManager.SetFocusedElement(this, remoteApplicationCodeEdit);
                Keyboard.Focus(remoteApplicationCodeEdit);
            }
        }
	}
}
