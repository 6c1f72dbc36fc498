/*
 * Wizard page that chooses the connection mode: remote, local through an Oracle home, or local
 * direct. DoInit checks the radio button matching CurrentItem, and Next writes the choice back
 * before moving on.
 */
using System.Windows;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
	public partial class ConnectionItemTypePage : BaseConnectionSettingsPage
	{
		public ConnectionItemTypePage()
		{
			InitializeComponent();
		}

		protected override void DoInit()
		{
			this.connectionNameText.Text = this.CurrentItem.Name;

			if (this.CurrentItem.UseLocal) {
				if (this.CurrentItem.Local.Direct) {
					this.serverConnectionTypeLocalDirect.IsChecked = true;
				} else {
					this.serverConnectionTypeLocal.IsChecked = true;
				}
			} else {
				this.serverConnectionTypeRemote.IsChecked = true;
			}
		}

		private void prevStepButton_Click(object sender, RoutedEventArgs e)
		{
			this.OnCommandAction(ConnectionSettingsPageCommand.GoPrevious);
		}

		private void nextStepButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.serverConnectionTypeRemote.IsChecked == true) {
				this.CurrentItem.UseLocal = false;
			} else {
				this.CurrentItem.UseLocal = true;
				// Direct is set only when a local mode is chosen, so choosing remote keeps the
				// previous Local.Direct value.
				this.CurrentItem.Local.Direct = this.serverConnectionTypeLocalDirect.IsChecked.Value;
			}

			this.OnCommandAction(ConnectionSettingsPageCommand.GoNext);
		}

		private void cancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.OnCommandAction(ConnectionSettingsPageCommand.Cancel);
		}
	}
}
