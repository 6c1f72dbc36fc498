using System;
using System.IO;
using System.Reflection;

namespace DRAMEVAN.Tools.Common.Helpers
{
    /// <summary>
    /// Класс описывает информацию о сборке
    /// </summary>
    public class DramevanAssemblyInfo
    {
        readonly Assembly _assembly;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="assembly">Сборка</param>
        public DramevanAssemblyInfo(Assembly assembly)
        {
            _assembly = assembly;
        }

        /// <summary>
        /// Название сборки
        /// </summary>
        public string Title
        {
            get
            {
                object[] attr = _assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attr.Length > 0)
                {
                    var titleAttr = (AssemblyTitleAttribute)attr[0];
                    if (titleAttr.Title != string.Empty) return titleAttr.Title;
                }
                return Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().CodeBase);
            }
        }

        /// <summary>
        /// Версия сборки
        /// </summary>
        public string Version
        {
            get { return _assembly.GetName().Version.ToString(); }
        }
        
        /// <summary>
        /// Описание сборки
        /// </summary>
        public string Description
        {
            get
            {
                object[] attr = _assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attr.Length == 0) return string.Empty;

                return ((AssemblyDescriptionAttribute)attr[0]).Description;
            }
        }
        
        /// <summary>
        /// Имя продукта
        /// </summary>
        public string Product
        {
            get
            {
                object[] attr = _assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attr.Length == 0) return string.Empty; 
                return ((AssemblyProductAttribute)attr[0]).Product;
            }
        }

        /// <summary>
        /// Информация о копирайте
        /// </summary>
        public string Copyright
        {
            get
            {
                object[] attr = _assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attr.Length == 0) return string.Empty;

                return ((AssemblyCopyrightAttribute)attr[0]).Copyright;
            }
        }
        
        /// <summary>
        /// Компания
        /// </summary>
        public string Company
        {
            get
            {
                object[] attr = _assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attr.Length == 0) return string.Empty;
                
                return ((AssemblyCompanyAttribute)attr[0]).Company;
            }
        }
    }
}
