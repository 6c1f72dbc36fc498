/*
 * Maps file extensions to MIME content types and back, using the Windows registry class root as
 * the source. On first use, either lookup fills two shared static dictionaries by reading the
 * Content Type value of each dot-prefixed subkey. Keys and values are stored lower-cased. A subkey
 * or registry read that fails is skipped, so the tables can end up partial or empty but the load
 * itself does not throw. When several extensions share one type, the reverse table keeps the
 * extension that was read last.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Win32;


namespace PELMEDOR.Tools.Common.Core.Helpers
{
    public class MimeType
    {
        // This class should not be instantiated, it just contains 2 util functions:
        private MimeType()
        { }

        public static string GetMimeType(string extension)
        {
            if (_mimeTypes == null)
            {
                // _Init fills both tables at once, so either null check triggers the same single
                // load.
                _Init();
            }
            
            if (String.IsNullOrEmpty(extension)) return String.Empty;

            // Removing leading dot:
            if (extension[0] == '.') extension = extension.Remove(0, 1);

            string type;
            // Lookup uses the lower-cased extension without its dot, so ".PNG" and "png" find the
            // same entry. An unknown extension gives an empty string, as does a null or empty one.
            return _mimeTypes.TryGetValue(extension.ToLower(), out type) ? type : String.Empty;
        }

        public static string GetExtension(string mimeType)
        {
            if (_mimeExtensions == null)
            {
                _Init();
            }

            string ext;
            // mimeType must not be null, because it is lower-cased before the lookup. An unknown
            // type gives an empty string.
            return _mimeExtensions.TryGetValue(mimeType.ToLower(), out ext) ? ext : String.Empty;
        }


        static private void _Init()
        {
            _mimeTypes = new Dictionary<string, string>();
            _mimeExtensions = new Dictionary<string, string>();

            try
            {
                foreach (string ext in Registry.ClassesRoot.GetSubKeyNames().ToList().Where(name => name.StartsWith(".")))
                {
                    try
                    {
                        using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ext, false))
                        {
                            string type = (string)key.GetValue("Content Type", null);
                            // Subkeys with no Content Type value, or an empty one, are left out of
                            // both tables.
                            if ((type != null) && (type.Length > 0))
                            {
                                string extn = ext.TrimStart(new char[] { '.' }).ToLower();
                                type = type.ToLower();

                                _mimeTypes[extn] = type;
                                _mimeExtensions[type] = extn;
                            }
                        }
                    }
                    catch
                    { }
                }
            }
            catch
            { }
        }

        static Dictionary<string, string> _mimeTypes;
        static Dictionary<string, string> _mimeExtensions;
    }
}
