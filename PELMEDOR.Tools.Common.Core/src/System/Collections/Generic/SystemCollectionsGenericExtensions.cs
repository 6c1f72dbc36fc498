/*
 * In-place Fisher–Yates shuffles for any IList<T>, declared in the System.Collections.Generic
 * namespace so they are in scope wherever that namespace is imported. Shuffle draws indices from a
 * cryptographic generator with rejection sampling; QuickShuffle uses System.Random.
 */
using System.Security.Cryptography;

namespace System.Collections.Generic
{
	public static class SystemCollectionsGenericExtensions
    {
        public static void Shuffle<T>(this IList<T> list)
        {
            using (var provider = new RNGCryptoServiceProvider())
            {
                var n = list.Count;
                // Each pass picks a random index k in 0..n-1 and swaps it into the last unsettled
                // slot n-1, then shrinks the unsettled range.
                while (n > 1)
                {
                    var box = new byte[4];
                    uint boxValue;
                    // Values at or above n·floor(UInt32.MaxValue/n) are redrawn so the modulo is
                    // unbiased: for n = 3 the limit is 4294967295, so only UInt32.MaxValue itself
                    // is rejected.
                    do
                    {
                        provider.GetBytes(box);
                        boxValue = BitConverter.ToUInt32(box, 0);
                    }
                    while (!(boxValue < (uint)n * (UInt32.MaxValue / (uint)n)));

                    var k = (int)(boxValue % (uint)n);
                    n--;

                    var value = list[k];
                    list[k] = list[n];
                    list[n] = value;
                }
            }
        }

        public static void QuickShuffle<T>(this IList<T> list)
        {
            var rng = new Random();
            var n = list.Count;
            while (n > 1)
            {
                n--;
                // Next(n + 1) includes n itself, so an element can stay in place, as the shuffle
                // requires.
                var k = rng.Next(n + 1);
                var value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
	}
}
