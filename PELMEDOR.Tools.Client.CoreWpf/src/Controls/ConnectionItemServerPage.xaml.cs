using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using PELMEDOR.Tools.Client.CoreWpf.Helpers;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using PELMEDOR.Tools.Common.DataSource.Oracle;

namespace PELMEDOR.Tools.Client.CoreWpf.Controls
{
	public partial class ConnectionItemServerPage : BaseConnectionSettingsPage
	{
		public ConnectionItemServerPage()
		{
			InitializeComponent();
		}

		protected override void DoInit()
		{
			try {
				// Setting editor values below raises their change events; this flag makes those
				// handlers return, so loading neither writes back into CurrentItem nor resets
				// ports.
				this._isLoadingNow = true;

				this.connectionNameText.Text = this.CurrentItem.Name;

				if (this.CurrentItem.UseLocal) {
					this.remoteServerSettingsPanel.Visibility = Visibility.Collapsed;

					if (this.CurrentItem.Local.Direct) {
						this.localServerSettingsPanel.Visibility = Visibility.Collapsed;
						this.localDirectServerSettingsPanel.Visibility = Visibility.Visible;
						this.localHostEdit.Text = this.CurrentItem.Local.Host;
						this.localSidEdit.Text = this.CurrentItem.Local.Sid;
						this.localPortEdit.Value = this.CurrentItem.Local.Port;
					} else {
						this.localDirectServerSettingsPanel.Visibility = Visibility.Collapsed;
						this.localServerSettingsPanel.Visibility = Visibility.Visible;
						// Homes must be filled first, because _InitServers reads the chosen home
						// from localHomeEdit.Text.
						this._InitHomes();
						this._InitServers();
					}
				} else {
					this.localDirectServerSettingsPanel.Visibility = Visibility.Collapsed;
					this.localServerSettingsPanel.Visibility = Visibility.Collapsed;
					this.remoteServerSettingsPanel.Visibility = Visibility.Visible;
					this.remoteServerAddressEdit.Text = this.CurrentItem.Remote.ServerAddress;
					// Maps the flags to the channel list: 0 is TCP, 1 is neither TCP nor secured,
					// 2 is secured without HTTPS and 3 is secured with HTTPS;
					// remoteChannelTypeEdit_SelectedIndexChanged uses the same mapping.
					this.remoteChannelTypeEdit.SelectedIndex = this.CurrentItem.Remote.UseTcpTransport ? 0 : (this.CurrentItem.Remote.UseSecuredChannel ? (this.CurrentItem.Remote.UseHttps ? 3 : 2) : 1);
					this.remoteServerPortEdit.Value = this.CurrentItem.Remote.ServerPort;
					this.remoteUseProxyCheck.IsChecked = this.CurrentItem.Remote.UseProxy;
					this.remoteProxyAddressEdit.Text = this.CurrentItem.Remote.ProxyAddress;
					this.remoteProxyPortEdit.Value = this.CurrentItem.Remote.ProxyPort;
					this.remoteUseProxyAuthCheck.IsChecked = this.CurrentItem.Remote.UseProxyAuth;
					this.remoteProxyLoginEdit.Text = this.CurrentItem.Remote.ProxyLogin;
					this.remoteProxyPasswordEdit.Text = this.CurrentItem.Remote.ProxyPassword;
				}
			} finally {
				// Cleared in finally so that a failure while filling the editors does not leave
				// every handler muted.
				this._isLoadingNow = false;
			}
		}

		/// <summary>
		/// Puts the default home, or a placeholder label when no default name exists, at index 0,
		/// then adds each reported home except the default, compared case-insensitively. The stored
		/// Home selects index 0 when it is empty or equals the default, and otherwise the matching
		/// entry; with no match the index stays -1. Example: default OraHome1, reported OraHome1
		/// and OraHome2, stored orahome2 gives [OraHome1, OraHome2] with index 1.
		/// </summary>
		private void _InitHomes()
		{
			var homes = new List<string>();
			try {
				// BeginInit and EndInit bracket the refill as one batch; EndInit sits in finally
				// so the two always pair.
				this.localHomeEdit.BeginInit();

				this.localHomeEdit.Items.Clear();
				var itemIndex = -1;

				var defaultOracleHomeName = LocalConnectionSettingsSection.DefaultHomeName;
				homes.Add(!string.IsNullOrWhiteSpace(defaultOracleHomeName) ? defaultOracleHomeName : "(по умолчанию)");

				if (string.IsNullOrWhiteSpace(this.CurrentItem.Local.Home) || string.Compare(this.CurrentItem.Local.Home, defaultOracleHomeName, true) == 0) {
					itemIndex = 0;
				}

				foreach (var home in OracleHelper.GetOracleHomes()) {
					if (string.Compare(defaultOracleHomeName, home, true) != 0) {
						homes.Add(home);
						if (string.Compare(this.CurrentItem.Local.Home, home, true) == 0) {
							itemIndex = homes.Count - 1;
						}
					}
				}

				this.localHomeEdit.ItemsSource = homes;
				this.localHomeEdit.SelectedIndex = itemIndex;
			} catch {
				if (this.localHomeEdit.Items.Count == 0) {
					homes.Add(this.CurrentItem.Local.Home);
					this.localHomeEdit.ItemsSource = homes;
					this.localHomeEdit.SelectedIndex = 0;
				}
			} finally {
				this.localHomeEdit.EndInit();
			}
		}

		/// <summary>
		/// Loads the servers for the home shown in localHomeEdit and selects the one that matches
		/// the stored Server case-insensitively, rewriting the stored value with the list's
		/// spelling. An empty home name or a failed lookup skips the list assignment.
		/// </summary>
		private void _InitServers()
		{
			var itemIndex = -1;

			try {
				this.localServerEdit.BeginInit();

				this.localServerEdit.Items.Clear();
				var homeName = this.localHomeEdit.Text;
				var servers = !string.IsNullOrWhiteSpace(homeName) ? OracleHelper.GetServerList(homeName) : null;
				if (servers != null) {
					for (var si = 0; si < servers.Length; si++) {
						if (string.Compare(this.CurrentItem.Local.Server, servers[si], true) == 0) {
							this.CurrentItem.Local.Server = servers[si];
							itemIndex = si;
							break;
						}
					}

					this.localServerEdit.ItemsSource = servers;
					this.localServerEdit.SelectedIndex = itemIndex;
				}
			} catch {
				// Do nothing!
			} finally {
				this.localServerEdit.EndInit();
			}

			// Runs outside the try so the fallback applies even when the lookup threw: the stored
			// server is kept as free text, or the first listed server is selected when none is
			// stored.
			if (itemIndex == -1) {
				if (!string.IsNullOrWhiteSpace(this.CurrentItem.Local.Server)) {
					this.localServerEdit.Text = this.CurrentItem.Local.Server;
				} else if (this.localServerEdit.Items.Count > 0) {
					this.localServerEdit.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// Replaces the name with the new DefaultConnectionName only while the name is empty or
		/// equals the old default, trimmed and case-insensitively, so a name the user typed is
		/// kept. Callers must read DefaultConnectionName before they change the setting.
		/// </summary>
		private void _UpdateConnectionName(string prevDefaultConnectionName)
		{
			// Some user input had been already involved
			if (!string.IsNullOrWhiteSpace(this.CurrentItem.Name) && string.Compare(this.CurrentItem.Name.Trim(), prevDefaultConnectionName.Trim(), true) != 0) {
				return;
			}

			// Check (refresh) connection name only if it's empty or the same as default name
			this.CurrentItem.Name = this.CurrentItem.DefaultConnectionName;
			this.connectionNameText.Text = this.CurrentItem.Name;
		}

		private void remoteServerAddressEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
		{
			if (this._isLoadingNow || this.CurrentItem.UseLocal) {
				return;
			}

			var origValue = this.CurrentItem.Remote.ServerAddress;
			// The helper updates origValue through ref; its boolean result decides whether the
			// value is stored and the name refreshed.
			if (EditorHelpers.OnEditorValidated(this.remoteServerAddressEdit, ref origValue, false)) {
				// Read before the address is stored so that _UpdateConnectionName compares the
				// name against the old default.
				var prevDefaultConnectionName = this.CurrentItem.DefaultConnectionName;
				this.CurrentItem.Remote.ServerAddress = origValue;
				this._UpdateConnectionName(prevDefaultConnectionName);
			}
		}

		private void remoteChannelTypeEdit_SelectedIndexChanged(object sender, RoutedEventArgs e)
		{
			if (this._isLoadingNow || this.CurrentItem.UseLocal) {
				return;
			}

			// Recomputes the index that the stored flags stand for, as in DoInit, so flags and
			// port change only when a different channel was actually picked.
			int origIndex = 1;
			if (this.CurrentItem.Remote.UseTcpTransport) {
				origIndex = 0;
			} else if (this.CurrentItem.Remote.UseSecuredChannel && !this.CurrentItem.Remote.UseHttps) {
				origIndex = 2;
			} else if (this.CurrentItem.Remote.UseSecuredChannel && this.CurrentItem.Remote.UseHttps) {
				origIndex = 3;
			}

			if (this.remoteChannelTypeEdit.SelectedIndex != origIndex) {
				this.CurrentItem.Remote.UseTcpTransport = (this.remoteChannelTypeEdit.SelectedIndex == 0);
				this.CurrentItem.Remote.UseSecuredChannel = (this.remoteChannelTypeEdit.SelectedIndex == 2 || this.remoteChannelTypeEdit.SelectedIndex == 3);
				this.CurrentItem.Remote.UseHttps = (this.remoteChannelTypeEdit.SelectedIndex == 3);

				// A new channel resets the port to that channel's default unless it already has
				// it: 9090 for TCP, 80 for plain, 443 for secured and 444 for secured HTTPS.
				// Example: moving from index 0 with port 9090 to index 3 sets 444 in the settings
				// and in the editor.
				if (this.CurrentItem.Remote.UseTcpTransport && this.CurrentItem.Remote.ServerPort != 9090) {
					this.CurrentItem.Remote.ServerPort = 9090;
					this.remoteServerPortEdit.Value = this.CurrentItem.Remote.ServerPort;
				} else if (!this.CurrentItem.Remote.UseTcpTransport && !this.CurrentItem.Remote.UseSecuredChannel && !this.CurrentItem.Remote.UseHttps && this.CurrentItem.Remote.ServerPort != 80) {
					this.CurrentItem.Remote.ServerPort = 80;
					this.remoteServerPortEdit.Value = this.CurrentItem.Remote.ServerPort;
				} else if (this.CurrentItem.Remote.UseSecuredChannel && !this.CurrentItem.Remote.UseHttps && this.CurrentItem.Remote.ServerPort != 443) {
					this.CurrentItem.Remote.ServerPort = 443;
					this.remoteServerPortEdit.Value = this.CurrentItem.Remote.ServerPort;
				} else if (this.CurrentItem.Remote.UseSecuredChannel && this.CurrentItem.Remote.UseHttps && this.CurrentItem.Remote.ServerPort != 444) {
					this.CurrentItem.Remote.ServerPort = 444;
					this.remoteServerPortEdit.Value = this.CurrentItem.Remote.ServerPort;
				}
			}
		}

		private void localHostEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
		{
			// Acts only in direct local mode, the only mode in which localHostEdit is shown.
			if (this._isLoadingNow || !this.CurrentItem.UseLocal || !this.CurrentItem.Local.Direct) {
				return;
			}

			var origValue = this.CurrentItem.Local.Host;
			if (EditorHelpers.OnEditorValidated(this.localHostEdit, ref origValue, false)) {
				var prevDefaultConnectionName = this.CurrentItem.DefaultConnectionName;
				this.CurrentItem.Local.Host = origValue;
				this._UpdateConnectionName(prevDefaultConnectionName);
			}
		}

		private void localHomeEdit_SelectedIndexChanged(object sender, RoutedEventArgs e)
		{
			if (this._isLoadingNow || !this.CurrentItem.UseLocal || this.CurrentItem.Local.Direct) {
				return;
			}

			// An empty Home means the default home; it is stored when the placeholder label or the
			// default Oracle home name is chosen, and otherwise the chosen text is stored.
			var origHome = string.Empty;
			if (this.localHomeEdit.Text != "(по умолчанию)") {
				if (OracleHelper.GetDefaultOracleHome() == null || OracleHelper.GetDefaultOracleHome() != this.localHomeEdit.Text) {
					origHome = this.localHomeEdit.Text;
				}
			}

			var prevDefaultConnectionName = this.CurrentItem.DefaultConnectionName;

			if (this.CurrentItem.Local.Home != origHome) {
				this.CurrentItem.Local.Home = origHome;
			}

			// The server list depends on the home, so it is reloaded; this may also rewrite the
			// stored Server.
			this._InitServers();

			this._UpdateConnectionName(prevDefaultConnectionName);
		}

		private void localServerEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
		{
			if (this._isLoadingNow || !this.CurrentItem.UseLocal || this.CurrentItem.Local.Direct) {
				return;
			}

			// Trimmed so that differences only in surrounding whitespace neither count as a change
			// nor reach the stored value.
			var newValue = this.localServerEdit.Text.Trim();
			if (this.CurrentItem.Local.Server == newValue) {
				return;
			}

			var prevDefaultConnectionName = this.CurrentItem.DefaultConnectionName;
			this.CurrentItem.Local.Server = newValue;

			this._UpdateConnectionName(prevDefaultConnectionName);
		}

		private void prevStepButton_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Copies the fields that have no change handlers into CurrentItem, then CheckIntegrity
		/// validates the settings for the mode. An exception from either step is shown and keeps
		/// the wizard on this page.
		/// </summary>
		private void nextStepButton_Click(object sender, RoutedEventArgs e)
		{
			try {
				if (this.CurrentItem.UseLocal) {
					if (this.CurrentItem.Local.Direct) {
						EditorHelpers.OnEditorValidated(this.localSidEdit, ref this.CurrentItem.Local.Sid, false);
						EditorHelpers.OnEditorValidated(this.localPortEdit, ref this.CurrentItem.Local.Port, false);
					}
					this.CurrentItem.Local.CheckIntegrity("Неправильные настройки сервера.\r\n", false, true, false);
				} else {
					EditorHelpers.OnEditorValidated(this.remoteServerPortEdit, ref this.CurrentItem.Remote.ServerPort, false);
					EditorHelpers.OnEditorValidated(this.remoteUseProxyCheck, ref this.CurrentItem.Remote.UseProxy);
					EditorHelpers.OnEditorValidated(this.remoteProxyAddressEdit, ref this.CurrentItem.Remote.ProxyAddress, false);
					EditorHelpers.OnEditorValidated(this.remoteProxyPortEdit, ref this.CurrentItem.Remote.ProxyPort, false);
					EditorHelpers.OnEditorValidated(this.remoteUseProxyAuthCheck, ref this.CurrentItem.Remote.UseProxyAuth);
					EditorHelpers.OnEditorValidated(this.remoteProxyLoginEdit, ref this.CurrentItem.Remote.ProxyLogin, false);
					EditorHelpers.OnEditorValidated(this.remoteProxyPasswordEdit, ref this.CurrentItem.Remote.ProxyPassword, false);
					this.CurrentItem.Remote.CheckIntegrity("Неправильные настройки сервера.\r\n", false, true, false);
				}
			} catch (Exception ex) {
				MsgBox.ShowErrorBox(this, ex);
				return;
			}

			this.OnCommandAction(ConnectionSettingsPageCommand.GoNext);
		}

		private void cancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.OnCommandAction(ConnectionSettingsPageCommand.Cancel);
		}

		/// <summary>
		/// Starts true so that change events raised before DoInit runs are ignored.
		/// </summary>
		private bool _isLoadingNow = true;

		/// <summary>
		/// Gives both logical focus within this page and keyboard focus to the first editor of the
		/// panel that DoInit made visible.
		/// </summary>
		private void _OnLoaded(object sender, RoutedEventArgs e)
		{
			if (this.CurrentItem.UseLocal) {
				if (this.CurrentItem.Local.Direct) {
					FocusManager.SetFocusedElement(this, this.localHostEdit);
					Keyboard.Focus(this.localHostEdit);
				} else {
					FocusManager.SetFocusedElement(this, this.localHomeEdit);
					Keyboard.Focus(this.localHomeEdit);
				}
			} else {
				FocusManager.SetFocusedElement(this, this.remoteServerAddressEdit);
				Keyboard.Focus(this.remoteServerAddressEdit);
			}
		}
	}
}
