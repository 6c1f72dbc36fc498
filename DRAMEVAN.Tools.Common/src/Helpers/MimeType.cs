/*
 * Maps file extensions to MIME types and back, using tables read lazily from the Windows registry
 * under HKEY_CLASSES_ROOT\Mime\Database\Content Type. The first lookup in either direction runs
 * _Init, which fills both static dictionaries in one pass; after that they are only read.
 * Extensions are stored lowercase and without a leading dot. Both lookups return an empty string
 * when nothing matches.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;

namespace DRAMEVAN.Tools.Common.Helpers
{
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification="Угу. Наймспейм реально отстой")]
    public class MimeType
    {
        /// <summary>
        /// Extension to MIME type, and MIME type to extension. Both are null until _Init runs and
        /// non-null after it, even when reading fails.
        /// </summary>
        private static Dictionary<string, string> _mimeTypes;
        private static Dictionary<string, string> _mimeExtensions;

        public const string MimeDRAMEVAN = "application/x-dramevan";
        public const string ExtensionDRAMEVAN = "dramevan";

        /// <summary>
        /// Private constructor; the class is used only through its static members.
        /// </summary>
        private MimeType()
        {
        }

        public static string GetMimeType(string extension)
        {
            if (_mimeTypes == null) _Init();

            // A leading dot is dropped and the key lowercased, so ".PDF" and "pdf" find the same
            // entry.
            if (extension.Length > 0 && extension[0] == '.')
                extension = extension.Remove(0, 1);

            string type;
            if (_mimeTypes != null && _mimeTypes.TryGetValue(extension.ToLower(), out type))
                return type;

            return "";
        }

        public static string GetExtension(string mimeType)
        {
            if (_mimeExtensions == null) _Init();

            string extension;
            if (_mimeExtensions.TryGetValue(mimeType.ToLower(), out extension))
                return extension;

            return "";
        }

        private static void _Init()
        {
            // Both maps are created before the registry is touched, so a failed read leaves them
            // empty but non-null, and _Init is not run again.
            _mimeTypes = new Dictionary<string,string>();
            _mimeExtensions = new Dictionary<string,string>();

            try
            {
                // Читаем дерево реестра целиком.
                using (RegistryKey reg = Registry.ClassesRoot.OpenSubKey("Mime\\Database\\Content Type", false))
                {
                    // If the key cannot be opened, the resulting exception reaches the outer
                    // catch. That also skips the DRAMEVAN pair below, leaving both maps empty.
                    string[] subKeys = reg.GetSubKeyNames();

                    for (int i = 0; i < subKeys.Length; i++) 
                    {
                        // A failure on one content type skips only that entry; the loop goes on
                        // with the rest.
                        try
                        {
                            using (RegistryKey sub_reg = reg.OpenSubKey(subKeys[i], false))
                            {
                                // читаем ключ Extension
                                string extension = (string)sub_reg.GetValue("Extension", null);
                                if (string.IsNullOrEmpty(extension))
                                    continue;

                                extension = extension.ToLower();
                                subKeys[i] = subKeys[i].ToLower();

                                if (extension[0] == '.')
                                    extension = extension.Remove(0, 1);
                                
                                // When several content types list the same extension, the one
                                // enumerated last wins in _mimeTypes, while each content type
                                // keeps its own entry in _mimeExtensions.
                                _mimeTypes[extension] = subKeys[i];
                                _mimeExtensions[subKeys[i]] = extension;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // The DRAMEVAN pair is added only where the registry does not already define it.
                if (!_mimeTypes.ContainsKey(ExtensionDRAMEVAN))
                {
                    _mimeTypes.Add(ExtensionDRAMEVAN, MimeDRAMEVAN);
                }

                if (!_mimeExtensions.ContainsKey(MimeDRAMEVAN))
                {
                    _mimeExtensions.Add(MimeDRAMEVAN, ExtensionDRAMEVAN);
                }
            }
            catch
            {
            }
        }
    }

    /*
        Mime Content Type
        HKEY_CLASSES_ROOT
        \MIME
        \Database
        \Content Type
        \<Mime-type>
            Extension		REG_SZ	 <ext>
            CLSID			REG_SZ	 <CLSID>
            Encoding		REG_DWORD	 <encoding>
            ExcludeFromAcceptHeader	REG_DWORD	 <exclude>
            MacCreator		REG_SZ	 <mac_creator>
            MacType			REG_SZ	 <mac_type>
            PerceivedType	REG_SZ	 <perceived_type>    
     */
}
