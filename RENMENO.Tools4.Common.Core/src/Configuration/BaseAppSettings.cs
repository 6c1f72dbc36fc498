/*
 * Reads and writes an application's settings as XML files under a settings directory. Save builds
 * an applicationSettings root with a version attribute and hands it either to DoSave or to the
 * given sections. Load reads that root back and passes it, together with its version, to DoLoad or
 * to the sections. Per-user group files follow a name pattern that AdjustCurUserSettings must set
 * before GetSettingsGroupFileName is called. Derived classes put their own values in the DoLoad
 * and DoSave hooks.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;

using RENMENO.Tools4.Common.Core.Helpers;


namespace RENMENO.Tools4.Common.Core.Configuration
{
    public class BaseAppSettings
    {
        /// <summary>
        /// Written into every saved file, and used as the version when a file being read has no
        /// version attribute.
        /// </summary>
        public const string CurrentSettingsVersion = "1.0";

        protected readonly string SettingsDirectoryPath;
        public readonly string ModuleName;
        public string SettingsFileName
        {
            get { return string.Format("{0}.appsettings", ModuleName); }
        }

        private string _settingsFileNameFormat = string.Empty;

        public BaseAppSettings(string moduleName, string settingsDirectoryPath)
        {
            SettingsDirectoryPath = settingsDirectoryPath;
            ModuleName = moduleName;
        }

        /// <summary>
        /// An empty assemblyPath falls back to the entry assembly's location, and an empty settings
        /// directory falls back to that assembly's folder. With createSubDirectoriesTree, the dots
        /// in the module name become folder levels: module A.B.C under directory D gives D\A\B\C.
        /// </summary>
        public BaseAppSettings(string assemblyPath, string settingsDirectoryPath = "", bool createSubDirectoriesTree = false)
        {
            if (assemblyPath.IsEmpty())
            {
                assemblyPath = Assembly.GetEntryAssembly().Location;
            }
            ModuleName = Path.GetFileNameWithoutExtension(assemblyPath);

            if (settingsDirectoryPath.IsEmpty())
            {
                settingsDirectoryPath = Path.GetDirectoryName(assemblyPath);
            }

            if (createSubDirectoriesTree)
            {
                SettingsDirectoryPath = string.Format("{0}\\{1}", settingsDirectoryPath, ModuleName.Replace('.', '\\'));
            }
            else
            {
                SettingsDirectoryPath = settingsDirectoryPath;
            }
        }

        /// <summary>
        /// Requires AdjustCurUserSettings to have run first; otherwise it throws CommonException.
        /// The group name fills the {0} slot of the stored pattern.
        /// </summary>
        public string GetSettingsGroupFileName(string settingsGroupName)
        {
            if (_settingsFileNameFormat.IsEmpty())
            {
                throw new CommonException("Не инициализированы настройки для зарегистрированного в системе пользователя.\r\nОбратитесь к Администратору системы.");
            }

            return string.Format(_settingsFileNameFormat, settingsGroupName);
        }

        public void AdjustCurUserSettings(string userName)
        {
            var folder = !userName.IsEmpty() ? string.Format("{0}\\{1}", SettingsDirectoryPath, userName) : SettingsDirectoryPath;
            _settingsFileNameFormat = string.Format("{0}\\{1}.{{0}}.xml", folder, ModuleName);
            try
            {
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
            }
            catch (Exception ex)
            {
                throw new CommonException("Ошибка при создании папки для хранения настроек приложения для текущего пользователя.", ex);
            }
        }

        public bool Load()
        {
            return Load(SettingsDirectoryPath);
        }

        /// <summary>
        /// Returns false when the directory is missing, or when the file cannot be read or has no
        /// settings node, because errors are not raised on this path. Errors thrown by DoLoad are
        /// swallowed, and the result is still true.
        /// </summary>
        public bool Load(string settingsDirectoryPath)
        {
            if (!Directory.Exists(settingsDirectoryPath))
            {
                return false;
            }

            var settingsNode = _LoadSettingsNode(string.Format("{0}\\{1}", settingsDirectoryPath, SettingsFileName), false);
            if (settingsNode == null)
            {
                return false;
            }

            try
            {
                var settingsVersion = settingsNode.ToString(AppSettingsElementsNameXPath.SettingsVersionAttr, CurrentSettingsVersion);
                DoLoad(settingsNode, settingsVersion, false);
            }
            catch
            {
            }

            return true;
        }

        /// <summary>
        /// Unlike the directory overload, read and format errors surface as CommonException, and so
        /// does a file without a settings node. With no sections, the whole node goes to DoLoad;
        /// otherwise each section loads its own child element. Errors during loading are swallowed,
        /// so some values may end up loaded and others not.
        /// </summary>
        public void Load(string filePath, bool mergeSettings, params BaseSettingsSection[] sections)
        {
            var settingsNode = _LoadSettingsNode(filePath, true);
            if (settingsNode == null)
            {
                throw new CommonException(string.Format("Файл с настройками приложения не содержит настроек.\r\n'{0}'\r\nОбратитесь, пожалуйста, к Администратору системы.", filePath));
            }

            try
            {
                if (sections == null || sections.Length == 0)
                {
                    var settingsVersion = settingsNode.ToString(AppSettingsElementsNameXPath.SettingsVersionAttr, CurrentSettingsVersion);
                    DoLoad(settingsNode, settingsVersion, mergeSettings);
                }
                else
                {
                    var settingsVersion = settingsNode.ToString(AppSettingsElementsNameXPath.SettingsVersionAttr, CurrentSettingsVersion);
                    foreach (var section in sections)
                    {
                        section.Load(settingsNode, settingsVersion, mergeSettings);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the node found by the settings XPath, or null. With raiseErrors false, any read
        /// or parse failure also yields null. With it set, XML format errors and other failures
        /// become CommonException with different messages.
        /// </summary>
        private static SafeXmlNode _LoadSettingsNode(string settingsFilePath, bool raiseErrors)
        {
            SafeXmlNode node = null;
            try
            {
                var doc = new XmlDocument();
                // Stops the document from resolving external resources such as DTDs while it
                // loads.
                doc.XmlResolver = null;
                using (var stm = new FileStream(settingsFilePath, FileMode.Open, FileAccess.Read))
                {
                    doc.Load(stm);
                }

                var sxml = new SafeXmlNode(doc);
                node = sxml.SelectSingleNode(AppSettingsElementsNameXPath.SettingsNode);
            }
            catch (XmlException xex)
            {
                if (raiseErrors)
                {
                    throw new CommonException(string.Format("Файл с настройками приложения имеет неправильный формат.\r\n'{0}'\r\nОбратитесь, пожалуйста, к Администратору системы.", settingsFilePath), xex);
                }
            }
            catch (Exception ex)
            {
                if (raiseErrors)
                {
                    throw new CommonException(string.Format("Не удалось прочитать файл с настройками приложения\r\n'{0}'\r\nОбратитесь, пожалуйста, к Администратору системы.", settingsFilePath), ex);
                }
            }

            return node;
        }

        /// <summary>
        /// Creates the settings directory when it is missing, then writes the whole file
        /// ModuleName.appsettings through DoSave.
        /// </summary>
        public void Save()
        {
            try
            {
                if (!Directory.Exists(SettingsDirectoryPath))
                {
                    Directory.CreateDirectory(SettingsDirectoryPath);
                }
            }
            catch (Exception ex)
            {
                throw new CommonException(string.Format("Ошибка при создании папки с настройками приложения\r\n'{0}'\r\nОбратитесь, пожалуйста, к Администратору системы.", SettingsDirectoryPath), ex);
            }

            Save(string.Format("{0}\\{1}", SettingsDirectoryPath, SettingsFileName));
        }

        /// <summary>
        /// The document is built in memory before the file is opened, so a failing DoSave or
        /// section throws before the existing file is touched. When sections are given, DoSave is
        /// not called, and each section adds its own child element to the root.
        /// </summary>
        public void Save(string filePath, params BaseSettingsSection[] sections)
        {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration(CurrentSettingsVersion, null, null));
            var root = new SafeXmlNode(doc).AppendChildNode(AppSettingsElementsName.SettingsNode);
            root.AddAttribute(AppSettingsElementsName.SettingsVersionAttr, CurrentSettingsVersion);
            try
            {
                if (sections == null || sections.Length == 0)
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
            catch (Exception ex)
            {
                throw new CommonException("Ошибка при записи настроек приложения\r\nОбратитесь, пожалуйста, к Администратору системы.", ex);
            }

            try
            {
                // FileMode.Create replaces an existing file; a failure here becomes
                // CommonException naming the path.
                using (var stm = new FileStream(filePath, FileMode.Create))
                {
                    doc.Save(stm);
                }
            }
            catch (Exception ex)
            {
                throw new CommonException(string.Format("Ошибка при сохранении файла с настройками приложения\r\n'{0}'\r\nОбратитесь, пожалуйста, к Администратору системы.", filePath), ex);
            }
        }

        /// <summary>
        /// Empty hooks for derived classes. The root passed in is the applicationSettings element,
        /// and mergeSettings arrives unchanged from Load.
        /// </summary>
        protected virtual void DoLoad(SafeXmlNode root, string settingsVersion, bool mergeSettings)
        {

        }

        protected virtual void DoSave(SafeXmlNode root)
        {

        }
    }
}
