/*
 * Edits one server connection: address, transport type, port, server and client certificates, and
 * a login with password. It is bound either to an AppSettings.ConnectionSettings or to a
 * ServerSettings object; each SetServerInfo overload sets one of them and clears the other, and
 * _SetServerInfo copies the values into the editors. As the user works, the Validated and
 * SelectedIndexChanged handlers write the edits back to whichever object is bound, with the
 * settings object checked first. The client certificate list is built from the local store on the
 * first drop-down, and a last entry lets the user import a certificate file. The stored password
 * never reaches the editor; asterisks of the stored length stand in for it, and only a typed
 * change is hashed back.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Crypto;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DRAMEVAN.Reporting.Client.CommonData.Controls
{
    public partial class ServerControl : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Wraps a CCertificate so the combo shows its Name through ToString, while SelectedItem
        /// still carries the certificate for its serial number.
        /// </summary>
        private class CertificateComboItem
        {
            private CCertificate _cert;

            public CCertificate Cert
            { 
                get { return _cert; } 
            }

            public CertificateComboItem(CCertificate cert)
            {
                _cert = cert;
            }

            public override string ToString()
            {
                return _cert != null ? _cert.Name : "";
            }
            /// <summary>
            /// Lets SelectedIndexChanged read a selected certificate item straight into a string,
            /// which then holds the certificate name; a null item gives null.
            /// </summary>
            public static implicit operator string(CertificateComboItem item)
            {
                return (item == null) ? null : item.Cert.Name;
            }
        }

        /// <summary>
        /// Text of the last combo entry. Selecting it opens a file dialog instead of choosing a
        /// certificate, and it is matched by string value.
        /// </summary>
        const string _selectCertFileString = "Загрузить сертификат из файла ...";

        /// <summary>
        /// Password editor text saved on Enter, normally the asterisk placeholder, so Leave can put
        /// it back if the user clears the field.
        /// </summary>
        string _prevPassword = string.Empty;

        // Текущее состояние редактора с сертификатом пользователя
        string _prevUserCertSelected = string.Empty;

        /// <summary>
        /// Set once the combo list is built. It is reset after a certificate import to force a
        /// rebuild, and stays false after a failed load so the next drop-down tries again.
        /// </summary>
        bool _isCertificatesLoaded = false;

        /// <summary>
        /// Becomes true on any key press or text change in the password editor. Validated stores a
        /// new hash only while it is true.
        /// </summary>
        bool _isPasswordChanged = false;

        /// <summary>
        /// Bound connection settings. While this is not null, most handlers write here before
        /// considering _server.
        /// </summary>
        private AppSettings.ConnectionSettings _settings;

        /// <summary>
        /// Bound server entry. It is used when _settings is null, or on its own by the login and
        /// password handlers.
        /// </summary>
        private ServerSettings _server;

        public ServerControl()
        {
            InitializeComponent();
        }

        #region Load/Update sources

        /// <summary>
        /// Binds settings without clearing _server and without changing the credentials group. The
        /// transport index comes from the settings flags, so _settings must be assigned before that
        /// call.
        /// </summary>
        public void Init(AppSettings.ConnectionSettings settings)
        {
            _settings = settings;
            _SetServerInfo(_settings.ServerAddress, _GetCurrentTransportTypeIndex(), _settings.ServerPort, _settings.ServerCertificateDN,
                _settings.ClientCertificateDN, _settings.UserLogin, _settings.UserPassword, _settings.UserPasswordCharsCount);
        }

        /// <summary>
        /// Shows or hides the login and password group; the values stored in it are left as they
        /// are.
        /// </summary>
        public void UpdateView(bool showUserLoginPasswordSettings)
        {
            m_layoutGroupCredSettings.Visibility = showUserLoginPasswordSettings ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always : DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
        }

        /// <summary>
        /// Hides the credentials when MainServer is the empty Guid in "D" form,
        /// "00000000-0000-0000-0000-000000000000". Clearing _server makes every handler write to
        /// the settings object.
        /// </summary>
        public void SetServerInfo(AppSettings.ConnectionSettings settings)
        {
            _isPasswordChanged = false;

            _settings = settings;
            _server = null;

            m_layoutGroupCredSettings.Visibility = (settings.MainServer == Guid.Empty.ToString("D")) ? 
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Never : 
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Always;

            _SetServerInfo(_settings.ServerAddress, _GetCurrentTransportTypeIndex(), _settings.ServerPort, _settings.ServerCertificateDN,
                _settings.ClientCertificateDN, _settings.UserLogin, _settings.UserPassword, _settings.UserPasswordCharsCount);
        }
        /// <summary>
        /// Credentials stay hidden when this server is the current main server. Clearing _settings
        /// before _SetServerInfo means the transport handler it triggers sees only _server.
        /// </summary>
        public void SetServerInfo(ServerSettings server, string currentMainServer)
        {
            _isPasswordChanged = false;

            _settings = null;
            _server = server;

            m_layoutGroupCredSettings.Visibility = (_server.Guid == currentMainServer) ? 
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Never : 
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Always;

            _SetServerInfo(_server.ServerAddress, _server.CurrentTransportTypeIndex, _server.ServerPort,
                _server.ServerCertificate, _server.UserCertificate, server.UserLogin, server.UserPasswordHash, _server.UserPasswordCharsCount);
        }

        /// <summary>
        /// Transport is set before the port, so the stored port written next is what remains shown.
        /// A non-null hash is shown as asterisks, for example a count of 6 gives "******"; a null
        /// hash leaves the editor empty.
        /// </summary>
        private void _SetServerInfo(string serverAddress, int transportType, decimal serverPort,
                string serverCertDN, string clientCertDN, string userLogin, byte[] passwordHash, int userPasswordCharsCount)
        {
            EditorHelpers.SetTextEditValue(m_edtServerAddress, serverAddress);
            m_edtTransportType.SelectedIndex = transportType;
            m_edtServerPort.Value = serverPort;
            // An empty DN shows placeholder text instead; the designer keeps this editor disabled.
            EditorHelpers.SetTextEditValue(m_edtServerCertificate, string.IsNullOrEmpty(serverCertDN) ? "(будет установлен при первом входе)" : serverCertDN);
            EditorHelpers.SetTextEditValue(m_edtClientCertificate, clientCertDN);

            //Имя пользователя:
            EditorHelpers.SetTextEditValue(m_edtUserLogin, userLogin);
            //Пароль:
            if (passwordHash != null)
                EditorHelpers.SetTextEditValue(m_edtUserPassword, new string('*', userPasswordCharsCount));
            else
                EditorHelpers.SetTextEditValue(m_edtUserPassword, string.Empty);
            
            // Remembers the loaded DN so a cancelled or failed import can restore it.
            _prevUserCertSelected = clientCertDN;
        }

        #endregion

        #region Events handling

        /// <summary>
        /// The settings field is passed by reference to the shared helper, while the server entry
        /// simply takes the editor text.
        /// </summary>
        private void m_edtServerAddress_Validated(object sender, EventArgs e)
        {
            if (_settings != null)
                EditorHelpers.OnEditorValidated(m_edtServerAddress, ref _settings.ServerAddress);
            else if (_server != null)
                _server.ServerAddress = m_edtServerAddress.Text;
        }

        private void m_edtServerPort_Validated(object sender, EventArgs e)
        {
            if (_settings != null)
                EditorHelpers.OnEditorValidated(m_edtServerPort, ref _settings.ServerPort);
            else if (_server != null)
                _server.ServerPort = m_edtServerPort.Value;
        }

        private void m_edtServerCertificate_QueryPopUp(object sender, CancelEventArgs e)
        {
            _InitCertificatesList();
        }
        /// <summary>
        /// Cancelling when the list failed to load keeps an empty drop-down from opening; the error
        /// was already shown.
        /// </summary>
        private void m_edtClientCertificate_QueryPopUp(object sender, CancelEventArgs e)
        {
            e.Cancel = !_InitCertificatesList();
        }

        /// <summary>
        /// Stores the trimmed text as the server certificate DN of the bound target.
        /// </summary>
        private void m_edtServerCertificate_Validated(object sender, EventArgs e)
        {
            CertificateComboItem selectedItem = m_edtClientCertificate.SelectedItem as CertificateComboItem;
            if (_settings != null)
            {
                _settings.ServerCertificateDN = m_edtServerCertificate.Text.Trim();
                if (selectedItem != null)
                    _settings.ClientCertificateSerial = selectedItem.Cert.SerialNumber;
            }
            else if (_server != null)
            {
                _server.ServerCertificate = m_edtServerCertificate.Text.Trim();
                if (selectedItem != null)
                    _settings.ClientCertificateSerial = selectedItem.Cert.SerialNumber;
            }

        }
        /// <summary>
        /// Stores the trimmed DN text. The serial is updated only when a real certificate item is
        /// selected, so typed text or the import entry leaves the previous serial in place.
        /// </summary>
        private void m_edtClientCertificate_Validated(object sender, EventArgs e)
        {
            CertificateComboItem selectedItem = m_edtClientCertificate.SelectedItem as CertificateComboItem;
            if (_settings != null)
            {
                _settings.ClientCertificateDN = m_edtClientCertificate.Text.Trim();
                if (selectedItem != null)
                    _settings.ClientCertificateSerial = selectedItem.Cert.SerialNumber;
            }
            else if (_server != null)
            {
                _server.UserCertificate = m_edtClientCertificate.Text.Trim();
                if (selectedItem != null)
                    _server.UserCertificateSerial = selectedItem.Cert.SerialNumber;
            }
        }

        /// <summary>
        /// The settings object receives the login only when no server is bound.
        /// </summary>
        private void m_edtUserLogin_Validated(object sender, EventArgs e)
        {
            if (_server == null && _settings != null)
                _settings.UserLogin = m_edtUserLogin.Text.Trim();
            else
                _server.UserLogin = m_edtUserLogin.Text.Trim();
        }
        /// <summary>
        /// Because Leave resets the flag after restoring the asterisks, the placeholder is not
        /// hashed here. For example, typing "abc" stores a count of 3 and the hash of "abc".
        /// </summary>
        private void m_edtUserPassword_Validated(object sender, EventArgs e)
        {
            if (!_isPasswordChanged)
                return;

            if (_server == null && _settings != null)
            {
                _settings.UserPasswordCharsCount = m_edtUserPassword.Text.Length;
                _settings.UserPassword = Utils.GetStringHash(m_edtUserPassword.Text);
            }
            else
            {
                _server.UserPasswordCharsCount = m_edtUserPassword.Text.Length;
                _server.UserPasswordHash = Utils.GetStringHash(m_edtUserPassword.Text);
            }
        }

        /// <summary>
        /// Marks each spin as handled, so spin actions do not step the port value.
        /// </summary>
        private void m_edtServerPort_Spin(object sender, SpinEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        #region Helpers
        
        /// <summary>
        /// Returns true at once if the list is already built. Otherwise it rebuilds the list as
        /// every local certificate, wrapped, followed by the import entry. An exception shows an
        /// error and returns false with the flag still unset. The finally block ends the update
        /// batch and restores the cursor on both paths.
        /// </summary>
        private bool _InitCertificatesList()
        {
            if (_isCertificatesLoaded)
                return true;

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                m_edtClientCertificate.Properties.Items.BeginUpdate();
                m_edtClientCertificate.Properties.Items.Clear();

                foreach (CCertificate certificate in CryptoHelper.GetLocalCertificatesObjects(string.Empty, true))
                {
                    m_edtClientCertificate.Properties.Items.Add(new CertificateComboItem(certificate));
                }

                m_edtClientCertificate.Properties.Items.Add(_selectCertFileString);

                _isCertificatesLoaded = true;
                // Returning from inside try still runs the finally block below.
                return _isCertificatesLoaded;
            }
            catch (Exception exc)
            {
                MsgBox.ShowErrorBox(this.ParentForm, "Ошибка получения списка сертификатов.", exc);
            }
            finally
            {
                m_edtClientCertificate.Properties.Items.EndUpdate();
                Cursor.Current = Cursors.Default;
            }
            return _isCertificatesLoaded;
        }

        /// <summary>
        /// Reduces the selection to a string, which is either a certificate name through the
        /// implicit operator or the import entry. Index -1, or an item of another kind, clears the
        /// remembered selection.
        /// </summary>
        private void m_edtClientCertificate_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = m_edtClientCertificate.SelectedIndex;
            string item = index >= 0 ? m_edtClientCertificate.Properties.Items[index] as CertificateComboItem : null;
            if (item == null)
            {
                item = index >= 0 ? m_edtClientCertificate.Properties.Items[index] as string : null;
                if (item == null)
                {
                    _prevUserCertSelected = string.Empty;
                    return;
                }
            }

            if (item == _selectCertFileString)
            {
                // A null result (cancelled, empty file or error) puts the previous selection back.
                byte[] certData = _OpenCertFile();
                if (certData == null)
                    EditorHelpers.SetTextEditValue(m_edtClientCertificate, _prevUserCertSelected);
                else
                {
                    // The certificate is added to the "MY" store; a null result means it was not
                    // added.
                    CCertificate certificate = CryptoHelper.AddCertificate(certData,
                        "Сертификат для работы с системой EVMEBEX - Мониторинг", "MY");
                    if (certificate == null)
                    {
                        MsgBox.ShowErrorBox(this, "Сертификат не добавлен, укажите другой файл сертификата");
                        EditorHelpers.SetTextEditValue(m_edtClientCertificate, _prevUserCertSelected);
                        return;
                    }

                    // Forces a full rebuild so the new certificate appears as an item before it is
                    // selected by name.
                    _isCertificatesLoaded = false;
                    _InitCertificatesList();

                    EditorHelpers.SetTextEditValue(m_edtClientCertificate, certificate.Name);

                    _prevUserCertSelected = certificate.Name;
                    return;
                }
            }

            // Only a real certificate name is remembered. After a cancelled import, control
            // reaches this point holding the import entry, which is skipped.
            if (item != _selectCertFileString)
                _prevUserCertSelected = item;
        }

        /// <summary>
        /// Indices follow the designer items: 0 HTTP, 1 TCP/IP, 2 secured channel. The port is
        /// reset only when the transport actually differs from the stored one, so reselecting the
        /// same type keeps a custom port. For example, going from HTTP on port 8080 to TCP gives
        /// 9000, and going back gives 80, not 8080. The port is written to the bound object
        /// directly because setting the editor value does not raise its Validated.
        /// </summary>
        private void m_edtTransportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_settings != null)
            {
                // Settings hold the transport as two flags that are kept exclusive, and both false
                // means HTTP.
                if (m_edtTransportType.SelectedIndex == 1)
                {
                    // Если до переключения был http/https или ssl
                    if (!_settings.UseTcpTransport)
                    {
                        _settings.UseTcpTransport = true;
                        _settings.UseSecuredChannel = false;

                        _settings.ServerPort = 9000;
                        m_edtServerPort.Value = _settings.ServerPort;
                    }
                }
                else if (m_edtTransportType.SelectedIndex == 2)
                {
                    // Если до переключения был http/https или tcp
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
                    // Если обратно был переключен tcp или ssl на http/https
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
                // A server entry holds the transport as the same index the combo uses.
                if (m_edtTransportType.SelectedIndex == 1)
                {
                    // Если до переключения был http/https или ssl
                    if (_server.CurrentTransportTypeIndex != 1)
                    {
                        _server.CurrentTransportTypeIndex = 1;
                        _server.ServerPort = 9000;
                        m_edtServerPort.Value = _server.ServerPort;
                    }
                }
                else if (m_edtTransportType.SelectedIndex == 2)
                {
                    // Если до переключения был http/https или tcp
                    if (_server.CurrentTransportTypeIndex != 2)
                    {
                        _server.CurrentTransportTypeIndex = 2;
                        _server.ServerPort = 443;
                        m_edtServerPort.Value = _server.ServerPort;
                    }
                }
                else
                {
                    // Если обратно был переключен tcp или ssl на http/https
                    if (_server.CurrentTransportTypeIndex == 1 || _server.CurrentTransportTypeIndex == 2)
                    {
                        _server.CurrentTransportTypeIndex = 0;
                        _server.ServerPort = 80;
                        m_edtServerPort.Value = _server.ServerPort;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the file bytes, or null on cancel, an empty file or an exception. The whole file
        /// is read in one Read call into a buffer sized by the stream Length.
        /// </summary>
        private byte[] _OpenCertFile()
        {
            byte[] certData = null;
            try
            {
                using (OpenFileDialog fileDlg = new OpenFileDialog())
                {
                    fileDlg.Filter = "Файлы сертификатов (*.cer; *.crt)|*.cer;*.crt|Все файлы (*.*)|*.*";
                    fileDlg.FilterIndex = 0;
                    fileDlg.Multiselect = false;
                    fileDlg.RestoreDirectory = true;
                    fileDlg.CheckFileExists = true;
                    fileDlg.CheckPathExists = true;

                    if (fileDlg.ShowDialog() == DialogResult.OK)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        using (Stream fileStream = fileDlg.OpenFile())
                        {
                            if (fileStream != null)
                            {
                                byte[] buffer = new byte[fileStream.Length];
                                int bytesRead = fileStream.Read(buffer, 0, (int)fileStream.Length);

                                if (bytesRead > 0)
                                    certData = buffer;
                                else
                                    MsgBox.ShowErrorBox(this, "Выбран файл нулевой длины.");
                            }
                        }

                        Cursor.Current = Cursors.Default;
                    }
                }
            }
            catch (Exception exc)
            {
                MsgBox.ShowErrorBox(this, "Ошибка при выборе файла.", exc);
            }

            // Any empty buffer also becomes null, so callers test only for null.
            if (certData != null && certData.Length > 0)
                return certData;

            return null;
        }

        /// <summary>
        /// The TCP flag is tested first, so if both flags were set the result is 1.
        /// </summary>
        private int _GetCurrentTransportTypeIndex()
        {
            if (_settings.UseTcpTransport)
                return 1;
            else if (_settings.UseSecuredChannel)
                return 2;
            else
                return 0;
        }

        #endregion

        /// <summary>
        /// Any key press counts as a change, even one that leaves the text as it was, such as an
        /// arrow key.
        /// </summary>
        private void m_edtUserPassword_KeyDown(object sender, KeyEventArgs e)
        {
            _isPasswordChanged = true;
        }

        /// <summary>
        /// Clears the placeholder so the user types a new password from an empty field.
        /// </summary>
        private void m_edtUserPassword_Enter(object sender, EventArgs e)
        {
            _prevPassword = m_edtUserPassword.Text;
            // Raises TextChanged; clearing is no edit, so the changed flag is reset after it.
            m_edtUserPassword.Text = string.Empty;
            _isPasswordChanged = false;
        }
        /// <summary>
        /// Runs only for a bound server; with settings alone, the editor is left as the user left
        /// it. With no typing the stored-length asterisks come back, and a field typed in and then
        /// emptied gets the saved text back. In both cases the flag is reset afterwards because
        /// setting Text raises TextChanged, so Validated, which follows Leave, stores nothing.
        /// </summary>
        private void m_edtUserPassword_Leave(object sender, EventArgs e)
        {
            if (_server == null)
                return;
            if (!_isPasswordChanged)
            {
                m_edtUserPassword.Text = new string('*', _server.UserPasswordCharsCount);
                _isPasswordChanged = false;
            }
            else
            {
                if (m_edtUserPassword.Text == string.Empty)
                {
                    m_edtUserPassword.Text = _prevPassword;
                    _isPasswordChanged = false;
                }
            }
        }

        /// <summary>
        /// Any text change, including one made by code, sets the flag; the code that sets Text
        /// resets it afterwards where needed.
        /// </summary>
        private void m_edtUserPassword_TextChanged(object sender, EventArgs e)
        {
            _isPasswordChanged = true;
        }
    }
}
