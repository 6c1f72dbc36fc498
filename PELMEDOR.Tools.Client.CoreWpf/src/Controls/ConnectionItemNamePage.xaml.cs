/*
 * Final step of creating or editing a connection: it collects the name, shows the description and
 * decides whether the connection becomes the default. OK stores the edited name in CurrentItem,
 * runs CheckIntegrity against the current list, then adds CurrentItem when PrevItem is null or
 * puts it in PrevItem's place, and optionally makes it the default; any exception is shown and the
 * page stays open.
 */
using System;
using System.Windows;
using System.Windows.Input;

using PELMEDOR.Tools.Client.CoreWpf.Helpers;


namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
    /// <summary>
    /// Страница управления настройкой подключения задания имени соединения
    /// </summary>
	public partial class ConnectionItemNamePage: BaseConnectionSettingsPage {
        /// <summary>
        /// Конструктор класса
        /// </summary>
		public ConnectionItemNamePage() {
			InitializeComponent();
		}


        /// <summary>
        /// Метод полной инициализации страницы
        /// </summary>
        protected override void DoInit() {
            connectionNameText.Text = CurrentItem.Name;
            // A new connection is offered its default name; an edited one keeps its current name.
            connectionNameEdit.Text = (PrevItem == null) ? CurrentItem.DefaultConnectionName : CurrentItem.Name;
            connectionDescText.Text = CurrentItem.Description;

            // Checked when the edited item is the current default or there are fewer than two
            // connections; with one or none the box is also locked.
            isDefaultCheck.IsChecked = ((Connection.Default == PrevItem) || (Connection.Items.Count < 2));
            isDefaultCheck.IsEnabled = Connection.Items.Count > 1;
        }


        /// <summary>
        /// Метод-обработчик нажатия кнопки перехода к предыдущему шагу
        /// </summary>
        private void prevStepButton_Click(object sender, RoutedEventArgs e) {
        }


        /// <summary>
        /// Метод-обработчик нажатия кнопки принятия
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e) {
            try {
                connectionNameEdit.OnEditorValidated(ref CurrentItem.Name);
                // Runs after the name is stored; if it throws, the list and default stay
                // unchanged.
                CurrentItem.CheckIntegrity(Connection.Items, PrevItem);

                if (PrevItem == null) {
                    Connection.Items.Add(CurrentItem);
                }
                else {
                    Connection.Items.Replace(PrevItem, CurrentItem);
                }

                // Leaving the box unchecked does not clear an existing default.
                if (isDefaultCheck.IsChecked.Value) {
                    Connection.Default = CurrentItem;
                }
            }
            catch (Exception ex) {
                MsgBox.ShowErrorBox(this, ex);
                return;
            }

            OnCommandAction(ConnectionSettingsPageCommand.Ok);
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
            // The name editor gets both the logical focus and the keyboard focus when the page
            // opens.
            FocusManager.SetFocusedElement(this, connectionNameEdit);
            Keyboard.Focus(connectionNameEdit);
        }
	}
}
