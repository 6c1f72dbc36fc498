// Stand-in for DevExpress XPO (its exceptions), written from the callers in this repository; the real
// library is not served by any registry here.
using System;

namespace DevExpress.Xpo.Exceptions
{
    /// <summary>A commit would store a second object under a key another object of the class already has.</summary>
    public class DifferentObjectsWithSameKeyException : Exception
    {
        internal DifferentObjectsWithSameKeyException(string className, object key)
            : base(string.Format("Different objects of {0} have the same key '{1}'.", className, key))
        {
        }
    }
}
