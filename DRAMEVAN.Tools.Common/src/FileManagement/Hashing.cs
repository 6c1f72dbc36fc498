using CoreHashing = PELMEDOR.Tools.Common.Core.Helpers.Hashing;

namespace DRAMEVAN.Tools.Common.FileManagement
{
    /// <summary>
    /// Hashes of transferred content. The work is done by the Hashing class of
    /// PELMEDOR.Tools.Common.Core.
    /// </summary>
    public static class Hashing
    {
        public static byte[] GetHash(byte[] data)
        {
            return CoreHashing.GetHash(data);
        }

        public static bool CompareHashes(byte[] hash1, byte[] hash2)
        {
            return CoreHashing.CompareHashes(hash1, hash2);
        }
    }
}
