/*
 * Provides small extension methods: a membership test against a params list, conversion through
 * SafeConvert, left-truncation of strings, and wrapping a DataRow in a SafeDataRow.
 */
using System;
using System.Linq;
using System.Data;


namespace PELMEDOR.Tools.Common.Core.Helpers
{
    public static class SystemExtensions
    {
        // System.Object extension:
        public static bool ContainsIn<T>(this T obj, params T[] coll)
            where T: IEquatable<T>
        {
            // Returns true as soon as any element equals obj. An empty list gives false.
            return coll.Any(x => x.Equals(obj));
        }


        public static T To<T>(this object obj)
        {
            return SafeConvert.ToObject<T>(obj);
        }


        // System.String extension:
        public static string TakeLeft(this string s, int length)
        {
            if (s == null) return null;

            // Lengths beyond the string are clamped, so "abc".TakeLeft(5) gives "abc". A negative
            // length makes Substring throw.
            int len = (length >= s.Length) ? s.Length : length;
            return s.Substring(0, len);
        }


        public static SafeDataRow ToSafeDataRow(this DataRow dr)
        {
            return new SafeDataRow(dr);
        }
    }
}
