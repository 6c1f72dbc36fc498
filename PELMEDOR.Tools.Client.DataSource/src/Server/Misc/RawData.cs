/*
 * Carries a byte payload with an integer compression code, as sent in command parameters, results
 * and blob content; the receiver reads the code to unpack it.
 */
using System.Runtime.Serialization;

namespace PELMEDOR.Tools.Server.Core.Service.Misc
{
    /// <summary>
    /// Данные вместе со способом их сжатия (см. CompressionType).
    /// </summary>
    [DataContract]
    public class RawData
    {
        /// <summary>
        /// Stores both values as given, without checking them.
        /// </summary>
        public RawData(int compressionType, byte[] compressedData)
        {
            CompressionType = compressionType;
            CompressedData = compressedData;
        }

        [DataMember] public int CompressionType { get; set; }
        [DataMember] public byte[] CompressedData { get; set; }
    }
}
