/*
 * Converts XML documents, byte buffers and in-memory streams to and from a stored form chosen by
 * an integer compression type: either passed through unchanged (None) or GZip-compressed through
 * GZipCompression. XML is encoded as UTF-8 before compression and decoded from UTF-8 after
 * decompression, so DecompressXml reverses CompressXml. Null or empty input gives null bytes or an
 * empty XmlDocument rather than an error. An unknown type, or a failure in the parser or the GZip
 * layer, is wrapped in DataCompressorException. The ref overloads may lower the type to None when
 * GZip does not shrink the data enough, so the caller must store the updated type with the bytes
 * for Decompress to take the right branch.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
    public static class DataCompressor
    {
        /// <summary>
        /// Null or empty input yields an empty XmlDocument, because Decompress returns null and
        /// BytesToXml skips null buffers.
        /// </summary>
        public static XmlDocument DecompressXml(byte[] compressedData, int compressionType)
        {
            return BytesToXml(Decompress(compressedData, compressionType));
        }

        public static XmlDocument BytesToXml(byte[] buffer)
        {
            var doc = new XmlDocument();
            // A null or empty buffer leaves the document with no root element instead of throwing.
            if (buffer != null && buffer.Length > 0)
            {
                var encoder = new UTF8Encoding();
                try
                {
                    // Setting InnerXml parses the whole string at once, so the document is either
                    // fully loaded or the XmlException below is raised.
                    doc.InnerXml = encoder.GetString(buffer);
                }
                catch (XmlException ex)
                {
                    throw new DataCompressorException("Блок данных содержит неверно сформированный XML.", ex);
                }
                catch (DecoderFallbackException ex)
                {
                    throw new DataCompressorException("Не удалось декодировать строку из UTF-8.", ex);
                }
                catch (Exception ex)
                {
                    throw new DataCompressorException("Непредвиденная ошибка.", ex);
                }
            }
            return doc;
        }
        /// <summary>
        /// The optional callback is handed to GZipCompression.DecompressData, which calls it after
        /// each non-empty read of up to 64 KB, so a cancellation can stop long decompressions
        /// midway by throwing.
        /// </summary>
        public static byte[] Decompress(byte[] compressedData, int compressionType, Action throwIfCancelledAction = null)
        {
            byte[] decompressedData = null;
            if (compressedData != null && compressedData.Length > 0)
            {
                switch (compressionType)
                {
                case CompressionType.None:
                    // The input array itself is returned, not a copy, so writing to the result
                    // also changes the caller's buffer.
                    decompressedData = compressedData;
                    break;
                case CompressionType.GZip:
                    try
                    {
                        decompressedData = GZipCompression.DecompressData(compressedData, throwIfCancelledAction);
                    }
                    catch (Exception ex)
                    {
                        throw new DataCompressorException("Не удалось распаковать блок данных.", ex);
                    }
                    break;
                // Reached only for non-empty data; empty input with an unknown type still returns
                // null.
                default:
                    throw new DataCompressorException("Неподдерживаемый тип сжатия блока данных.");
                }
            }
            return decompressedData;
        }

        public static byte[] CompressXml(XmlDocument doc, int compressionType)
        {
            byte[] buffer = null;
            // Utils.IsEmpty trims, so whitespace-only XML also counts as empty, and Compress then
            // returns null without checking the type.
            if (doc != null && !Utils.IsEmpty(doc.InnerXml))
            {
                var encoder = new UTF8Encoding();
                try
                {
                    buffer = encoder.GetBytes(doc.InnerXml);
                }
                catch (EncoderFallbackException ex)
                {
                    throw new DataCompressorException("Не удалось закодировать строку в UTF-8.", ex);
                }
                catch (Exception ex)
                {
                    throw new DataCompressorException("Непредвиденная ошибка.", ex);
                }
            }
            return Compress(buffer, compressionType);
        }
        /// <summary>
        /// Same as the overload above, but the GZip path may rewrite compressionType to None when
        /// compression does not pay off.
        /// </summary>
        public static byte[] CompressXml(XmlDocument doc, ref int compressionType)
        {
            byte[] buffer = null;
            if (doc != null && !Utils.IsEmpty(doc.InnerXml))
            {
                var encoder = new UTF8Encoding();
                try
                {
                    buffer = encoder.GetBytes(doc.InnerXml);
                }
                catch (EncoderFallbackException ex)
                {
                    throw new DataCompressorException("Не удалось закодировать строку в UTF-8.", ex);
                }
                catch (Exception ex)
                {
                    throw new DataCompressorException("Непредвиденная ошибка.", ex);
                }
            }
            return Compress(buffer, ref compressionType);
        }
        /// <summary>
        /// GZip here compresses unconditionally, so very small or incompressible input can come
        /// back larger than it went in.
        /// </summary>
        public static byte[] Compress(byte[] buffer, int compressionType)
        {
            byte[] compressedData = null;
            if (buffer != null && buffer.Length > 0)
            {
                switch (compressionType)
                {
                case CompressionType.None:
                    compressedData = buffer;
                    break;
                case CompressionType.GZip:
                    try
                    {
                        compressedData = GZipCompression.CompressData(buffer);
                    }
                    catch (Exception ex)
                    {
                        throw new DataCompressorException("Не удалось упаковать блок данных.", ex);
                    }
                    break;
                default:
                    throw new DataCompressorException("Неподдерживаемый тип сжатия блока данных.");
                }
            }
            return compressedData;
        }
        /// <summary>
        /// For GZip, the result is kept only if it passes the size tests in GZipCompression;
        /// otherwise the original array is returned and the caller's type becomes None.
        /// </summary>
        public static byte[] Compress(byte[] buffer, ref int compressionType)
        {
            byte[] compressedData = null;
            if (buffer != null && buffer.Length > 0)
            {
                switch (compressionType)
                {
                case CompressionType.None:
                    compressedData = buffer;
                    break;
                case CompressionType.GZip:
                    try
                    {
                        bool isCompressed;
                        // Threshold 0.8 means the packed size must be under 80 % of the input: a
                        // 10000-byte buffer that packs to 8500 bytes fails (8500 ≥ 8000), so the
                        // original is returned. Input under 4096 bytes is never compressed on this
                        // path.
                        compressedData = GZipCompression.CompressData(buffer, 0.8, out isCompressed);
                        if (!isCompressed)
                            compressionType = CompressionType.None;
                    }
                    catch (Exception ex)
                    {
                        throw new DataCompressorException("Не удалось упаковать блок данных.", ex);
                    }
                    break;
                default:
                    throw new DataCompressorException("Неподдерживаемый тип сжатия блока данных.");
                }
            }
            return compressedData;
        }



        public static byte[] Compress(Stream stream, int compressionType)
        {
            if (stream == null)
                return null;
            // Only the two in-memory stream types are accepted; this check runs before the length
            // check, so an empty stream of another type still throws.
            if (!(stream is NonContiguousMemoryStream) && !(stream is MemoryStream))
                throw new DataCompressorException("Неподдерживаемый тип входного потока данных.");
            // An empty stream returns null whatever the compression type.
            if(stream.Length <= 0)
                return null;

            switch (compressionType)
            {
            case CompressionType.None:
                // ToArray copies the whole content regardless of the stream's current Position.
                if(stream is NonContiguousMemoryStream)
                    return ((NonContiguousMemoryStream)stream).ToArray();
                else
                    return ((MemoryStream)stream).ToArray();
            case CompressionType.GZip:
                try
                {
                    if (stream is NonContiguousMemoryStream)
                        return GZipCompression.CompressData((NonContiguousMemoryStream)stream);
                    else
                        return GZipCompression.CompressData((MemoryStream)stream);
                }
                catch (Exception ex)
                {
                    throw new DataCompressorException("Не удалось упаковать блок данных.", ex);
                }
            default:
                throw new DataCompressorException("Неподдерживаемый тип сжатия блока данных.");
            }
        }
        /// <summary>
        /// Same as the overload above, but GZip may fall back to uncompressed bytes and rewrite
        /// compressionType to None.
        /// </summary>
        public static byte[] Compress(Stream stream, ref int compressionType)
        {
            if (stream == null)
                return null;
            if (!(stream is NonContiguousMemoryStream || stream is MemoryStream))
                throw new DataCompressorException("Неподдерживаемый тип входного потока данных.");
            if (stream.Length <= 0)
                return null;

            switch (compressionType)
            {
            case CompressionType.None:
                if (stream is NonContiguousMemoryStream)
                    return ((NonContiguousMemoryStream)stream).ToArray();
                else
                    return ((MemoryStream)stream).ToArray();
            case CompressionType.GZip:
                try
                {
                    bool isCompressed;
                    byte[] buffer = null;
                    // For streams of 1 MB or more, GZipCompression first compresses a 128 KB
                    // sample from the middle and continues only if it packs below 91750 bytes,
                    // about 70 % of 131072.
                    if (stream is NonContiguousMemoryStream)
                        buffer = GZipCompression.CompressData((NonContiguousMemoryStream)stream, 0.8, out isCompressed);
                    else
                        buffer = GZipCompression.CompressData((MemoryStream)stream, 0.8, out isCompressed);
                    // The returned bytes are then raw stream content, and compressionType is set
                    // to None to match them.
                    if (!isCompressed)
                        compressionType = CompressionType.None;
                    return buffer;
                }
                catch (Exception ex)
                {
                    throw new DataCompressorException("Не удалось упаковать блок данных.", ex);
                }
            default:
                throw new DataCompressorException("Неподдерживаемый тип сжатия блока данных.");
            }
        }
    }

    /// <summary>
    /// Undefined has no case in the switches above, so passing it with non-empty data raises the
    /// unsupported-type exception.
    /// </summary>
    public class CompressionType
    {
        public const int Undefined = -1;
        public const int None = 0;
        public const int GZip = 1;
    }
}
