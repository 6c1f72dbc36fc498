using System;
using System.IO;
using System.Reflection;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
    /// <summary>
    /// It is used to obtain the information from the assemblyinfo.cs for each project/assembly
    /// </summary>
    public class RenmenoAssemblyInfo
    {
        private static RenmenoAssemblyInfo _entryAssembly;


        /// <summary>
        /// Underlying assembly wrapped by this class
        /// </summary>
        public Assembly Assembly { get; private set; }


        public static RenmenoAssemblyInfo EntryAssembly
        {
            get
            {
                if (_entryAssembly == null)
                    _entryAssembly = new RenmenoAssemblyInfo(Assembly.GetEntryAssembly());

                return _entryAssembly;
            }
        }


        /// <summary>
        /// Construct RenmenoAssemblyInfo for a specified assembly
        /// </summary>
        public RenmenoAssemblyInfo(Assembly assembly)
        {
            Assembly = assembly;
        }


        /// <summary>
        /// AssemblyTitleAttribute
        /// </summary>
        public string Title
        {
            get 
            {
                // Get all Title attributes on this assembly
                object[] attributes = Assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    // If there is at least one Title attribute
                    var titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != string.Empty)
                        return titleAttribute.Title;
                }
                
                //If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
                return Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().CodeBase);
            }
        }


        /// <summary>
        /// MajorVersion.MinorVersion.BuildNumber.RevisionNumber
        /// </summary>
        public string Version
        {
            get { return Assembly.GetName().Version.ToString(); }
        }


        /// <summary>
        /// AssemblyDescriptionAttribute
        /// </summary>
        public string Description
        {
            get
            {
                // get all Description attributes on this assembly
                object[] attributes = Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                    return string.Empty;
                else
                    return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }


        /// <summary>
        /// AssemblyProductAttribute
        /// </summary>
        public string Product
        {
            get
            {
                // get all Product attributes on this assembly
                object[] attributes = Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                    return string.Empty;
                else
                    return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }


        /// <summary>
        /// AssemblyCopyrightAttribute
        /// </summary>
        public string Copyright
        {
            get
            {
                // get all Copyright attributes on this assembly
                object[] attributes = Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                    return string.Empty;
                else
                    return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }


        /// <summary>
        /// AssemblyCompanyAttribute
        /// </summary>
        public string Company
        {
            get
            {
                // get all Company attributes on this assembly
                object[] attributes = Assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                    return string.Empty;
                else
                    return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
    }
}
