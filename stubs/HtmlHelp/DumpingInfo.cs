// Stand-in for the HtmlHelp CHM reader library: the options for dumping decoded .chm data to a folder. This
// stand-in decodes nothing, so it takes the options and writes no dump.
using System;

namespace HtmlHelp.ChmDecoding
{
    [Flags]
    public enum DumpingFlags
    {
        DumpTextTOC = 1,
        DumpBinaryTOC = 2,
        DumpTextIndex = 4,
        DumpBinaryIndex = 8,
        DumpStrings = 16,
        DumpUrlStr = 32
    }

    public enum DumpCompression
    {
        Medium = 2
    }

    public class DumpingInfo
    {
        public DumpingInfo(DumpingFlags flags, string outputDir, DumpCompression compressionLevel)
        {
        }
    }
}
