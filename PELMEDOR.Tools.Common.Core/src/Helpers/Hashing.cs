/*
 * Computes MD5 hashes of ASCII strings or byte arrays, compares hashes byte by byte, and converts
 * hashes to and from uppercase hexadecimal text.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
	public static class Hashing
	{
		public static byte[] GetHash(string val)
		{
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(val);
			if (bytes == null)
				return null;
			using (MD5CryptoServiceProvider CSP = new MD5CryptoServiceProvider())
			{
				// MD5 always yields 16 bytes, whatever the input length.
				return CSP.ComputeHash(bytes);
			}
		}

		public static byte[] GetHash(byte[] data)
		{
			if (data == null)
				return null;
			using (MD5CryptoServiceProvider CSP = new MD5CryptoServiceProvider())
			{
				return CSP.ComputeHash(data);
			}
		}

		/// <summary>
		/// Null on either side, or unequal lengths, counts as a mismatch rather than an error.
		/// </summary>
		public static bool CompareHashes(byte[] hash1, byte[] hash2)
		{
			if (hash1 == null || hash2 == null || hash1.Length != hash2.Length)
				return false;

			for (int i = 0; i < hash1.Length; i++)
				if (hash1[i] != hash2[i])
					return false;

			return true;
		}

		public static string HashToString(byte[] hash)
		{
			string s = string.Empty;
			for (int i = 0; i < hash.Length; i++)
				s += hash[i].ToString("X2");
			return s;
		}

		public static byte[] StringToHash(string strBin)
		{
			byte[] result = new byte[strBin.Length / 2];
			// Reads two characters per byte; an odd-length string leaves its last character
			// unread, so "ABC" gives {0xAB}.
			for (int i = 0; i < strBin.Length - 1; i += 2)
				result[i / 2] = Byte.Parse(strBin.Substring(i, 2), NumberStyles.HexNumber);
			return result;
		}
	}
}
