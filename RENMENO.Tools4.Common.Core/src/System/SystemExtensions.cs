/*
 * Adds extensions that test membership in an argument list and cut a string to a leading length.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace System
{
    public static class SystemExtensions
    {
        public static bool ContainsIn<T>(this T obj, params T[] coll) where T : IEquatable<T>
        {
            return coll.Any(x => x.Equals(obj));
        }

		public static string TakeLeft(this string s, int length)
        {
            if (s == null)
                return s;
            // Clamps the length, so "abc".TakeLeft(5) returns "abc".
            var iLen = length >= s.Length ? s.Length : length;
            return s.Substring(0, iLen);
        }
    }
}
