/*
 * Translates between file extensions and MIME content types using two tables filled from the
 * Content Type value of each dot-prefixed key under the registry's classes root. The tables are
 * built lazily on the first lookup. Both lookups lower-case their input and return an empty string
 * when no entry matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace RENMENO.Tools4.Common.Core.Helpers
{
    public class MimeType
    {
        private static Dictionary<string, string> _mimeTypes;
        private static Dictionary<string, string> _mimeExtensions;

        private MimeType()
        {
        }

        public static string GetMimeType(string extension)
        {
            if (_mimeTypes == null)
            {
                _Init();
            }

            // A leading dot is dropped, so ".PDF" becomes "PDF" and, after lower-casing, is looked
            // up as "pdf".
            if (extension.Length > 0 && extension[0] == '.')
            {
                extension = extension.Remove(0, 1);
            }

            string value;
            if (_mimeTypes.TryGetValue(extension.ToLower(), out value))
            {
                return value;
            }

            return string.Empty;
        }

        public static string GetExtension(string mimeType)
        {
            if (_mimeExtensions == null)
            {
                _Init();
            }

            string value;
            if (_mimeExtensions.TryGetValue(mimeType.ToLower(), out value))
            {
                return value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Replaces both tables before reading. A key that cannot be opened or read is skipped by
        /// the inner catch. If listing the keys fails, the tables stay empty, so lookups then
        /// return empty strings.
        /// </summary>
        private static void _Init()
        {
            _mimeTypes = new Dictionary<string, string>();
            _mimeExtensions = new Dictionary<string, string>();

            try
            {
                var subKeyNames = Registry.ClassesRoot.GetSubKeyNames().ToList();
                var keyNames = subKeyNames.Where(name => name.StartsWith("."));
                foreach (var keyName in keyNames)
                {                    
                    try
                    {
                        using (RegistryKey fileextKey = Registry.ClassesRoot.OpenSubKey(keyName, false))
                        {
                            var cType = (string)fileextKey.GetValue("Content Type", null);
                            if (cType != null && cType.Length > 0)
                            {
                                string fileExt = keyName.TrimStart('.').ToLower();
                                cType = cType.ToLower();
                                _mimeTypes[fileExt] = cType;
                                // When several extensions share one content type, the reverse
                                // table keeps whichever was read last.
                                _mimeExtensions[cType] = fileExt;
                            }
                        }
                    }
                    catch
                    {
                        
                    }
                }
            }
            catch 
            {
                
            }
        }
    }
}
