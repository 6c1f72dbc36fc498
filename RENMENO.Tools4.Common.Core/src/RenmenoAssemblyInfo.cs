///  started from http://msdn.microsoft.com/en-us/library/system.reflection.assemblyfileversionattribute.aspx
using System;
using System.Linq;
using System.Reflection;
using System.IO;

namespace RENMENO.Tools4.Common.Core
{
    public class RenmenoAssemblyInfo
    {
        #region EntryAssembly

        static RenmenoAssemblyInfo _entryAssembly;

        public Assembly Assembly
        { 
            get;
            private set; 
        }

        public static RenmenoAssemblyInfo EntryAssembly
        {
            get
            {
                if (_entryAssembly == null)
                    _entryAssembly = new RenmenoAssemblyInfo(Assembly.GetEntryAssembly());
                return _entryAssembly;
            }
        }

        public RenmenoAssemblyInfo(Assembly assembly)
        {
            Assembly = assembly;
        }

        #endregion

        #region Title

        public string Title
        {
            get
            {
                // Get all Title attributes on this assembly
                var attributes = Assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // If there is at least one Title attribute
                if (attributes.Length > 0)
                {
                    // Select the first one
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // If it is not an empty string, return it
                    if (titleAttribute.Title != string.Empty)
                        return titleAttribute.Title;
                }
                // If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
                return Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().CodeBase);
            }
        }
        #endregion

        #region Version

        public string Version
        {
            get { return Assembly.GetName().Version.ToString(); }
        }
        #endregion

        #region Description

        public string Description
        {
            get
            {
                var attributes = Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                    return string.Empty;
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }
        #endregion

        #region Product

        public string Product
        {
            get
            {
                var attributes = Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                    return string.Empty;
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }
        #endregion

        #region Copyright

        public string Copyright
        {
            get
            {
                var attributes = Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                    return string.Empty;
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }
        #endregion

        #region Company

        public string Company
        {
            get
            {
                var attributes = Assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                    return string.Empty;
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        #endregion
    }
}
