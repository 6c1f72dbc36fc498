/*
 * Persists a module's settings as an XML file whose root element is applicationSettings, carrying
 * a settingsVersion attribute. The constructors fix ModuleName and SettingsDirectoryPath. Load and
 * Save then either build the path SettingsDirectoryPath\ModuleName.appsettings or take an explicit
 * file path. Reading goes through _LoadSettingsNode, and the root element it finds is handed
 * either to the virtual DoLoad hook or to each passed BaseSettingsSection. Writing builds the
 * whole document in memory, fills it through DoSave or the sections, and only then writes the
 * file. AdjustCurUserSettings must run before GetSettingsGroupFileName, which needs the per-user
 * file name format it sets.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using PELMEDOR.Tools.Common.Core.Helpers;


namespace PELMEDOR.Tools.Common.Core.Configuration
{
    #region Элементы XML файла для хранения настроек

    internal sealed class AppSettingsElementsName
    {
        internal const string SettingsNode = "applicationSettings";
        internal const string SettingsVersionAttr = "settingsVersion";
    }

    internal sealed class AppSettingsElementsNameXPath
    {
        internal const string SettingsNode = @"./" + AppSettingsElementsName.SettingsNode;
        internal const string SettingsVersionAttr = @"./@" + AppSettingsElementsName.SettingsVersionAttr;
    }

    #endregion


    /// <summary>
    /// Класс определяет базовую функциональность для хранения настроек модулей и приложений
    /// </summary>
    public class BaseAppSettings
    {
        /// <summary>
        /// Текущая версия настроек
        /// </summary>
        public const string CurrentSettingsVersion = "1.0";

        /// <summary>
        /// Путь для файла с настройками
        /// </summary>
        protected readonly string SettingsDirectoryPath;
        /// <summary>
        /// Название модуля (приложения)
        /// </summary>
        public readonly string ModuleName;

        /// <summary>
        /// Built from ModuleName on each read; for a module named Foo.Bar this yields
        /// "Foo.Bar.appsettings", the file that Load() and Save() use inside SettingsDirectoryPath.
        /// </summary>
        public string SettingsFileName
        {
            get { return string.Format("{0}.appsettings", ModuleName); }
        }

        /// <summary>
        /// Composite format with one {0} slot for the group name; it stays empty until
        /// AdjustCurUserSettings fills it.
        /// </summary>
        private string _settingsFileNameFormat = string.Empty;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="moduleName">Название модуля(приложения)</param>
        /// <param name="settingsDirectoryPath">Путь для файла хранения настроек</param>
        public BaseAppSettings(string moduleName, string settingsDirectoryPath)
        {
            SettingsDirectoryPath = settingsDirectoryPath;

            ModuleName = moduleName;

        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="assemblyPath">Путь к модулю(приложению)</param>
        /// <param name="settingsDirectoryPath">Путь для файла хранения настроек</param>
        /// <param name="createSubDirectoriesTree">Создать каталоги в соотвествии с part'ами имени проекта для хранения настроек модуля</param>
        public BaseAppSettings(string assemblyPath, string settingsDirectoryPath = "", bool createSubDirectoriesTree = false)
        {
            // An empty path falls back to the entry assembly's file, so the module name and the
            // default directory then come from the running program.
            if (Utils.IsEmpty(assemblyPath))
            {
                assemblyPath = Assembly.GetEntryAssembly().Location;
            }

            // For "C:\App\Foo.Bar.dll", ModuleName becomes "Foo.Bar", and when no directory is
            // given the settings directory becomes "C:\App".
            ModuleName = Path.GetFileNameWithoutExtension(assemblyPath);
            if (Utils.IsEmpty(settingsDirectoryPath))
            {
                settingsDirectoryPath = Path.GetDirectoryName(assemblyPath);
            }

            // Each dot in the module name becomes a folder level: with "C:\App" and Foo.Bar the
            // directory is "C:\App\Foo\Bar". Parts are joined with a literal backslash.
            SettingsDirectoryPath = createSubDirectoriesTree
                                        ? string.Format(@"{0}\{1}", settingsDirectoryPath, ModuleName.Replace('.', '\\'))
                                        : settingsDirectoryPath;
        }

        /// <summary>
        /// Получить имя файла для группы настроек, соответствующих текущему пользователю
        /// </summary>
        /// <param name="settingsGroupName">Имя группы настроек</param>
        /// <returns>Имя файла с настройками для текущего пользователя</returns>
        public string GetSettingsGroupFileName(string settingsGroupName)
        {
            // Enforces the call order: the format exists only after AdjustCurUserSettings has run.
            if (Utils.IsEmpty(_settingsFileNameFormat))
            {
                throw new CommonException("Не инициализированы настройки для зарегистрированного в системе пользователя.\r\n" +
                                          "Обратитесь к Администратору системы.");
            }
            return string.Format(_settingsFileNameFormat, settingsGroupName);
        }

        /// <summary>
        /// Скорректировать наборы настроек для текущего пользователя
        /// </summary>
        /// <param name="userName">Имя пользователя в системе</param>
        public void AdjustCurUserSettings(string userName)
        {
            // A non-empty user name adds a per-user subfolder; an empty one keeps the group files
            // directly in SettingsDirectoryPath.
            var settingsDirectoryPath = !Utils.IsEmpty(userName)
                                            ? string.Format(@"{0}\{1}", SettingsDirectoryPath, userName)
                                            : SettingsDirectoryPath;

            // The doubled braces survive this Format call as a literal {0}, leaving the slot that
            // GetSettingsGroupFileName fills. The format is stored before the folder is created,
            // so it stays set even if the creation below fails.
            _settingsFileNameFormat = string.Format(@"{0}\{1}.{{0}}.xml", settingsDirectoryPath, ModuleName);
            try
            {
                if (!Directory.Exists(settingsDirectoryPath))
                {
                    Directory.CreateDirectory(settingsDirectoryPath);
                }
            }
            catch (Exception exc)
            {
                throw new CommonException("Ошибка при создании папки для хранения настроек приложения " +
                                          "для текущего пользователя.", exc);
            }
        }

        /// <summary>
        /// Загрузить настройки
        /// </summary>
        /// <returns>
        /// <c>true</c>, если файл с настройками успешно считан
        /// </returns>
        public bool Load()
        {
            return Load(SettingsDirectoryPath);
        }

        /// <summary>
        /// Загрузить настройки из файла
        /// </summary>
        /// <param name="settingsDirectoryPath">Путь к файлу с настройками</param>
        /// <returns>
        /// <c>true</c>, если файл с настройками успешно считан
        /// </returns>
        public bool Load(string settingsDirectoryPath)
        {
            // A missing directory is not an error: the method returns false and leaves the current
            // values as they are.
            if (!Directory.Exists(settingsDirectoryPath))
            {
                return false;
            }
            var settingsFilePath = string.Format(@"{0}\{1}", settingsDirectoryPath, SettingsFileName);

            // Errors are suppressed here (raiseErrors is false), so an unreadable or malformed
            // file also ends in false, and so does a null result.
            var settings = _LoadSettingsNode(settingsFilePath, false);
            if (settings == null)
            {
                return false;
            }

            try
            {
                // Reads the root's settingsVersion attribute, passing CurrentSettingsVersion along
                // with the path, and hands the version and a false merge flag to DoLoad.
                var settingsVersion = settings.ToString("./@settingsVersion", CurrentSettingsVersion);
                DoLoad(settings, settingsVersion, false);
            }
            catch
            {
            }

            // Any exception from DoLoad is caught and discarded, so true means the file was read,
            // not that every value was applied.
            return true;
        }
        /// <summary>
        /// Loads from an explicit file path with errors raised: an unreadable or malformed file, or
        /// one whose root lookup yields null, throws CommonException. A null or empty sections
        /// array sends the whole root to DoLoad; otherwise each section looks up its own child
        /// element under the root. mergeSettings is passed through unchanged. Exceptions thrown
        /// while applying the values are caught and discarded.
        /// </summary>
        public void Load(string filePath, bool mergeSettings, params BaseSettingsSection[] sections)
        {
            var root = _LoadSettingsNode(filePath, true);
            if (root == null)
            {
                throw new CommonException(string.Format("Файл с настройками приложения не содержит настроек.\r\n" +
                                                        "'{0}'\r\n" +
                                                        "Обратитесь, пожалуйста, к Администратору системы.",
                                                        filePath));
            }

            try
            {
                if ((sections == null) || (sections.Length == 0))
                {
                    var settingsVersion = root.ToString("./@settingsVersion", CurrentSettingsVersion);
                    DoLoad(root, settingsVersion, mergeSettings);
                }
                else
                {
                    var settingsVersion = root.ToString("./@settingsVersion", CurrentSettingsVersion);
                    foreach (var section in sections)
                    {
                        section.Load(root, settingsVersion, mergeSettings);
                    }
                }
            }
            catch
            {
            }
        }

        #region '_LoadSettingsNode'

        /// <summary>
        /// Opens the file read-only, parses it and returns the applicationSettings element selected
        /// under the document node. With raiseErrors false, every failure yields null; with true,
        /// parse errors and all other errors are wrapped in CommonException with different
        /// messages.
        /// </summary>
        private static SafeXmlNode _LoadSettingsNode(string settingsFilePath, bool raiseErrors)
        {
            SafeXmlNode settings = null;
            try
            {
                var doc = new XmlDocument();
                // With no resolver, external resources referenced by the document are not fetched
                // during parsing.
                doc.XmlResolver = null;
                using (var stream = new FileStream(settingsFilePath, FileMode.Open, FileAccess.Read))
                {
                    doc.Load(stream);
                }
                var root = new SafeXmlNode(doc);
                settings = root.SelectSingleNode(AppSettingsElementsNameXPath.SettingsNode);
            }
            catch (XmlException exc)
            {
                // XmlException is caught before the general handler so that format errors get
                // their own message; with raiseErrors false, both handlers fall through to return
                // null.
                if (raiseErrors)
                {
                    throw new CommonException(string.Format("Файл с настройками приложения имеет неправильный формат.\r\n" +
                                                            "'{0}'\r\n" +
                                                            "Обратитесь, пожалуйста, к Администратору системы.",
                                                            settingsFilePath), exc);
                }
            }
            catch (Exception exc)
            {
                if (raiseErrors)
                {
                    throw new CommonException(string.Format("Не удалось прочитать файл с настройками приложения\r\n" +
                                                            "'{0}'\r\n" +
                                                            "Обратитесь, пожалуйста, к Администратору системы.",
                                                            settingsFilePath), exc);
                }
            }
            return settings;
        }

        #endregion


        /// <summary>
        /// Сохранить настройки
        /// </summary>
        /// <exception cref="ApplicationException">Ошибка при сохранении настроек</exception>
        public void Save()
        {
            try
            {
                // Only this overload creates the directory; Save(filePath, ...) opens the file
                // directly, so a missing folder there surfaces as the wrapped write error.
                if (!Directory.Exists(SettingsDirectoryPath))
                {
                    Directory.CreateDirectory(SettingsDirectoryPath);
                }
            }
            catch (Exception exc)
            {
                throw new CommonException(string.Format("Ошибка при создании папки с настройками приложения\r\n" +
                                                        "'{0}'\r\n" +
                                                        "Обратитесь, пожалуйста, к Администратору системы.",
                                                        SettingsDirectoryPath), exc);
            }
            // No sections are passed, so the content comes from DoSave and goes to the same file
            // that Load() reads.
            var filePath = string.Format(@"{0}\{1}", SettingsDirectoryPath, SettingsFileName);
            Save(filePath);
        }

        /// <summary>
        /// Сохранить настройки
        /// </summary>
        /// <param name="filePath">Путь к файлу с настройками</param>
        /// <exception cref="ApplicationException">Ошибка при сохранении</exception>
        public void Save(string filePath, params BaseSettingsSection[] sections)
        {
            var doc = new XmlDocument();
            
            // The XML declaration's version is taken from CurrentSettingsVersion, so the file
            // starts with version="1.0".
            var declaration = doc.CreateXmlDeclaration(CurrentSettingsVersion, null, null);
            doc.AppendChild(declaration);
            // Mirrors what the loaders select: an applicationSettings element directly under the
            // document, with settingsVersion set to the current version.
            var root = new SafeXmlNode(doc).AppendChildNode(AppSettingsElementsName.SettingsNode);
            root.AddAttribute(AppSettingsElementsName.SettingsVersionAttr, CurrentSettingsVersion, null);
            // The whole document is built in memory first, so an exception from DoSave or a
            // section is reported before the file is opened, and an existing file stays untouched.
            try
            {
                if ((sections == null) || (sections.Length == 0))
                {
                    DoSave(root);
                }
                else
                {
                    foreach (var section in sections)
                    {
                        section.Save(root);
                    }
                }
            }
            catch (Exception exc)
            {
                throw new CommonException("Ошибка при записи настроек приложения\r\n" +
                                          "Обратитесь, пожалуйста, к Администратору системы.", exc);
            }

            try
            {
                // FileMode.Create replaces an existing file in full, so any content not produced
                // by this save is lost.
                using (var stream = new FileStream(filePath, FileMode.Create))
                {
                    doc.Save(stream);
                }
            }
            catch (Exception exc)
            {
                throw new CommonException(string.Format("Ошибка при сохранении файла с настройками приложения\r\n" +
                                                        "'{0}'\r\n" +
                                                        "Обратитесь, пожалуйста, к Администратору системы.",
                                                        filePath), exc);
            }
        }

        /// <summary>
        /// Hook for derived classes that receives the applicationSettings element, its version
        /// string and the merge flag; the base does nothing, so a plain instance loads no values.
        /// </summary>
        protected virtual void DoLoad(SafeXmlNode root, string settingsVersion, bool mergeSettings)
        {
        }

        /// <summary>
        /// Hook for derived classes to add their values under the applicationSettings element; the
        /// base writes only the root and its version attribute.
        /// </summary>
        protected virtual void DoSave(SafeXmlNode root)
        {
        }
    }
}
