/*
 * Edits the connection parameters of one reporting server: address, transport and port, client
 * certificate, login and password. The control is bound either to a ConnectionSettings object
 * (through Init or the first SetServerInfo overload) or to a ServerSettings object (through the
 * second overload), and each SetServerInfo overload sets one of these targets and clears the
 * other. Both paths fill the editors through _SetServerInfo, and the Validated handlers then copy
 * edited values back into whichever target is set. The password is never shown; the editor holds
 * asterisks matching the stored character count, and a new hash is stored only after the user has
 * actually changed the text. The certificate lookup is filled lazily from the local certificate
 * store.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DRAMEVAN.Tools.Client.Helpers;
using System.Linq;
using System.Drawing;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Misc
{
    public partial class ServerControl : XtraUserControl
    {
        /// <summary>
        /// True only while Ctrl is held in the certificate editor; it makes _InitCertificatesList
        /// reload the list and include certificates without a private key.
        /// </summary>
        private bool _showAllCertificates;
        /// <summary>
        /// Set after a successful load, so later popups reuse the bound list unless Ctrl is held.
        /// </summary>
        private bool _isCertificatesLoaded;
        /// <summary>
        /// Gates m_edtUserPassword_Validated: the hash is recomputed only when this is true, so
        /// asterisks written by the code are never hashed as a password.
        /// </summary>
        private bool _isPasswordChanged;
        /// <summary>
        /// Text the password editor held before Enter blanked it; Leave puts it back if the user
        /// typed something and then cleared the field.
        /// </summary>
        private string _prevPassword = String.Empty;

        /// <summary>
        /// Edit target when bound to connection settings; the handlers check it before _server,
        /// except the login and password handlers.
        /// </summary>
        private DRAMEVAN.Reporting.Client.API.Misc.AppSettings.ConnectionSettings _settings;
        private DRAMEVAN.Reporting.Client.DataSource.ServerSettings _server;


        public ServerControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Binds to the settings without clearing _server or changing credential-group visibility;
        /// the transport index is derived from the two flags by _GetCurrentTransportTypeIndex.
        /// </summary>
        public void Init(DRAMEVAN.Reporting.Client.API.Misc.AppSettings.ConnectionSettings settings, bool isSystem)
        {
            _settings = settings;
            _SetServerInfo(_settings.ServerAddress, _GetCurrentTransportTypeIndex(), _settings.ServerPort,
                           _settings.ClientCertificateCredentials, _settings.UserLogin,
                           _settings.UserPassword, _settings.UserPasswordCharsCount, isSystem);
        }

        public void UpdateView(bool showUserLoginPasswordSettings)
        {
            m_layoutGroupCredSettings.Visibility = showUserLoginPasswordSettings
                                                     ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always
                                                     : DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
        }

        /// <summary>
        /// The credential group is hidden when MainServer equals Guid.Empty formatted with "D", and
        /// shown otherwise.
        /// </summary>
        public void SetServerInfo(DRAMEVAN.Reporting.Client.API.Misc.AppSettings.ConnectionSettings settings, bool isSystem)
        {
            _isPasswordChanged = false;

            _settings = settings;
            _server = null;
            m_layoutGroupCredSettings.Visibility = settings.MainServer == Guid.Empty.ToString("D")
                                                     ? DevExpress.XtraLayout.Utils.LayoutVisibility.Never
                                                     : DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
            _SetServerInfo(_settings.ServerAddress, _GetCurrentTransportTypeIndex(), _settings.ServerPort,
                           _settings.ClientCertificateCredentials, _settings.UserLogin,
                           _settings.UserPassword, _settings.UserPasswordCharsCount, isSystem);
        }

        /// <summary>
        /// The credential group is hidden for the server that is the current main one, and the
        /// system flag comes from the global ServerManager instead of a parameter.
        /// </summary>
        public void SetServerInfo(DRAMEVAN.Reporting.Client.DataSource.ServerSettings server, string currentMainServer)
        {
            _isPasswordChanged = false;

            _settings = null;
            _server = server;
            m_layoutGroupCredSettings.Visibility = _server.Guid == currentMainServer
                                                     ? DevExpress.XtraLayout.Utils.LayoutVisibility.Never
                                                     : DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
            _SetServerInfo(_server.ServerAddress, _server.CurrentTransportTypeIndex, _server.ServerPort,
                new DRAMEVAN.Reporting.Client.API.Misc.CryptoHelper.CertificateCredentials
                    (_server.UserCertificateIssuer, _server.UserCertificateSerial), server.UserLogin,
                server.UserPasswordHash, _server.UserPasswordCharsCount,
                Forms.MainForm.Global.ServerManager.IsServerSystem(_server.Guid));
        }

        /// <summary>
        /// Pushes values into the editors and always switches to the editable address box rather
        /// than the address button. The certificate is looked up locally from its credentials, and
        /// the list is bound once before the matching item is selected. The password box receives
        /// one asterisk per stored character when a hash exists; for example, a count of 6 gives
        /// "******". The reset-address button is visible only for system servers.
        /// </summary>
        void _SetServerInfo(string serverAddress, int transportType, decimal serverPort,
                            DRAMEVAN.Reporting.Client.API.Misc.CryptoHelper.CertificateCredentials clientCertCreds,
                            string userLogin, byte[] passwordHash, int userPasswordCharsCount, bool isSystem)
        {
            m_layoutServerAddressButton.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            m_layoutServerAddressTextBox.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
            EditorHelpers.SetTextEditValue(m_edtServerAddress, serverAddress);
            m_edtTransportType.SelectedIndex = transportType;
            m_edtServerPort.Value = serverPort;
            m_btnServerAddress.Text = serverAddress;

            X509Certificate2 cert = DRAMEVAN.Reporting.Client.API.Misc.CryptoHelper.GetLocalCertificate(clientCertCreds);

            m_edtClientCertificate.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;

            if (cert != null)
            {
                // Бинд на лукап
                m_edtClientCertificate.Text = cert.Subject;

                // Биндим лукап только первый раз
                if (m_edtClientCertificate.Properties.DataSource == null)
                    _InitCertificatesList();

                // EditValue gets the bound list item for the found certificate, or a new wrapper
                // when the list does not contain it.
                var items = m_edtClientCertificate.Properties.DataSource as CertificateListItem[];
                // The match is made by thumbprint. If the data source is not a CertificateListItem
                // array, items is null and the new wrapper is used instead.
                m_edtClientCertificate.EditValue = items?.FirstOrDefault(i => i.Cert.Thumbprint == cert.Thumbprint)
                                                   ?? new CertificateListItem(cert);
            }
            else
            {
                m_edtClientCertificate.EditValue = null;
            }

            EditorHelpers.SetTextEditValue(m_edtUserLogin, userLogin);
            EditorHelpers.SetTextEditValue(m_edtUserPassword, passwordHash != null ? new string('*', userPasswordCharsCount) : String.Empty);

            PrevUserCertSelected = clientCertCreds;

            m_edtServerAddress.Properties.Buttons[0].Visible = isSystem;
        }

        /// <summary>
        /// For settings, the edited value goes through EditorHelpers.OnEditorValidated into the
        /// field by reference. For a server object, the raw Text is copied directly.
        /// </summary>
        void m_edtServerAddress_Validated(object sender, EventArgs e)
        {
            if (_settings != null)
            {
                EditorHelpers.OnEditorValidated(m_edtServerAddress, ref _settings.ServerAddress);
            }
            else if (_server != null)
            {
                _server.ServerAddress = m_edtServerAddress.Text;
            }
        }

        void m_edtServerPort_Validated(object sender, EventArgs e)
        {
            if (_settings != null)
            {
                EditorHelpers.OnEditorValidated(m_edtServerPort, ref _settings.ServerPort);
            }
            else if (_server != null)
            {
                _server.ServerPort = m_edtServerPort.Value;
            }
        }

        /// <summary>
        /// The popup is cancelled when the list cannot be loaded. Its width follows the editor's
        /// preferred width and its height comes from CalcBestHeight, capped at 300.
        /// </summary>
        private void m_edtClientCertificate_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = !_InitCertificatesList();
            m_edtClientCertificate.Properties.PopupFormSize = new Size(m_edtClientCertificate.PreferredSize.Width, CalcBestHeight());
        }

        /// <summary>
        /// Measures the rows the grid needs inside a rectangle 300 pixels high and caps the result
        /// at 300. It returns 0 when the view info is not a GridViewInfo.
        /// </summary>
        int CalcBestHeight()
        {
            var vi = m_edtClientCertificate.Properties.View.GetViewInfo() as GridViewInfo;
            if (vi != null)
            {
                var rect = new Rectangle(0, 0, m_edtClientCertificate.Properties.View.GridControl.Width, 300);
                var h = vi.CalcRealViewHeight(rect, true);
                if (h > 300)
                    h = 300;
                return h;
            }
            return 0;
        }

        /// <summary>
        /// With no selected row, the settings target gets credentials built from empty strings and
        /// false, and the server target gets null issuer and serial. With a selection, the issuer's
        /// raw DER bytes and GetSerialNumber are stored; GetSerialNumber returns bytes in
        /// little-endian order, unlike the SerialNumber hex string.
        /// </summary>
        void m_edtClientCertificate_Validated(object sender, EventArgs e)
        {
            var certItm = m_edtClientCertificate.GetSelectedDataRow() as CertificateListItem;
            if (certItm == null)
            { // сертификат не выбран
                if (_settings != null)
                {
                    _settings.ClientCertificateCredentials = new DRAMEVAN.Reporting.Client.API.Misc.CryptoHelper.CertificateCredentials(String.Empty, String.Empty, false);
                }
                else if (_server != null)
                {
                    _server.UserCertificateIssuer = null;
                    _server.UserCertificateSerial = null;
                }
            }
            else
            { // выбран сертификат
                var cert = certItm.Cert;
                if (cert != null)
                {
                    if (_settings != null)
                    {
                        _settings.ClientCertificateCredentials = new DRAMEVAN.Reporting.Client.API.Misc.CryptoHelper.CertificateCredentials(cert.IssuerName.RawData, cert.GetSerialNumber());
                    }
                    else if (_server != null)
                    {
                        _server.UserCertificateIssuer = cert.IssuerName.RawData;
                        _server.UserCertificateSerial = cert.GetSerialNumber();
                    }
                }
            }
        }

        /// <summary>
        /// Trims surrounding spaces before storing. Here _server is checked first, so it receives
        /// the value when both targets are set.
        /// </summary>
        void m_edtUserLogin_Validated(object sender, EventArgs e)
        {
            if (_server == null && _settings != null)
            {
                _settings.UserLogin = m_edtUserLogin.Text.Trim();
            }
            else if (_server != null)
            {
                _server.UserLogin = m_edtUserLogin.Text.Trim();
            }
        }

        /// <summary>
        /// Stores only the length and the hash from Utils.GetStringHash, never the plain text. The
        /// length is what later rebuilds the asterisk placeholder.
        /// </summary>
        void m_edtUserPassword_Validated(object sender, EventArgs e)
        {
            if (!_isPasswordChanged)
                return;

            if (_server == null && _settings != null)
            {
                _settings.UserPasswordCharsCount = m_edtUserPassword.Text.Length;
                _settings.UserPassword = Utils.GetStringHash(m_edtUserPassword.Text);
            }
            else if (_server != null)
            {
                _server.UserPasswordCharsCount = m_edtUserPassword.Text.Length;
                _server.UserPasswordHash = Utils.GetStringHash(m_edtUserPassword.Text);
            }
        }

        /// <summary>
        /// Marking the spin as handled stops the editor from stepping the port, so the port changes
        /// only by typing or by a transport switch.
        /// </summary>
        private void m_edtServerPort_Spin(object sender, DevExpress.XtraEditors.Controls.SpinEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Returns true at once when a list is already bound and Ctrl is not held. Otherwise it
        /// queries local certificates and keeps those with a private key, or all of them while Ctrl
        /// is held. A list loaded with Ctrl stays bound for later popups until the next load. On an
        /// exception it shows an error and returns the earlier load state, so a first-time failure
        /// returns false and QueryPopUp cancels the popup.
        /// </summary>
        private bool _InitCertificatesList()
        {
            if (_isCertificatesLoaded && !_showAllCertificates)
                return true;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // BeginUpdate is paired with EndUpdate in the finally block, so the lookup leaves
                // update mode even when the query throws.
                m_edtClientCertificate.Properties.BeginUpdate();

                var certs = DRAMEVAN.Reporting.Client.API.Misc.CryptoHelper.GetLocalCertificatesObjects(String.Empty, true, DateTime.Now).Where(
                    cert => cert.HasPrivateKey || _showAllCertificates).Select(c => new CertificateListItem(c)).ToArray();

                m_edtClientCertificate.Properties.DataSource = certs;

                _isCertificatesLoaded = true;
            }
            catch (Exception ex)
            {
                MsgBox.ShowErrorBox(ParentForm, "Ошибка получения списка сертификатов.", ex);
            }
            finally
            {
                m_edtClientCertificate.Properties.EndUpdate();

                Cursor.Current = Cursors.Default;
            }

            return _isCertificatesLoaded;
        }

        /// <summary>
        /// Index 1 means TCP on port 9000, index 2 means the secured channel on port 443, and any
        /// other index means HTTP on port 80. The port is reset only when the mode actually
        /// changes, so choosing the current mode again keeps a custom port. For settings the two
        /// flags are kept mutually exclusive; for example, HTTP on port 8080 switched to index 2
        /// becomes UseSecuredChannel true, UseTcpTransport false and port 443.
        /// </summary>
        private void m_edtTransportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_settings != null)
            {
                if (m_edtTransportType.SelectedIndex == 1)
                {
                    if (!_settings.UseTcpTransport)
                    {
                        _settings.UseTcpTransport = true;
                        _settings.UseSecuredChannel = false;
                        _settings.ServerPort = 9000;
                        // The editor is updated as well, because m_edtServerPort_Validated would
                        // otherwise write the old editor value back on its next validation.
                        m_edtServerPort.Value = _settings.ServerPort;
                    }
                }
                else if (m_edtTransportType.SelectedIndex == 2)
                {
                    if (!_settings.UseSecuredChannel)
                    {
                        _settings.UseSecuredChannel = true;
                        _settings.UseTcpTransport = false;
                        _settings.ServerPort = 443;
                        m_edtServerPort.Value = _settings.ServerPort;
                    }
                }
                else
                {
                    // Соединение по протоколу HTTP
                    if (_settings.UseTcpTransport || _settings.UseSecuredChannel)
                    {
                        _settings.UseTcpTransport = false;
                        _settings.UseSecuredChannel = false;
                        _settings.ServerPort = 80;
                        m_edtServerPort.Value = _settings.ServerPort;
                    }
                }
            }
            else if (_server != null)
            {
                // A server object stores the index itself instead of two flags. The HTTP branch
                // resets only from index 1 or 2, so any other stored index keeps its port.
                if (m_edtTransportType.SelectedIndex == 1)
                {
                    if (_server.CurrentTransportTypeIndex != 1)
                    {
                        _server.CurrentTransportTypeIndex = 1;
                        _server.ServerPort = 9000m;
                        m_edtServerPort.Value = _server.ServerPort;
                    }
                }
                else if (m_edtTransportType.SelectedIndex == 2)
                {
                    if (_server.CurrentTransportTypeIndex != 2)
                    {
                        _server.CurrentTransportTypeIndex = 2;
                        _server.ServerPort = 443m;
                        m_edtServerPort.Value = _server.ServerPort;
                    }
                }
                else
                {
                    // Соединение по протоколу HTTP
                    if (_server.CurrentTransportTypeIndex == 1 || _server.CurrentTransportTypeIndex == 2)
                    {
                        _server.CurrentTransportTypeIndex = 0;
                        _server.ServerPort = 80m;
                        m_edtServerPort.Value = _server.ServerPort;
                    }
                }
            }
        }

        /// <summary>
        /// TCP wins when both flags are set. This requires _settings to be non-null and is called
        /// only on the settings paths.
        /// </summary>
        private int _GetCurrentTransportTypeIndex()
        {
            if (_settings.UseTcpTransport)
                return 1;
            if (_settings.UseSecuredChannel)
                return 2;
            return 0;
        }

        /// <summary>
        /// Any key press counts as a change, even one that leaves the text as it was.
        /// </summary>
        private void m_edtUserPassword_KeyDown(object sender, KeyEventArgs e)
        {
            _isPasswordChanged = true;
        }

        /// <summary>
        /// Blanks the field so the user types a whole new password instead of editing the
        /// asterisks, and clears the flag so that only later input counts as a change.
        /// </summary>
        private void m_edtUserPassword_Enter(object sender, EventArgs e)
        {
            _prevPassword = m_edtUserPassword.Text;
            m_edtUserPassword.Text = String.Empty;
            _isPasswordChanged = false;
        }

        /// <summary>
        /// Runs before Validated in the focus sequence, so what it restores decides whether
        /// Validated hashes anything. It acts only when bound to a server object.
        /// </summary>
        private void m_edtUserPassword_Leave(object sender, EventArgs e)
        {
            if (_server == null)
                return;

            if (!_isPasswordChanged)
            {
                m_edtUserPassword.Text = new string('*', _server.UserPasswordCharsCount);
                // Assigning Text raises TextChanged, which sets the flag; clearing it again keeps
                // Validated from hashing the asterisks.
                _isPasswordChanged = false;
            }
            else
            {
                // An emptied field after typing restores the earlier text and clears the flag, so
                // an empty string is not stored as the new password.
                if (m_edtUserPassword.Text == String.Empty)
                {
                    m_edtUserPassword.Text = _prevPassword;
                    _isPasswordChanged = false;
                }
            }
        }

        private void m_edtUserPassword_TextChanged(object sender, EventArgs e)
        {
            _isPasswordChanged = true;
        }

        /// <summary>
        /// Null or a non-list value shows the "no certificate" placeholder; otherwise the
        /// certificate subject is shown.
        /// </summary>
        private void m_edtClientCertificate_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            var cert = e.Value as CertificateListItem;
            e.DisplayText = cert == null ? "[Сертификат не выбран]" : cert.Cert.Subject;
        }

        private void m_edtClientCertificate_KeyDown(object sender, KeyEventArgs e)
        {
            // Holding Ctrl while opening the popup shows certificates without a private key as
            // well.
            if (e.Control)
                _showAllCertificates = true;
        }

        private void m_edtClientCertificate_KeyUp(object sender, KeyEventArgs e)
        {
            if (!e.Control)
                _showAllCertificates = false;
        }

        /// <summary>
        /// Switches from the read-only address button to the editable text box, but only after the
        /// user confirms the warning.
        /// </summary>
        private void m_btnServerAddress_Click(object sender, EventArgs e)
        {
            if (MsgBox.ShowYesNoConfirmBox(FindForm(), "Изменять данный адрес рекомендуется только опытным пользователям. Изменить?"))
            {
                m_layoutServerAddressButton.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                m_layoutServerAddressTextBox.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
            }
        }

        private void m_edtClientCertificate_Properties_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Button index 1 detaches the certificate. The cleared EditValue reaches the target
            // only when the editor's Validated handler runs.
            if (e.Button.Index == 1)
            { // Открепить сертификат
                m_edtClientCertificate.EditValue = null;
                m_edtClientCertificate.ClosePopup();
            }
        }

        private void m_edtServerAddress_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // After confirmation, restores the default address from the project resources into
            // both the text box and the button, and switches back to the button view.
            if (MsgBox.ShowYesNoConfirmBox(FindForm(), "Данная операция возвращает системный адрес сервера по умолчанию. Продолжить?"))
            {
                m_edtServerAddress.EditValue = DRAMEVAN.Reporting.Client.Desk.Properties.Resources.reporting_dramevan_ru;
                m_btnServerAddress.Text = DRAMEVAN.Reporting.Client.Desk.Properties.Resources.reporting_dramevan_ru;

                m_layoutServerAddressButton.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                m_layoutServerAddressTextBox.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            }
        }

        /// <summary>
        /// Wraps a certificate for the lookup grid, exposing its serial, subject, issuer and expiry
        /// as string properties. Expiry is formatted with the invariant culture so it does not
        /// depend on the user's locale. The implicit string conversion yields the FriendlyName, or
        /// null for a null item.
        /// </summary>
        private class CertificateListItem
        {
            private readonly X509Certificate2 _cert;

            public string SERIAL => _cert.SerialNumber;
            public string OWNER => _cert.Subject;
            public string ISSUER => _cert.Issuer;
            public string LASTDATE => _cert.NotAfter.ToString(System.Globalization.CultureInfo.InvariantCulture);

            public X509Certificate2 Cert => _cert;

            public CertificateListItem(X509Certificate2 cert) { _cert = cert; }

            public override string ToString() => _cert != null ? _cert.Subject : "";

            public static implicit operator string(CertificateListItem item) => item?.Cert.FriendlyName;
        }
    }
}
