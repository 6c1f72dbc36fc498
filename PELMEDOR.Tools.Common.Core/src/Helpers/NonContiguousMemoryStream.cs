using System;
using System.IO;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
    /// <summary>
    /// The memory stream the compression and serialization code writes into; it also hands out
    /// a copy of any part of its contents.
    /// </summary>
    public class NonContiguousMemoryStream : MemoryStream
    {
        /// <summary>
        /// Copies count bytes from offset on, cut short at the end of the stream.
        /// </summary>
        public byte[] ToArray(long offset, int count)
        {
            if (offset < 0 || offset > Length)
                throw new ArgumentOutOfRangeException(nameof(offset));
            var result = new byte[Math.Min(count, Length - offset)];
            Array.Copy(GetBuffer(), offset, result, 0, result.Length);
            return result;
        }
    }
}
