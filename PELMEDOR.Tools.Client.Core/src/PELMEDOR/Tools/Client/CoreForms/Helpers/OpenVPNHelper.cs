/*
 * Brings up an OpenVPN connection by running openvpn through cmd.exe with a named config under
 * Program Files. It then polls until the process output reports completed initialization, or until
 * a timeout. The output handler runs on another thread and shares state with the polling loop
 * through a static flag. Output lines are also gathered in ConnectionLog. Only one started process
 * is tracked at a time, and Stop kills and disposes it; Start calls Stop itself when connecting
 * fails.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    public static class OpenVPNHelper
    {
        /// <summary>
        /// Volatile because the output handler writes it on another thread while the loop in Start
        /// reads it.
        /// </summary>
        private static volatile bool _openVPNConnected;
        private static Process _openVPNProcess;
        /// <summary>
        /// This class only appends to the log and never clears it.
        /// </summary>
        public static volatile string ConnectionLog;

        private const int DEFAULT_TIMEOUT_SEC = 60;
        private const int DEFAULT_WAIT_FOR_EXIT_TIMEOUT_MSEC = 10000;

        private static string _ProgramFilesx86()
        {
            // A 64-bit process, or a 32-bit process under WOW64 where PROCESSOR_ARCHITEW6432 is
            // set, reads the x86 Program Files variable.
            if (8 == IntPtr.Size || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            return Environment.GetEnvironmentVariable("ProgramFiles");
        }
        /// <summary>
        ///     Запуск OpenVPN
        /// </summary>
        /// <param name="vpnCertName">имя сертификата. Конфиг должен быть в config\имя сертификата.ovpn</param>
        /// <param name="timeoutSeconds">Таймаут на установку VPN соединения</param>
        public static void Start(string vpnCertName, int timeoutSeconds = DEFAULT_TIMEOUT_SEC)
        {
            #region Safe Execution

            try
            {

                #endregion Safe Execution

                // The check sees any process named openvpn on the machine, not only one started
                // here. In that case Start returns without waiting for a connection.
                if (_IsStarted())
                {
                    ConnectionLog += "OpenVPN уже запущен";
                    return;
                }
                _openVPNConnected = false;
                _openVPNProcess = new Process();


                // These settings are handed to Process.Start, and the Process object it returns is
                // the one that gets stored.
                var processStartInfo = _openVPNProcess.StartInfo;
                processStartInfo.WorkingDirectory = string.Format("{0}\\openvpn\\config", _ProgramFilesx86());
                processStartInfo.FileName = "cmd.exe";
                // Quotes are stripped from the name so it stays inside the quoted config path;
                // null becomes an empty name.
                processStartInfo.Arguments = string.Format("/C openvpn --config \"{0}\\openvpn\\config\\{1}.ovpn\"", _ProgramFilesx86(), (vpnCertName ?? string.Empty).Replace("\"", string.Empty));
                // Shell execution must be off for standard output to be redirected.
                processStartInfo.UseShellExecute = false;
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;


                _openVPNProcess = Process.Start(processStartInfo);
                _openVPNProcess.BeginOutputReadLine();
                _openVPNProcess.EnableRaisingEvents = true;
                _openVPNProcess.OutputDataReceived += openVPNProcess_OutputDataReceived;
                var start = DateTime.Now;
                // Polls every 100 ms. With the default of 60, the timeout exception is thrown once
                // just over 60 seconds have passed since start.
                while (!_openVPNConnected)
                {
                    if (DateTime.Now.AddSeconds(-timeoutSeconds) > start)
                        throw new VPNTimeoutException();
                    Thread.Sleep(100);
                }

                #region Safe Execution

            }
            catch (VPNTimeoutException)
            {
                // The process is killed before the exception propagates. Timeouts are rethrown as
                // they are, while other errors are wrapped.
                Stop();
                throw;
            }
            catch (Exception ex)
            {
                Stop();
                throw new Exception("Ошибка при подключении к VPN", ex);
            }

            #endregion Safe Execution
        }


        /// <summary>
        ///     Остановка OpenVPN
        /// </summary>
        public static void Stop()
        {
            try
            {

                if (_openVPNProcess != null && !_openVPNProcess.HasExited)
                {
                    _openVPNProcess.Kill();
                    // Kill does not wait for the process to end, so this waits up to 10 seconds
                    // for it to exit.
                    _openVPNProcess.WaitForExit(DEFAULT_WAIT_FOR_EXIT_TIMEOUT_MSEC);
                }

            }
            catch (Exception)
            {
                // Even when Kill fails, the finally block still disposes the process and clears
                // the field.
                return;
            }
            finally
            {
                if (_openVPNProcess != null)
                {
                    _openVPNProcess.Dispose();
                    _openVPNProcess = null;
                }
            }

        }

        /// <summary>
        ///     OpenVPN запущен?
        /// </summary>
        /// <returns></returns>
        private static bool _IsStarted()
        {
            // Matches by process name only.
            var openVpnGuiProcesses = Process.GetProcessesByName("openvpn");
            return openVpnGuiProcesses.Length > 0;


        }

        /// <summary>
        ///     Обработка вывода OpenVPN
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void openVPNProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Null data marks the end of the output stream.
            if (e.Data == null) return;
            ConnectionLog += string.Format("{0}{1}", e.Data, Environment.NewLine);
            // The completion phrase is matched case-insensitively, but the "with errors" check is
            // case-sensitive.
            if (e.Data.ToLower().Contains("initialization sequence completed") && !e.Data.Contains("with errors"))
            {
                _openVPNConnected = true;
            }
        }

        /// <summary>
        /// Start catches this type apart from other exceptions, so the fixed message reaches the
        /// caller unwrapped.
        /// </summary>
        public class VPNTimeoutException : Exception
        {
            public override string Message
            {
                get { return "Превышен таймаут подключения к VPN"; }
            }
        }
    }
}
