using System;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace DRAMEVAN.Tools.Common.FileManagement
{
    /// <summary>
    /// GZip compression of transferred files and message bodies. The work is done by
    /// <see cref="GZipCompression"/> of PELMEDOR.Tools.Common.Core.
    /// </summary>
    public static class Compression
    {
        public static byte[] CompressData(byte[] data)
        {
            return GZipCompression.CompressData(data);
        }

        public static byte[] DecompressData(byte[] data)
        {
            return GZipCompression.DecompressData(data);
        }
    }
}
