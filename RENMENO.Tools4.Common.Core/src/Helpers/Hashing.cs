using System.Text;
using System.Security.Cryptography;

namespace RENMENO.Tools4.Common.Core.Helpers
{
    /// <summary>
    /// Вычисление хешей
    /// </summary>
    public static class Hashing
    {
        /// <summary>
        /// Вычисляет хеш md5
        /// </summary>
        /// <param name="val">Хешируемая строка</param>
        /// <returns></returns>
        public static byte[] GetHash(string val)
        {
            // Encoding.ASCII turns non-ASCII characters into '?', so different strings can produce
            // the same hash. A null val throws here, so the null check below never fires.
            byte[] bVal = Encoding.ASCII.GetBytes(val);
            if (bVal == null)
                return null;
            using (var v = new MD5CryptoServiceProvider())
            {
                var hash = v.ComputeHash(bVal);
                return hash;
            }
        }

        /// <summary>
        /// Вычисляет хеш byte[]-массива md5
        /// </summary>
        /// <param name="data">Хешируемые данные</param>
        /// <returns></returns>
        public static byte[] GetHash(byte[] data)
        {
            if (data == null) return null;
            using (var v = new MD5CryptoServiceProvider())
            {
                return v.ComputeHash(data);
            }
        }

        /// <summary>
        /// Сравнить содержимое двух хешей
        /// </summary>
        /// <param name="hash1">Первый хеш</param>
        /// <param name="hash2">Второй хеш</param>
        /// <returns></returns>
        public static bool CompareHashes(byte[] hash1, byte[] hash2)
        {
            // Null on either side counts as unequal, including when both are null.
            if (hash1 == null || hash2 == null) return false;
            if (hash1.Length != hash2.Length) return false;
            for (int i = 0; i < hash1.Length; i++)
            {
                if (hash1[i] != hash2[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// Преобразование хеша в строку
        /// </summary>
        /// <param name="hash">Хеш</param>
        /// <returns></returns>
        public static string HashToString(byte[] hash)
        {
            string str = string.Empty;
            for (int i = 0; i < hash.Length; i++)
            {
                // Each byte becomes two uppercase hex digits, so a 16-byte MD5 gives 32
                // characters. A null hash throws.
                str += hash[i].ToString("X2");
            }
            return str;
        }

        /// <summary>
        /// Преобразование строки в хеш
        /// </summary>
        /// <param name="strBin">Строка, полученная в результате выполнения метода <see cref="HashToString"/></param>
        /// <returns></returns>
        public static byte[] StringToHash(string strBin)
        {
            // An odd-length string drops its last character. For example, "ABC" yields one byte,
            // 0xAB.
            var rgb = new byte[strBin.Length / 2];
            for (int i = 0; i < strBin.Length - 1; i += 2)
            {
                rgb[i / 2] = byte.Parse(strBin.Substring(i, 2), System.Globalization.NumberStyles.HexNumber, null);
            }

            return rgb;
        }
    }
}
