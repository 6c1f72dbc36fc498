/*
 * Converts blocks of bytes and XML documents to and from a stored form chosen by an integer
 * compression type: CompressionType.None passes the bytes through, and CompressionType.GZip runs
 * them through GZipStream. XML is turned into UTF-8 bytes and then handed to the byte or stream
 * compressors. Every GZip failure inside DataCompressor is rethrown as DataCompressorException.
 * The ref overloads first sample the data and check the compression ratio, and they switch the
 * caller's type to None when GZip does not pay off. The caller must therefore store the returned
 * type next to the data and pass that same type back to Decompress.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.IO.Compression;

namespace RENMENO.Tools4.Common.Core.Helpers
{
	/// <summary>
	/// Вспомогательный класс для сжатия/распаковки блока данных
	/// </summary>
	public static class DataCompressor
	{
		/// <summary>
		/// Распаковать XML документ
		/// </summary>
		public static XmlDocument DecompressXml(byte[] compressedData, int compressionType)
		{
			// For null or empty input Decompress returns null, and BytesToXml then returns an
			// empty XmlDocument, so this method gives an empty document rather than null.
			var buffer = DataCompressor.Decompress(compressedData, compressionType);
			var doc = DataCompressor.BytesToXml(buffer);
			return doc;
		}

		/// <summary>
		/// Преобразовать строку байтов в XML документ
		/// </summary>
		public static XmlDocument BytesToXml(byte[] buffer)
		{
            // The document is created before the check so that a null or empty buffer returns an
            // empty XmlDocument instead of null.
            var doc = new XmlDocument();
			if (buffer != null && buffer.Length > 0)
			{
				try
				{
					var enc = new UTF8Encoding();
					// Assigning InnerXml parses the whole decoded string, so malformed XML
					// surfaces here as XmlException.
					doc.InnerXml = enc.GetString(buffer);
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
					// The catch order matters: the specific handlers come first, and everything
					// else is still wrapped, with the original exception kept as InnerException.
					throw new DataCompressorException("Непредвиденная ошибка.", ex);
				}
			}
			return doc;
		}

		/// <summary>
		/// Распаковать строку байтов
		/// </summary>
		public static byte[] Decompress(byte[] compressedData, int compressionType, Action throwIfCancelledAction = null)
		{
			// The result stays null for null or empty input, and the compression type is not
			// examined then, so an unsupported type with empty input does not throw.
			byte[] buffer = null;

			if (compressedData != null && compressedData.LongLength > 0)
			{
				switch (compressionType)
				{
					case CompressionType.GZip:
						try
						{
							// The optional action is invoked after each chunk read, so a caller
							// can stop a long decompression by throwing from it. That exception is
							// also wrapped as DataCompressorException.
							buffer = GZipCompression.DecompressData(compressedData, throwIfCancelledAction);
						}
						catch (Exception ex)
						{
							throw new DataCompressorException("Не удалось распаковать блок данных.", ex);
						}
						break;
					case CompressionType.None:
						// None returns the caller's own array, not a copy, so later changes to the
						// result also change the input.
						buffer = compressedData;
						break;
					default:
						// Undefined (-1) and any other unknown value end up here.
						throw new DataCompressorException("Неподдерживаемый тип сжатия блока данных.");
				}
			}

			return buffer;
		}

		/// <summary>
		/// Упаковать XML документ
		/// </summary>
		public static byte[] CompressXml(XmlDocument doc, int compressionType)
		{
			byte[] buffer = null;

			// A null document, or one whose InnerXml is empty or whitespace only, leaves buffer
			// null, and Compress then returns null.
			if (doc != null && !Utils.IsEmpty(doc.InnerXml))
			{
				try
				{
					var enc = new UTF8Encoding();
					// GetBytes writes no byte order mark, which matches BytesToXml reading the
					// bytes back with UTF8Encoding.GetString.
					buffer = enc.GetBytes(doc.InnerXml);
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

			return DataCompressor.Compress(buffer, compressionType);
		}

        /// <summary>
        /// Упаковать XML документ
        /// </summary>
        public static byte[] CompressXml(XmlDocument doc, ref int compressionType)
        {
            byte[] buffer = null;
            if (doc != null && !Utils.IsEmpty(doc.InnerXml))
            {
                try
                {
                    var enc = new UTF8Encoding();
                    buffer = enc.GetBytes(doc.InnerXml);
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
            // Unlike the other CompressXml overload, this goes through the ref Compress, so
            // compressionType may come back as None when GZip gives too little gain.
            return DataCompressor.Compress(buffer, ref compressionType);
        }

		/// <summary>
		/// Упаковать строку байтов
		/// </summary>
		public static byte[] Compress(byte[] buffer, int compressionType)
		{
			byte[] compressedData = null;

			if (buffer != null && buffer.LongLength > 0)
			{
				switch (compressionType)
				{
					case CompressionType.GZip:
						try
						{
							// No size or ratio check is made here. The result is GZip output even
							// when it is larger than the input, and the type stays GZip.
							compressedData = GZipCompression.CompressData(buffer);
						}
						catch (Exception ex)
						{
							throw new DataCompressorException("Не удалось упаковать блок данных.", ex);
						}
						break;
					case CompressionType.None:
						// The same array instance is returned, as in Decompress.
						compressedData = buffer;
						break;
					default:
						throw new DataCompressorException("Неподдерживаемый тип сжатия блока данных.");
				}
			}

			return compressedData;
		}

        /// <summary>
        /// Упаковать строку байтов
        /// </summary>
        public static byte[] Compress(byte[] buffer, ref int compressionType)
        {
            byte[] compressedData = null;
            if (buffer != null && buffer.LongLength > 0)
            {
                switch (compressionType)
                {
                    case CompressionType.GZip:
                        try
                        {
                            bool isCompressed;
                            // The compressed bytes are kept only if they are under 0.8 of the
                            // input length. For example, 10,000 bytes that compress to 7,500 are
                            // kept, since 7,500 < 8,000. If they compress to 8,500, the original
                            // array is returned instead. Data under 4KB is never compressed.
                            compressedData = GZipCompression.CompressData(buffer, 0.8, out isCompressed);
                            if (!isCompressed)
                            {
                                // When GZip was skipped, the returned bytes are the raw input, so
                                // the type must become None or a later Decompress would try to
                                // inflate plain data.
                                compressionType = CompressionType.None;
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new DataCompressorException("Не удалось упаковать блок данных.", ex);
                        }
                        break;
                    case CompressionType.None:
                        compressedData = buffer;
                        break;
                    default:
                        throw new DataCompressorException("Неподдерживаемый тип сжатия блока данных.");
                }
            }
            return compressedData;
        }

		/// <summary>
		/// Упаковать поток байтов
		/// </summary>
		public static byte[] Compress(Stream stream, int compressionType)
		{
			if (stream == null) return null;
			// Only memory-backed streams are accepted, because both branches take the whole
			// content at once through WriteTo or ToArray. This check runs before the length check,
			// so even an empty stream of another type throws.
			if (!(stream is NonContiguousMemoryStream) && !(stream is MemoryStream))
				throw new DataCompressorException("Неподдерживаемый тип входного потока данных.");

			// An empty memory stream gives null, the same as an empty array in the byte overloads.
			if (stream.Length <= 0) return null;

			byte[] compressedData;

			switch (compressionType)
			{
				case CompressionType.GZip:
					try
					{
						// The concrete type picks the matching GZipCompression overload. For
						// MemoryStream, WriteTo sends the entire buffer regardless of the current
						// Position.
						if (stream is NonContiguousMemoryStream)
							compressedData = GZipCompression.CompressData((NonContiguousMemoryStream)stream);
						else
							compressedData = GZipCompression.CompressData((MemoryStream)stream);
					}
					catch (Exception ex)
					{
						throw new DataCompressorException("Не удалось упаковать блок данных.", ex);
					}
					break;
				case CompressionType.None:
					// Unlike the byte[] overload, None here returns a new array copied from the
					// stream, not a shared instance.
					if (stream is NonContiguousMemoryStream)
						return ((NonContiguousMemoryStream)stream).ToArray();
					else
						return ((MemoryStream)stream).ToArray();
				default:
					throw new DataCompressorException("Неподдерживаемый тип сжатия блока данных.");
			}

			return compressedData;
		}

        /// <summary>
        /// Упаковать поток байтов
        /// </summary>
        public static byte[] Compress(Stream stream, ref int compressionType)
        {
            if (stream == null) return null;
            if (!(stream is NonContiguousMemoryStream) && !(stream is MemoryStream))
                throw new DataCompressorException("Неподдерживаемый тип входного потока данных.");

            if (stream.Length <= 0) return null;
            byte[] compressedData;
            switch (compressionType)
            {
                case CompressionType.GZip:
                    try
                    {
                        compressedData = null;
                        bool isCompressed;
                        if (stream is NonContiguousMemoryStream)
                            compressedData = GZipCompression.CompressData((NonContiguousMemoryStream)stream, 0.8, out isCompressed);
                        else
                            compressedData = GZipCompression.CompressData((MemoryStream)stream, 0.8, out isCompressed);
                        if (!isCompressed)
                        {
                            // The bytes returned are then uncompressed, so the caller's type has
                            // to say None.
                            compressionType = CompressionType.None;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new DataCompressorException("Не удалось упаковать блок данных.", ex);
                    }
                    break;
                case CompressionType.None:
                    if (stream is NonContiguousMemoryStream)
                        return ((NonContiguousMemoryStream)stream).ToArray();
                    else
                        return ((MemoryStream)stream).ToArray();

                default:
                    throw new DataCompressorException("Неподдерживаемый тип сжатия блока данных.");
            }

            return compressedData;
        }
	}

	/// <summary>
	/// Типы сжатия
	/// </summary>
	public class CompressionType
	{
		/// <summary>
		/// No switch in DataCompressor handles Undefined, so passing it to Compress or Decompress
		/// throws the unsupported-type exception.
		/// </summary>
		public const int Undefined = -1;
		public const int None = 0;
		public const int GZip = 1;
	}

	/// <summary>
	/// Классы исключений при упаковке/распаковке блока данных
	/// </summary>
	public class DataCompressorException : Exception
	{
		public DataCompressorException(string message)
			: base(message)
		{
		}
		/// <summary>
		/// The inner exception carries the underlying cause, such as XmlException or an
		/// InvalidDataException raised by GZipStream on corrupt input.
		/// </summary>
		public DataCompressorException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	/// Вспомогательный класс для упаковки/распаковки блока данных с помощью алгоритма GZIP
	/// </summary>
	public static class GZipCompression
	{
        /// <summary>
        /// Проверяет, имеет ли смысл пытаться сжимать поток данных целиком.
        /// Данные меньше 4KB не сжимаются, данные меньше 1MB сжимаются целиком.
        /// На больших потоках данных мы проверяем, сколько займут в сжатом виде 
        /// 128KB данных из середины, и если этот размер меньше 70% от 128KB, 
        /// то мы тогда пытаемся упаковать весь поток.
        /// </summary>
        public static bool CanTryCompressWhole(byte[] data)
        {
            const int kMinSize = 1024 * 4; //4KB
            const int kBuffSize = 1024 * 64; //64KB
            const int kSampleSize = 1024 * 1024 * 1; //1MB
            // 131,072 × 0.7 = 91,750.4, which truncates to 91,750 bytes, the largest compressed
            // sample size that still counts as compressible.
            const int kThreshold = (int)(1024 * 128 * 0.7); //Пороговый размер буфера для сжатия
            if (data.Length < kMinSize)
            {
                return false;
            }
            else if (data.Length < kSampleSize)
            {
                return true;
            }
            else
            {
                // For a 2MB array, pos1 is 1,048,576 and the sample covers bytes 983,040 to
                // 1,114,111. Since Length is at least 1MB here, the window always fits inside the
                // array.
                int pos1 = (int)data.Length / 2;
                using (var compressedStream = new NonContiguousMemoryStream())
                {
                    // leaveOpen is true so compressedStream stays usable after the GZipStream is
                    // disposed. Disposing the GZipStream writes the final block, which is why
                    // Length is read only after the inner using ends.
                    using (GZipStream compressionStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
                    {
                        compressionStream.Write(data, pos1 - kBuffSize, 1024 * 128);
                        compressionStream.Flush();
                    }
                    return compressedStream.Length < kThreshold;
                }
            }
        }

        public static bool CanTryCompressWhole(MemoryStream inStream)
        {
            const int kMinSize = 1024 * 4;    //4KB
            const int kSampleSize = 1024 * 1024 * 1; //1MB
            const int kThreshold = (int)(1024 * 128 * 0.7); //Пороговый размер буфера для сжатия
            if (inStream.Length < kMinSize)
            {
                return false;
            }
            //На больших блоках (>= 1MB) полное сжатие очень замедляет работу, поэтому
            //степень сжимаемости оценивается по 128KB из середины.
            else if (inStream.Length < kSampleSize)
            {
                return true;
            }
            else
            {
                // The same 128KB window is used as in the byte[] overload, starting 64KB before
                // the middle.
                int pos1 = (int)inStream.Length / 2;
                using (var compressedStream = new NonContiguousMemoryStream())
                {
                    using (GZipStream compressionStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
                    {
                        // The 128KB sample is read through the stream, and the position is
                        // restored afterwards.
                        long oldPos = inStream.Position;
                        byte[] bytes = new byte[1024 * 128];
                        inStream.Position = pos1 - 1024 * 64;
                        int read = inStream.Read(bytes, 0, bytes.Length);
                        // The position is restored right after the read, so the caller's stream
                        // position is unchanged by the check.
                        inStream.Position = oldPos;
                        compressionStream.Write(bytes, 0, read);
                        compressionStream.Flush();
                    }
                    // The length is read after the GZipStream has been disposed, so the flushed
                    // trailer is included in the comparison against 91,750.
                    return compressedStream.Length < kThreshold;
                }
            }
        }


        public static bool CanTryCompressWhole(NonContiguousMemoryStream inStream)
        {
            const int kMinSize = 1024 * 4;    //4KB
            const int kSampleSize = 1024 * 1024 * 1; //1MB
            const int kThreshold = (int)(1024 * 128 * 0.7); //Пороговый размер буфера для сжатия
            if (inStream.Length < kMinSize)
            {
                return false;
            }
            //На больших блоках (>= 1MB) полное сжатие очень замедляет работу, поэтому
            //степень сжимаемости оценивается по 128KB из середины.
            else if (inStream.Length < kSampleSize)
            {
                return true;
            }
            else
            {
                int pos1 = (int)inStream.Length / 2;
                using (var compressedStream = new NonContiguousMemoryStream())
                {
                    using (GZipStream compressionStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
                    {
                        // The sample is taken by offset and length instead of moving the stream
                        // position, and the window is the same as in the other overloads.
                        byte[] bytes = inStream.ToArray(pos1 - 1024 * 64, 1024 * 128);
                        compressionStream.Write(bytes, 0, bytes.Length);
                        compressionStream.Flush();
                    }
                    return compressedStream.Length < kThreshold;
                }
            }
        }

        public static byte[] CompressData(byte[] data, double threshold, out bool isCompressed)
        {
            // isCompressed starts false so every early return reports uncompressed data.
            isCompressed = false;
            // Data under 4KB, or data whose middle sample did not shrink enough, comes back as the
            // same array without being compressed.
            if (!CanTryCompressWhole(data))
                return data;
            using (var compressedStream = new NonContiguousMemoryStream())
            {
                using (GZipStream compressionStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
                {
                    compressionStream.Write(data, 0, data.Length);
                    compressionStream.Flush();
                }
                // The length is checked after the GZipStream is disposed. With threshold 0.8 and
                // 100,000 input bytes, compressed output is kept only if it is under 80,000 bytes.
                isCompressed = compressedStream.Length < data.Length * threshold;
                return isCompressed ? compressedStream.ToArray() : data;
            }
        }

        public static byte[] CompressData(MemoryStream inStream, double threshold, out bool isCompressed)
        {
            isCompressed = false;
            // A null or empty stream gives null, not an empty array, with isCompressed false.
            if (inStream == null || inStream.Length == 0)
            {
                return null;
            }
            isCompressed = false;
            if (!CanTryCompressWhole(inStream))
                return inStream.ToArray();
            using (var compressedStream = new NonContiguousMemoryStream())
            {
                using (GZipStream compressionStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
                {
                    // WriteTo copies the whole buffer, ignoring Position, and the end of the using
                    // block flushes the GZip trailer before the size comparison.
                    inStream.WriteTo(compressionStream);
                }
                isCompressed = compressedStream.Length < inStream.Length * threshold;
                return isCompressed ? compressedStream.ToArray() : inStream.ToArray();
            }
        }

        public static byte[] CompressData(NonContiguousMemoryStream inStream, double threshold, out bool isCompressed)
        {
            isCompressed = false;
            if (inStream == null || inStream.Length == 0)
            {
                return null;
            }
            isCompressed = false;
            // Small or poorly compressible streams are returned as a copied array, with
            // isCompressed false.
            if (!CanTryCompressWhole(inStream))
                return inStream.ToArray();
            using (var compressedStream = new NonContiguousMemoryStream())
            {
                using (GZipStream compressionStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
                {
                    inStream.WriteTo(compressionStream);
                }
                isCompressed = compressedStream.Length < inStream.Length * threshold;
                return isCompressed ? compressedStream.ToArray() : inStream.ToArray();
            }
        }
        
        /// <summary>
        /// This overload compresses unconditionally, with no minimum size or ratio check.
        /// </summary>
        public static byte[] CompressData(byte[] data)
		{
			using (NonContiguousMemoryStream compressedStream = new NonContiguousMemoryStream())
			{
				using (GZipStream compressionStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
				{
					compressionStream.Write(data, 0, data.Length);
				}
				// ToArray is called only after the GZipStream has been disposed, because the GZip
				// trailer is written on disposal.
				return compressedStream.ToArray();
			}
		}

		public static byte[] CompressData(MemoryStream inStream)
		{
			// Null or empty input gives null. The byte[] overload has no such check.
			if (inStream == null || inStream.Length == 0)
			{
				return null;
			}

			using (NonContiguousMemoryStream compressedStream = new NonContiguousMemoryStream())
			{
				using (GZipStream compressionStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
				{
					inStream.WriteTo(compressionStream);
				}
				return compressedStream.ToArray();
			}
		}

		public static byte[] CompressData(NonContiguousMemoryStream inStream)
		{
			if (inStream == null || inStream.Length == 0)
			{
				return null;
			}

			using (NonContiguousMemoryStream compressedStream = new NonContiguousMemoryStream())
			{
				using (GZipStream compressionStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
				{
					inStream.WriteTo(compressionStream);
				}
				// As in the other overloads, the GZipStream is disposed before ToArray so the
				// output is complete.
				return compressedStream.ToArray();
			}
        }

        /// <param name="throwIfCancelledAction">Метод косвенной отмены вычислений. Если задано, то вызывается для проверки, не запрошена ли отмена.
        /// В теле метода должно быть условие, при котором вызывается исключение.</param>
        public static byte[] DecompressData(byte[] data, Action throwIfCancelledAction = null)
		{
			using (NonContiguousMemoryStream outStream = new NonContiguousMemoryStream())
			{
				using (MemoryStream inStream = new MemoryStream(data))
				{
					using (GZipStream zipStream = new GZipStream(inStream, CompressionMode.Decompress))
					{
						int totalReadBytes = 0;
                        int allReadBytes = 0;
                        // Output is read in 64KB chunks and accumulated in outStream, so the
                        // decompressed size is limited only by memory.
                        byte[] buffer = new byte[64 * 1024];
						while (true)
						{
							int readBytes = zipStream.Read(buffer, 0, buffer.Length);
							// Read returns 0 only at the end of the compressed data. That ends the
							// loop, and the cancellation action is never called for that final
							// empty read.
							if (readBytes == 0)
							{
								break;
							}
							else if (throwIfCancelledAction != null)
							{
								// The check runs once per non-empty chunk, after the read and
								// before the chunk is stored.
								throwIfCancelledAction();
							}
							outStream.Write(buffer, 0, readBytes);
							totalReadBytes += readBytes;
                            allReadBytes += readBytes;
                        }
					}
				}

				return outStream.ToArray();
			}
		}

		public static string DecompressString(byte[] data)
		{
			if (data != null)
			{
                // Corrupt GZip data makes DecompressData throw; that exception is not wrapped
                // here.
                byte[] buffer = DecompressData(data, null);

				if (buffer != null && buffer.Length > 0)
				{
					var enc = new UTF8Encoding();
					return enc.GetString(buffer);
				}
			}

			// Null input and data that decompresses to nothing both give an empty string.
			return string.Empty;
		}
	}
}
