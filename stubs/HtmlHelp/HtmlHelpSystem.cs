// Stand-in for the HtmlHelp CHM reader library (HtmlHelpSystem and its dumping options). It decodes no .chm
// file: the help stands as a folder of .htm pages beside the file's name (help.chm -> help/), and the topics
// are those pages' file addresses. Only the members the desk's HelpBrowserPage calls.
using System;
using System.IO;
using System.Linq;
using HtmlHelp.ChmDecoding;

namespace HtmlHelp
{
    public class HtmlHelpSystem
    {
        /// <summary>Prefix of topics inside a .chm file; this stand-in's topics are file addresses and do not use it.</summary>
        public static string UrlPrefix { get; set; }

        /// <summary>Tree pictures of the contents; this stand-in shows none.</summary>
        public static bool UseHH2TreePics { get; set; }

        string _folder;

        /// <summary>
        /// Opens the help: the folder named like the file without its extension (or the path itself when it is a
        /// folder), relative paths from the current directory. A missing folder throws.
        /// </summary>
        public void OpenFile(string chmFile, DumpingInfo dmpInfo)
        {
            var path = Path.GetFullPath(chmFile);
            var folder = Directory.Exists(path) ? path : Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
            if (!Directory.Exists(folder))
                throw new FileNotFoundException("The help folder was not found: " + folder, chmFile);
            _folder = folder;
        }

        /// <summary>
        /// The address of the help's first page: index.htm, index.html, default.htm or default.html, else the
        /// first .htm/.html page by name; null before a help is opened or when the folder has no page.
        /// </summary>
        public string DefaultTopic
        {
            get
            {
                if (_folder == null)
                    return null;
                var pages = Directory.GetFiles(_folder)
                    .Where(f => f.EndsWith(".htm", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".html", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList();
                var first = new[] { "index.htm", "index.html", "default.htm", "default.html" }
                    .Select(name => pages.FirstOrDefault(f => string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase)))
                    .FirstOrDefault(f => f != null) ?? pages.FirstOrDefault();
                return first == null ? null : new Uri(first).AbsoluteUri;
            }
        }
    }
}
