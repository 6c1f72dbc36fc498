/*
 * Collects the binary data of one command in a single growing MemoryStream. Writes only ever
 * append to it, and reads copy bytes out without moving the stream. GetPart and PartCount cut the
 * buffer by Size, while GetData reads any range by offset. Set Size before fetching parts. Clear
 * empties the buffer so it can be reused.
 */
using System;
using System.IO;

namespace PELMEDOR.Tools.Server.Core.Service.Misc
{
    /// <summary>
    /// Собирает двоичные данные команды подряд в один буфер и делит его на части длиной Size для
    /// передачи; в обратную сторону склеивает полученные части и выдаёт куски по смещению.
    /// </summary>
    public sealed class ChunkDataProcessor : IDisposable
    {
        private readonly MemoryStream _buffer = new MemoryStream();

        /// <summary>
        /// Длина одной части.
        /// </summary>
        public int Size { get; set; }

        public int PartCount
        {
            get
            {
                // An empty buffer has no parts, whatever Size is.
                if (_buffer.Length == 0)
                    return 0;
                // A Size of zero or less means the whole buffer is one part, matching GetPart.
                if (Size <= 0)
                    return 1;
                // This is a ceiling division. For example, 20000 bytes with Size 8192 gives (20000
                // + 8191) / 8192 = 3 parts.
                return (int)((_buffer.Length + Size - 1) / Size);
            }
        }

        public void AddRawData(RawData data)
        {
            if (data != null)
                AddRawData(data.CompressedData);
        }

        public void AddRawData(byte[] data)
        {
            if (data != null && data.Length > 0)
            {
                // Seeking to the end first makes the write append even if the position was moved.
                _buffer.Seek(0, SeekOrigin.End);
                _buffer.Write(data, 0, data.Length);
            }
        }

        public byte[] GetPart(int index)
        {
            if (Size <= 0)
                return _buffer.ToArray();
            // The offset is computed as a long so that index * Size cannot overflow an int.
            long offset = (long)index * Size;
            // The last part is shorter. With Size 8192 and 20000 bytes, index 2 starts at 16384
            // and gets 3616 bytes. An index past the end gives a negative size, which _Read
            // rejects.
            return _Read(offset, (int)Math.Min(Size, _buffer.Length - offset));
        }

        /// <summary>
        /// The compression type is only recorded with the bytes; nothing is decompressed here.
        /// </summary>
        public RawData GetData(int compressionType, int offset, int size)
        {
            return new RawData(compressionType, _Read(offset, size));
        }

        public void Clear()
        {
            _buffer.SetLength(0);
        }

        public void Dispose()
        {
            _buffer.Dispose();
        }

        private byte[] _Read(long offset, int size)
        {
            // The check is against Length, because GetBuffer can be longer than the data written.
            if (offset < 0 || size < 0 || offset + size > _buffer.Length)
                throw new ArgumentOutOfRangeException("offset", "Запрошенные данные выходят за пределы полученных.");
            var result = new byte[size];
            Array.Copy(_buffer.GetBuffer(), offset, result, 0, size);
            return result;
        }
    }
}
