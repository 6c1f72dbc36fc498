using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PELMEDOR.Tools.Common.Core.Helpers;
using System.Security.AccessControl;
using System.Security.Principal;

namespace PELMEDOR.Tools.Client.Core.Helpers
{
    /// <summary>
    /// Вспомогательный класс, который помогает проверить наличие обновлений
    /// и отработать их.
    /// </summary>
    public static class UpdateHelper
    {

        // 1. Запуск Updater.exe из текущей директории в папку для обновления клиентского приложения.
        // 2. Работа локального Updater'а. Поиск новых обновлений с сервера.
        // При необходимости - обновление клиентского приложения.
        // 3. Запуск клиентского приложения после завершения обновления.


        /// <summary>
        /// Имя исполняемого файла модуля Updater без расширения . exe
        /// </summary>
        private const string UpdaterExecutableNameWithoutExtension = @"PELMEDOR.Tools.Client.Updater";


        private static string _login = String.Empty;
        private static byte[] _passwordHash;


        public static void LaunchUpdater(string remoteConnectionSettingsName, string login, byte[] passwordHash)
        {
            if (login != null)
            {
                _login = login;
            }
            if (passwordHash != null)
            {
                _passwordHash = passwordHash;
            }

            // Специальная папка для общих приложений
            var appDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // Получим информацию о текущей сборке
            var assemblyInfo = RenmenoAssemblyInfo.EntryAssembly;

            // Получим имя выполняемого файла сборки без расширения . exe
            var assemblyName = Path.GetFileNameWithoutExtension(assemblyInfo.Assembly.Location);

            // На основе имени сборки получим структуру папок
            var updatesFilePath = string.Format(@"{0}\{1}\Updates", appDataFolderPath, assemblyName.Replace('.', '\\'));

            // Таким образом, путь к папке для файлов обновления и запуска Updater'а будет выглядеть так:
            // C:\ProgramData\PELMEDOR.Tools\Client.Entry\Updates

            // Сформируем путь до работающего Updater'а
            var runningUpdaterPath = string.Format(@"{0}\{1}.exe", updatesFilePath, UpdaterExecutableNameWithoutExtension);

            // Проверим запущен ли в данный момент Updater. Если запущен - попробуем отобразить его окно и выйдем,
            // чтобы не отправлять запись в лог о попытке запуска нового процесса.
            if (_IsUpdaterRunning(runningUpdaterPath)) return;

            if (!Directory.Exists(updatesFilePath))
            {
                Directory.CreateDirectory(updatesFilePath);
                _CheckUsersGroupPermissions(updatesFilePath);
            }

            // Папка запущенного приложения
            var runningAppDirectory = Path.GetDirectoryName(assemblyInfo.Assembly.Location);
            _CheckUsersGroupPermissions(runningAppDirectory);

            // Имя файла запущенного приложения
            var runningUpdaterFilePath = runningAppDirectory + @"\PELMEDOR.Tools.Client.Updater.exe";

            // Если в текущей папке файла обновления нет, то наверняка есть проблемы с установкой клиента и выходим.
            if (!File.Exists(runningUpdaterFilePath))
            {
                throw new FileNotFoundException(
                    "Не найден файл PELMEDOR.Tools.Client.Updater.exe.\nПовторная установка приложения может решить эту проблему.");
            }

            // Ищем запускаемое приложение в папке для его обновления
            // Если его не существует или хеш отличается, то копируем в папку для обновления все файлы
            // для запуска из папки с обновлением
            var replaceRunningUpdater = false;
            if (File.Exists(runningUpdaterPath))
            {
                var srcHash = Hashing.GetHash(File.ReadAllBytes(runningUpdaterFilePath));
                var dstHash = Hashing.GetHash(File.ReadAllBytes(runningUpdaterPath));
                replaceRunningUpdater = !Hashing.CompareHashes(srcHash, dstHash);
            }

            if (!File.Exists(runningUpdaterPath) || replaceRunningUpdater)
            {
                var fileList = new[]
                    {
                        "PELMEDOR.Tools.Client.Updater.exe",
                        "ICSharpCode.SharpZipLib.dll",
                        "PELMEDOR.Tools.Common.DataSource.dll",
                        "log4net.dll",
                        "PELMEDOR.Tools.Client.Updater.exe.config",
                        "PELMEDOR.Tools.Client.DataSource.dll",
                        "PELMEDOR.Tools.Server.Core.Service.dll",
                        "PELMEDOR.Tools.Common.Core.dll"
                    };

                foreach (var file in fileList)
                {
                    if (File.Exists(String.Format(@"{0}\{1}", runningAppDirectory, file)))
                        File.Copy(String.Format(@"{0}\{1}", runningAppDirectory, file),
                                  String.Format(@"{0}\{1}", updatesFilePath, file),
                                  true);
                }
                // Так как в папку выполнения приложения скопировался Updater.exe.config c актуальной информацией
                // о версии обновления, то при отсутствии загрузки обновлений с сервера, будет произведён запуск
                // старого клиентского приложения. Для решения проблемы изменим номер актуальной версии в копии 
                // этого файла.
                // Проверяем не создалась ли папка DefaultConfig

                if (!Directory.Exists(updatesFilePath + @"\DefaultConfig"))
                {
                    Directory.CreateDirectory(updatesFilePath + @"\DefaultConfig");
                }
                File.Copy(runningAppDirectory + @"\DefaultConfig\PELMEDOR.Tools.Client.DefaultBehaviors.xml",
                          updatesFilePath + @"\DefaultConfig\PELMEDOR.Tools.Client.DefaultBehaviors.xml",
                          true);
                File.Copy(runningAppDirectory + @"\DefaultConfig\PELMEDOR.Tools.Client.DefaultBindings.xml",
                          updatesFilePath + @"\DefaultConfig\PELMEDOR.Tools.Client.DefaultBindings.xml",
                          true);
                File.Copy(
                    runningAppDirectory + @"\DefaultConfig\PELMEDOR.Tools.Client.DefaultClient.xml",
                    updatesFilePath + @"\DefaultConfig\PELMEDOR.Tools.Client.DefaultClient.xml",
                    true);
                
            }

            // Строка аргументов для запуска Updater'а. /l - логин пользователя, /p - путь для запуска приложения
            using (var p = new Process())
            {
                p.StartInfo.FileName = runningUpdaterPath;
                p.StartInfo.WorkingDirectory = Path.GetDirectoryName(runningUpdaterPath);
                p.StartInfo.Arguments = "/l:" + _login;
                p.StartInfo.Arguments += " /h:" + Hashing.HashToString(_passwordHash);
                p.StartInfo.Arguments += " /p:\"" + assemblyInfo.Assembly.Location + "\"";
                p.StartInfo.Arguments += " /c:" + remoteConnectionSettingsName;
                var list = new List<string>(Environment.GetCommandLineArgs());
                list = list.ConvertAll(x => x.ToLower());
                if (list.Contains("/uc"))
                {
                    p.StartInfo.Arguments += " /uc";
                }
                if (list.Contains("/rb")) p.StartInfo.Arguments += " /rb";

                // Запускаем Updater с нужными параметрами.
                p.Start();
            }
        }

        private static void _CheckUsersGroupPermissions(string directory)
        {
            try
            {
                if (!String.IsNullOrWhiteSpace(directory))
                {
                    // Получаем права доступа к указанной директории
                    var accessControlList = Directory.GetAccessControl(directory);

                    // Создаем условие безопасности для группы Users
                    var usersSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                    var fileSystemAccessRule = new FileSystemAccessRule(usersSid.Translate(typeof (NTAccount)),
                                                                        FileSystemRights.Modify,
                                                                        InheritanceFlags.ContainerInherit |
                                                                        InheritanceFlags.ObjectInherit,
                                                                        PropagationFlags.None,
                                                                        AccessControlType.Allow);

                    
                    var value = false;
                    // Проверяем есть ли нам в списке доступа указанной папки такие условия доступа
                    foreach (FileSystemAccessRule accessRule in accessControlList.GetAccessRules(true, true, typeof(NTAccount)))
                    {
                        if (accessRule.IdentityReference.Translate(typeof (SecurityIdentifier)).Equals(usersSid))
                            value |= _EqualsFullControl(fileSystemAccessRule, accessRule);
                    }
                    if (!value)
                    {
                        // Если условия нет, добавляем его в список доступа и сохраняем изменения
                        accessControlList.AddAccessRule(fileSystemAccessRule);
                        Directory.SetAccessControl(directory, accessControlList);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static bool _EqualsFullControl(FileSystemAccessRule fullControl, FileSystemAccessRule accessRule)
        {
            return fullControl.AccessControlType == accessRule.AccessControlType &&
                   fullControl.IsInherited == accessRule.IsInherited &&
                   fullControl.PropagationFlags == accessRule.PropagationFlags &&
                   ((fullControl.FileSystemRights & accessRule.FileSystemRights) ==
                    fullControl.FileSystemRights);
        }

        /// <summary>
        /// Проверяет запущен ли модуль Updater, и пытается его вывести на экран
        /// </summary>
        /// <param name="updaterExecutablePath">Путь искомого процесса Updater</param>
        /// <returns></returns>
        private static Boolean _IsUpdaterRunning(string updaterExecutablePath)
        {
            try
            {
                // Получаем список процессов с именем UpdaterExecutableNameWithoutExtension
                var processes = Process.GetProcessesByName(UpdaterExecutableNameWithoutExtension);
                foreach (var process in processes)
                {
                    // Если путь файла совпал с путем процесса, не начинаем обновление
                    if (String.Compare(process.MainModule.FileName, updaterExecutablePath, true) == 0)
                    {
                        WinApi.FlashWindow(process.MainWindowHandle);
                        return true;
                    }
                }
            }
            catch
            { 
            }

            return false;
        }

    }
}
