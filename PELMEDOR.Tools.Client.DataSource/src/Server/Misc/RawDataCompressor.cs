/*
 * Builds RawData, which holds the bytes together with the compression type actually applied, so
 * the receiving side decompresses by the type it is given rather than the type that was requested.
 */
using System;
using System.Xml;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.Tools.Server.Core.Service.Misc
{
    /// <summary>
    /// Сжатие данных для передачи серверу. Данные сжимаются, только если сервер поддерживает сжатие
    /// (supportSmartDataCompression); и тогда сжатие, которое не даёт выигрыша, не применяется.
    /// </summary>
    public static class RawDataCompressor
    {
        public static RawData CompressXml(XmlDocument doc, int compressionType, bool supportSmartDataCompression)
        {
            // Without server support, the XML is still serialized, with type None.
            if (!supportSmartDataCompression)
                return new RawData(CompressionType.None, DataCompressor.CompressXml(doc, CompressionType.None));
            // compressionType is passed by ref and may come back changed, for example when
            // compressing gives no gain. The RawData then records the type that was actually used.
            byte[] data = DataCompressor.CompressXml(doc, ref compressionType);
            return new RawData(compressionType, data);
        }

        public static RawData Compress(byte[] data, int compressionType, bool supportSmartDataCompression)
        {
            // The bytes are wrapped as they are, with type None.
            if (!supportSmartDataCompression)
                return new RawData(CompressionType.None, data);
            byte[] compressed = DataCompressor.Compress(data, ref compressionType);
            return new RawData(compressionType, compressed);
        }

        public static XmlDocument DecompressXml(RawData data)
        {
            return data == null
                ? DataCompressor.DecompressXml(null, CompressionType.None)
                : DataCompressor.DecompressXml(data.CompressedData, data.CompressionType);
        }

        public static byte[] Decompress(RawData data, Action throwIfCancelledAction = null)
        {
            // A null RawData gives null bytes. The optional action is handed to DataCompressor,
            // which can use it to stop a long decompression.
            return data == null ? null : DataCompressor.Decompress(data.CompressedData, data.CompressionType, throwIfCancelledAction);
        }
    }
}
