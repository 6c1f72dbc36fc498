using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
    public static class GZipCompression
    {
        /// <summary>
        /// Below 4 KB this returns false, so small data is never compressed by the threshold
        /// overloads.
        /// </summary>
        public static bool CanTryCompressWhole(byte[] data)
        {
            if (data.Length < 4096)
                return false; //The data is too small to compress it to many chunks and merge compressed data
            else if (data.Length < 1 * 1024 * 1024)
                return true;  //Threshold to decide if compressing the data as a whole at once or as many chunks
            //Check if compressing the data as a whole at once suite this data
            using (NonContiguousMemoryStream memStream = new NonContiguousMemoryStream())
            {
                using (GZipStream stream = new GZipStream(memStream, CompressionMode.Compress, true))
                {
                    //Compress only one 128K block
                    stream.Write(data, data.Length / 2 - 128 * 1024 / 2, 128 * 1024);
                    stream.Flush();
                }
                // 91750 bytes is about 70% of 131072, so the sample must shrink by at least about
                // 30%.
                return (memStream.Length < 91750L);
            }
        }

        /// <summary>
        /// Reads the sample block through the stream and restores its position afterwards.
        /// </summary>
        public static bool CanTryCompressWhole(MemoryStream inStream)
        {
            if (inStream.Length < 4096)
                return false; //The data is too small to compress it to many chunks and merge compressed data
            else if (inStream.Length < 1 * 1024 * 1024)
                return true;  //Threshold to decide if compressing the data as a whole at once or as many chunks
            //Check if compressing the data as a whole at once suite this data
            using (NonContiguousMemoryStream memStream = new NonContiguousMemoryStream())
            {
                using (GZipStream stream = new GZipStream(memStream, CompressionMode.Compress, true))
                {
                    //Compress only one 128K block
                    byte[] inBuffer = new byte[128 * 1024];
                    long savedPosition = inStream.Position;
                    inStream.Position = (int)(inStream.Length) / 2 - 128 * 1024 / 2;
                    int readBytes = inStream.Read(inBuffer, 0, inBuffer.Length);
                    inStream.Position = savedPosition;
                    stream.Write(inBuffer, 0, readBytes);
                    stream.Flush();
                }
                return (memStream.Length < 91750L);
            }
        }

        public static bool CanTryCompressWhole(NonContiguousMemoryStream inStream)
        {
            if (inStream.Length < 4096)
                return false; //The data is too small to compress it to many chunks and merge compressed data
            else if (inStream.Length < 1 * 1024 * 1024)
                return true;  //Threshold to decide if compressing the data as a whole at once or as many chunks
            //Check if compressing the data as a whole at once suite this data
            using (NonContiguousMemoryStream memStream = new NonContiguousMemoryStream())
            {
                using (GZipStream stream = new GZipStream(memStream, CompressionMode.Compress, true))
                {
                    //Compress only one 128K block
                    byte[] inBuffer = inStream.ToArray((int)(inStream.Length) / 2 - 128 * 1024 / 2, 128 * 1024);
                    stream.Write(inBuffer, 0, inBuffer.Length);
                    stream.Flush();
                }
                return (memStream.Length < 91750L);
            }
        }

        /// <summary>
        /// Returns the same input array uncompressed when compression is skipped or not worth it;
        /// isCompressed tells which.
        /// </summary>
        public static byte[] CompressData(byte[] data, double threshold, out bool isCompressed)
        {
            isCompressed = false;
            if (!CanTryCompressWhole(data))
                return data;
            //All the data will be compressed as a whole (not by many chunks)
            using (NonContiguousMemoryStream memStream = new NonContiguousMemoryStream())
            {
                using (GZipStream stream = new GZipStream(memStream, CompressionMode.Compress, true))
                {
                    stream.Write(data, 0, data.Length);
                    // The GZip footer is written only when the stream is disposed, so the length
                    // is read after the using block.
                    stream.Flush();
                }
                //Test to ensure there's at least a density of 20% after compression for this data to continue and save compressed data
                isCompressed = (memStream.Length < (data.Length * threshold));
                return (isCompressed ? memStream.ToArray() : data);
            }
        }

        public static byte[] CompressData(MemoryStream inStream, double threshold, out bool isCompressed)
        {
            isCompressed = false;
            // Unlike the byte[] overload, null or empty input returns null rather than throwing.
            if (inStream == null || inStream.Length == 0)
                return null;

            isCompressed = false;
            if (!CanTryCompressWhole(inStream))
                return inStream.ToArray();

            //All the data will be compressed as a whole (not by many chunks)
            using (NonContiguousMemoryStream memStream = new NonContiguousMemoryStream())
            {
                using (GZipStream stream = new GZipStream(memStream, CompressionMode.Compress, true))
                {
                    // WriteTo copies the whole content regardless of the stream's position.
                    inStream.WriteTo(stream);
                }
                //Test to ensure there's at least a density of 20% after compression for this data to continue and save compressed data
                isCompressed = (memStream.Length < (inStream.Length * threshold));
                return (isCompressed ? memStream.ToArray() : inStream.ToArray());
            }
        }
        
        public static byte[] CompressData(NonContiguousMemoryStream inStream, double threshold, out bool isCompressed)
        {
            isCompressed = false;
            if (inStream == null || inStream.Length == 0)
                return null;

            isCompressed = false;
            if (!CanTryCompressWhole(inStream))
                return inStream.ToArray();

            //All the data will be compressed as a whole (not by many chunks)
            using (NonContiguousMemoryStream memStream = new NonContiguousMemoryStream())
            {
                using (GZipStream stream = new GZipStream(memStream, CompressionMode.Compress, true))
                {
                    inStream.WriteTo(stream);
                }
                //Test to ensure there's at least a density of 20% after compression for this data to continue and save compressed data
                isCompressed = (memStream.Length < (inStream.Length * threshold));
                return (isCompressed ? memStream.ToArray() : inStream.ToArray());
            }
        }
        
        /// <summary>
        /// Throws on null input, unlike the stream overloads which return null.
        /// </summary>
        public static byte[] CompressData(byte[] data)
        {
            using (NonContiguousMemoryStream memStream = new NonContiguousMemoryStream())
            {
                using (GZipStream stream = new GZipStream(memStream, CompressionMode.Compress, true))
                {
                    stream.Write(data, 0, data.Length);
                }
                return memStream.ToArray();
            }
        }

        public static byte[] CompressData(MemoryStream inStream)
        {
            if (inStream == null || inStream.Length == 0)
                return null;
            using (NonContiguousMemoryStream memStream = new NonContiguousMemoryStream())
            {
                using (GZipStream stream = new GZipStream(memStream, CompressionMode.Compress, true))
                {
                    inStream.WriteTo(stream);
                }
                return memStream.ToArray();
            }
        }
        public static byte[] CompressData(NonContiguousMemoryStream inStream)
        {
            if (inStream == null || inStream.Length == 0)
                return null;
            using (NonContiguousMemoryStream memStream = new NonContiguousMemoryStream())
            {
                using (GZipStream stream = new GZipStream(memStream, CompressionMode.Compress, true))
                {
                    inStream.WriteTo(stream);
                }
                return memStream.ToArray();
            }
        }

        /// <summary>
        /// Reads in 64 KB chunks so the cancel action can throw between chunks; a cancel stops with
        /// a partial result discarded.
        /// </summary>
        public static byte[] DecompressData(byte[] data, Action throwIfCancelledAction = null)
        {
            using (NonContiguousMemoryStream memStream = new NonContiguousMemoryStream())
            {
                using (MemoryStream compStream = new MemoryStream(data))
                {
                    using (GZipStream stream = new GZipStream(compStream, CompressionMode.Decompress))
                    {
                        int total = 0;
                        int totalBytes = 0;
                        int intervalForCheckCancel = 65536;
                        byte[] buffer = new byte[intervalForCheckCancel];
                        while (true)
                        {
                            int readBytes = stream.Read(buffer, 0, buffer.Length);
                            if (readBytes == 0)
                            {
                                break;
                            }
                            if (throwIfCancelledAction != null)
                                throwIfCancelledAction();
                            memStream.Write(buffer, 0, readBytes);
                            total += readBytes;
                            totalBytes += readBytes;
                        }
                    }
                }
                return memStream.ToArray();
            }
        }

        /// <summary>
        /// Null input or empty output gives an empty string.
        /// </summary>
        public static string DecompressString(byte[] data)
        {
            if (data != null)
            {
                byte[] decompressedData = DecompressData(data);
                if (decompressedData != null && decompressedData.Length > 0)
                {
                    UTF8Encoding encoder = new UTF8Encoding();
                    return encoder.GetString(decompressedData);
                }
            }
            return string.Empty;
        }
    }
}
